// Starts the game at its loading scene, then plays it from typed commands, one a line, printing the
// screen after each:
//   wait SECONDS          runs frames of 1/60 s for that long
//   click TEXT            presses the active button whose name, or whose text, is TEXT
//   key KEYCODE SECONDS   holds a key (LeftArrow, RightArrow) while frames run that long
//   touch X Y SECONDS     holds one touch at screen point (X, Y) while frames run that long
//   quit                  ends the program, as the end of input does
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float FRAME = 1 / 60f;

    /// <summary>
    /// The saved preferences, in the working directory, kept from one run to the next.
    /// </summary>
    public const string PREFERENCES = "PlayerPrefs.txt";

    public static void Main()
    {
        PlayerPrefs.load(PREFERENCES);
        Console.Write(start());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(execute(line));
        PlayerPrefs.save(PREFERENCES);
    }

    /// <summary>
    /// Registers the scenes and prefabs and runs the frame that loads LoadingScene.
    /// </summary>
    public static string start()
    {
        Scenes.register();
        Application.LoadLevel("LoadingScene");
        Engine.frame(FRAME);
        return screen();
    }

    /// <summary>
    /// Carries out one command and gives the screen that follows it; a command that can't be
    /// carried out is said instead, and changes nothing.
    /// </summary>
    public static string execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length == 0 ? "" : words[0];
        float seconds, x, y;
        KeyCode key;
        if (command == "wait" && words.Length == 2 && number(words[1], out seconds))
        {
            run(seconds, null);
        }
        else if (command == "click" && words.Length > 1)
        {
            string text = line.Trim().Substring("click".Length).Trim();
            Button button = find(text);
            if (button == null)
                return "no button: " + text + "\n";
            button.onClick.Invoke();
        }
        else if (command == "key" && words.Length == 3 && Enum.TryParse(words[1], out key) && number(words[2], out seconds))
        {
            Engine.holdKey(key, true);
            run(seconds, null);
            Engine.holdKey(key, false);
        }
        else if (command == "touch" && words.Length == 4 && number(words[1], out x) && number(words[2], out y) && number(words[3], out seconds))
        {
            run(seconds, frame => Engine.setTouches(new Touch { phase = frame == 0 ? TouchPhase.Began : TouchPhase.Stationary, position = new Vector2(x, y) }));
            Engine.setTouches();
        }
        else
        {
            return "unknown command: " + line + "\n";
        }
        return screen();
    }

    /// <summary>
    /// The loaded scene, its active texts and buttons, and the labels of the last frame.
    /// </summary>
    public static string screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendFormat(CultureInfo.InvariantCulture, "--- {0} at {1:F2} s\n", Application.loadedLevelName, Time.time);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            screen.AppendFormat("text {0}: {1}\n", text.gameObject.name, text.text.Replace("\n", " "));
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            screen.Append("button " + button.gameObject.name);
            string text = textOf(button);
            if (text != null)
                screen.Append(" \"" + text + "\"");
            Image image = button.GetComponent<Image>();
            if (image.color.a < 1)
                screen.AppendFormat(CultureInfo.InvariantCulture, " (alpha {0:F2})", image.color.a);
            screen.Append("\n");
        }
        foreach (string label in Engine.labels)
            screen.Append("label " + label + "\n");
        return screen.ToString();
    }

    static void run(float seconds, Action<int> beforeFrame)
    {
        int frames = (int)Math.Round(seconds / FRAME);
        for (int frame = 0; frame < frames; frame++)
        {
            if (beforeFrame != null)
                beforeFrame(frame);
            Engine.frame(FRAME);
        }
    }

    static Button find(string text)
    {
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.gameObject.name == text || textOf(button) == text)
                return button;
        }
        return null;
    }

    static string textOf(Button button)
    {
        for (int i = 0; i < button.transform.childCount; i++)
        {
            Text text = button.transform.GetChild(i).GetComponent<Text>();
            if (text != null)
                return text.text;
        }
        return null;
    }

    static bool number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
