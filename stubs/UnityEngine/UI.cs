// Stand-in for Unity's UI (UnityEngine.UI), events and scene manager: components keep what the
// scripts set, buttons and sliders call the methods wired to them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>The calls wired to a button or slider: a target, a method's name and its arguments.</summary>
    public class UnityEvent
    {
        List<KeyValuePair<Object, object[]>> targets = new List<KeyValuePair<Object, object[]>>();
        List<string> methods = new List<string>();

        public void AddCall(Object target, string method, params object[] args)
        {
            targets.Add(new KeyValuePair<Object, object[]>(target, args));
            methods.Add(method);
        }

        public void Invoke()
        {
            for (int i = 0; i < methods.Count; i++)
                if (targets[i].Key) Engine.Call(targets[i].Key, methods[i], targets[i].Value);
        }

        /// <summary>The same calls, with targets and arguments inside a copied object pointed at the copy.</summary>
        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            Func<object, object> remap = v => v is Object && map.ContainsKey((Object)v) ? map[(Object)v] : v;
            UnityEvent e = new UnityEvent();
            for (int i = 0; i < methods.Count; i++)
                e.AddCall((Object)remap(targets[i].Key), methods[i], targets[i].Value.Select(remap).ToArray());
            return e;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>At the end of the frame, everything not kept goes and the scene's builder runs.</summary>
        public static void LoadScene(string sceneName) { Engine.nextScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.scene }; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite, overrideSprite;
    }

    public class RawImage : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public ColorBlock colors;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Scrollbar : Selectable { }

    public class ScrollRect : MonoBehaviour { }

    public class Slider : Selectable
    {
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        public UnityEvent onValueChanged = new UnityEvent();
        float _value;

        /// <summary>Kept within minValue..maxValue, whole when wholeNumbers; a change calls onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = (float)Math.Round(v);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke();
            }
        }
    }
}
