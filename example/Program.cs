/*
 * Drives the game from text commands. Main calls Start, then echoes each non-blank stdin line with
 * "> " and hands it to Run, which splits it into words and dispatches on the first. Time advances
 * only through Host.Frame in fixed 1/60 steps: Wait runs many steps, Click and Drag run their own.
 * Find returns the first active component of a type with a given name. Show prints the scene,
 * active pages, interactable buttons, non-empty labels and the player bike.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's side: registers the two scenes, loads build index 0 and plays a player's commands,
/// one a line: wait S, click NAME, type NAME TEXT, swipe left|right|up|down, drag X1 Y1 X2 Y2, show.
/// </summary>
public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Skipping blank lines guarantees Run always has a first word.
            if (line.Trim() == string.Empty)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Run(line, Console.Out);
        }
    }

    public static void Start()
    {
        Host.RegisterScene("Menu", 0, MenuScene.Build);
        Host.RegisterScene("Main_Run", 1, MainRunScene.Build);
        Host.LoadFirst(0);
        // The first frames open the start page before the player can press anything.
        Wait(0.1f);
    }

    public static void Run(string line, TextWriter output)
    {
        // RemoveEmptyEntries lets several spaces separate words; for type, this also collapses
        // runs of spaces inside the text to one.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same under any locale.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                output.WriteLine(Click(words[1]) ? "clicked " + words[1] : "no active button " + words[1]);
                break;
            case "type":
                Text field = Find<Text>(words[1]);
                if (field)
                {
                    // With no text words the join count is 0 and the field becomes empty.
                    field.text = string.Join(" ", words, 2, words.Length - 2);
                }
                output.WriteLine(field ? "typed into " + words[1] : "no active text " + words[1]);
                break;
            case "swipe":
                // Integer division puts the centre on a whole pixel. Any direction word other than
                // left, right or up counts as down; the drag covers 200 pixels.
                Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                Vector3 way = words[1] == "left" ? Vector3.left : words[1] == "right" ? Vector3.right : words[1] == "up" ? Vector3.up : Vector3.down;
                Drag(centre, centre + way * 200);
                break;
            case "drag":
                // Words 1 to 4 are the two points; with fewer, the range throws.
                float[] p = Array.ConvertAll(words[1..5], w => float.Parse(w, CultureInfo.InvariantCulture));
                Drag(new Vector3(p[0], p[1], 0), new Vector3(p[2], p[3], 0));
                break;
            case "show":
                output.Write(Show());
                break;
            default:
                output.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    public static void Wait(float seconds)
    {
        // Rounded to whole frames: 0.1 s gives 6 frames, 0.005 s gives 0, and a negative time
        // gives none.
        for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--)
        {
            Host.Frame(FrameTime);
        }
    }

    /// <summary>Clicks the active, interactable Button named so, in a frame of its own.</summary>
    public static bool Click(string name)
    {
        // Only the first active match is checked. A hidden page's buttons are not found, so the
        // several Menu buttons do not clash.
        Button button = Find<Button>(name);
        if (!button || !button.interactable)
        {
            return false;
        }
        button.onClick.Invoke();
        Host.Frame(FrameTime);
        return true;
    }

    /// <summary>Presses at one point and releases at the other one frame later.</summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        // The press and the release each get their own frame.
        Host.SetMouse(from, true, false);
        Host.Frame(FrameTime);
        Host.SetMouse(to, false, true);
        Host.Frame(FrameTime);
    }

    public static T Find<T>(string name) where T : Component
    {
        // FindObjectsOfType skips inactive objects by default.
        foreach (T each in UnityEngine.Object.FindObjectsOfType<T>())
        {
            if (each.name == name)
            {
                return each;
            }
        }
        return null;
    }

    public static string Show()
    {
        StringWriter text = new StringWriter();
        text.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Instance is null in a scene without a UIHandler, and the page line is then omitted.
        if (UIHandler.Instance)
        {
            // pages is a private field, read by reflection; the line lists active page indices,
            // e.g. "pages: 0 5".
            GameObject[] pages = (GameObject[])typeof(UIHandler).GetField("pages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UIHandler.Instance);
            text.Write("pages:");
            for (int i = 0; i < pages.Length; i++)
            {
                text.Write(pages[i].activeInHierarchy ? " " + i : string.Empty);
            }
            text.WriteLine();
        }
        text.Write("buttons:");
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            text.Write(button.interactable ? " " + button.name : string.Empty);
        }
        text.WriteLine();
        foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // A button's own label is shown only when it says something other than its name.
            bool buttonLabel = label.name == "Text" && label.transform.parent;
            if (label.enabled && label.text != string.Empty && !(buttonLabel && label.text == label.transform.parent.name))
            {
                // A label under Play saying "Start" prints "Play label: Start".
                text.WriteLine((buttonLabel ? label.transform.parent.name + " label" : label.name) + ": " + label.text);
            }
        }
        BikeControl bike = Find<BikeControl>("Bike_Main");
        if (bike)
        {
            Vector3 position = bike.transform.position;
            // x and y print to two decimals, z and speed to one.
            text.WriteLine(string.Format(CultureInfo.InvariantCulture, "bike: x {0:0.##} y {1:0.##} z {2:0.#} speed {3:0.#}", position.x, position.y, position.z, bike._speed));
        }
        return text.ToString();
    }
}
