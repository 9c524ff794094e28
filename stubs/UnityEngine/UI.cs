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
        List<Tuple<Object, string, object[]>> calls = new List<Tuple<Object, string, object[]>>();

        public void AddCall(Object target, string method, params object[] args)
        {
            calls.Add(Tuple.Create(target, method, args));
        }

        public void Invoke()
        {
            foreach (Tuple<Object, string, object[]> call in calls)
                if (call.Item1) Engine.Call(call.Item1, call.Item2, call.Item3);
        }

        /// <summary>The same calls, with targets and arguments passed through the copy's remapping.</summary>
        internal UnityEvent Copy(Func<object, object> remap)
        {
            UnityEvent e = new UnityEvent();
            foreach (Tuple<Object, string, object[]> call in calls)
                e.AddCall((Object)remap(call.Item1), call.Item2, call.Item3.Select(remap).ToArray());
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
