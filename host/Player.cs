// The host's player: carries out one typed command at a time on the running game, as a player's
// taps and keys, then prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Player
{
    /// <summary>Game time that passes after each command, enough for the animations to settle.</summary>
    public const float SECONDS = 4;

    private bool shaking;

    public void Start()
    {
        SceneManager.LoadScene("menu");
        Run(SECONDS);
        Print();
    }

    /// <summary>tap X Y, press NAME, slide NAME VALUE, key escape, scene NAME or wait SECONDS.</summary>
    public void Do(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        float seconds = SECONDS;
        string problem = null;
        switch (words[0])
        {
            case "tap":
                problem = Tap(rest);
                break;
            case "press":
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => Same(b.name, rest) || b.GetComponentsInChildren<Text>().Any(t => Same(t.text, rest)));
                if (button) button.onClick.Invoke();
                else problem = "no button " + rest;
                break;
            case "slide":
                int space = rest.LastIndexOf(' ');
                float value;
                Slider slider = space < 0 ? null : Object.FindObjectsOfType<Slider>().FirstOrDefault(s => Same(s.name, rest.Substring(0, space)));
                if (slider && float.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) slider.value = value;
                else problem = "no slider and value in " + rest;
                break;
            case "key":
                if (Same(rest, "escape")) Input.Press(KeyCode.Escape);
                else problem = "no key " + rest;
                break;
            case "scene":
                SceneManager.LoadScene(rest);
                break;
            case "wait":
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) problem = "no seconds in " + rest;
                break;
            default:
                problem = "unknown command " + line;
                break;
        }
        if (problem != null) Console.WriteLine("can't: " + problem);
        Run(problem == null ? seconds : 0);
        Print();
    }

    static bool Same(string a, string b)
    {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Taps the board's frame at cell X,Y, where 0 0 is bottom left.</summary>
    private string Tap(string rest)
    {
        string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameLevel level = Singleton<GameState>.Instance.loadedLevel;
        int x = 0, y = 0;
        FrameController frame = null;
        if (xy.Length == 2 && int.TryParse(xy[0], out x) && int.TryParse(xy[1], out y) && level != null && level.FrameCollection != null
            && level.FrameCollection.ContainsKey(x) && level.FrameCollection[x].TryGetValue(y, out frame) && frame)
        {
            frame.gameObject.SendMessage("OnMouseDown");
            return null;
        }
        return "no board cell " + rest;
    }

    private void Run(float seconds)
    {
        for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
        {
            Engine.RunFrame();
            Observe();
        }
    }

    /// <summary>Prints what is heard and seen between screens: effects, camera shakes, floating points.</summary>
    private void Observe()
    {
        foreach (AudioSource audio in Object.FindObjectsOfType<AudioSource>())
        {
            foreach (string oneShot in audio.oneShots) Console.WriteLine("sound: " + oneShot);
            audio.oneShots.Clear();
        }
        bool shake = Object.FindObjectsOfType<CameraShake>().Any(c => c.shake > 0);
        if (shake && !shaking) Console.WriteLine("camera shakes");
        shaking = shake;
        foreach (FloatingPointsController points in Object.FindObjectsOfType<FloatingPointsController>().Where(p => p.GetComponent<Animator>().enabled))
        {
            Console.WriteLine("+" + points.displayText + " floats up");
            // The end of the float animation, whose event calls AnimationComplete.
            points.gameObject.SendMessage("AnimationComplete");
        }
    }

    /// <summary>
    /// The scene's name, its buttons as [label], texts as name: text, sliders, the gravity arrow,
    /// the cascade bar, the board (top row first; [n] selected, (n) hint frame, . empty), the
    /// camera's background and what plays.
    /// </summary>
    public void Print()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + " ==");
        foreach (Button button in Object.FindObjectsOfType<Button>()) Console.WriteLine("[" + Label(button) + "]");
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => !InButton(t.transform))) Console.WriteLine(text.name + ": " + text.text);
        foreach (Slider slider in Object.FindObjectsOfType<Slider>()) Console.WriteLine(slider.name + ": " + slider.value);
        foreach (GravityInfoController gravity in Object.FindObjectsOfType<GravityInfoController>())
        {
            int quarter = (((int)Math.Round(gravity.GravityDirection.rectTransform.eulerAngles.z / 90) % 4) + 4) % 4;
            Console.WriteLine("gravity: " + (gravity.GravityDirection.gameObject.activeSelf ? "→↑←↓"[quarter].ToString() : "none"));
        }
        foreach (CascadeBarController cascade in Object.FindObjectsOfType<CascadeBarController>())
        {
            Console.WriteLine("cascade bar: " + cascade.progressBar.transform.localScale.y.ToString("0.0", CultureInfo.InvariantCulture));
        }
        PrintBoard();
        foreach (Camera camera in Object.FindObjectsOfType<Camera>()) Console.WriteLine("background: " + (Color32)camera.backgroundColor);
        foreach (AudioSource audio in Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
        {
            Console.WriteLine("playing: " + audio.clip.name + " at " + Math.Round(audio.volume, 2));
        }
    }

    /// <summary>A button shows its texts, the images inside it that are not buttons and its swatches, else its name and sprite.</summary>
    static string Label(Button button)
    {
        string[] parts = button.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != "")
            .Concat(button.GetComponentsInChildren<Image>().Where(i => !i.GetComponent<Button>()).Select(i => i.name))
            .Concat(button.GetComponentsInChildren<RawImage>().Select(r => r.name + " " + (Color32)r.color)).ToArray();
        Image image = button.GetComponent<Image>();
        return parts.Length > 0 ? string.Join(" | ", parts) : image.overrideSprite ? button.name + ": " + image.overrideSprite.name : button.name;
    }

    static bool InButton(Transform t)
    {
        return t != null && (t.GetComponent<Button>() || InButton(t.parent));
    }

    private void PrintBoard()
    {
        GameLevel level = Singleton<GameState>.Instance.loadedLevel;
        if (SceneManager.GetActiveScene().name != "mainlevel" || level == null || level.IconCollection == null) return;
        for (int y = level.size - 1; y >= 0; y--)
        {
            string row = "";
            for (int x = 0; x < level.size; x++)
            {
                FrameController frame;
                IconController icon;
                level.FrameCollection[x].TryGetValue(y, out frame);
                level.IconCollection[x].TryGetValue(y, out icon);
                string v = icon != null ? icon.value.ToString() : ".";
                row += frame == null ? "   " : frame.IsSelected ? "[" + v + "]" : level.hintFrames.ContainsKey(x + "," + y) ? "(" + v + ")" : " " + v + " ";
            }
            Console.WriteLine(row);
        }
    }
}
