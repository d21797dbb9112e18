// The start: does the Unity player's part. It registers how each scene is built, loads the title scene, runs
// frames of 1/30 s and reads the player's input as typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The help line is printed whenever Run returns false (wrong word count, unknown command or
    /// key name) and whenever a number fails to parse.
    /// </summary>
    const string Help = "commands: wait SECONDS | click NAME | tap X Y | swipe X1 Y1 X2 Y2 | key NAME | type TEXT | show | quit";

    public static void Main()
    {
        Scenes.Register();
        // Registration comes first because the first scene is loaded by the same name Title was
        // registered under.
        Engine.LoadFirstScene(Scenes.Title);
        string line;
        // The loop ends on the quit command or when input runs out, and both paths reach Leave.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped, so a command script can carry its
            // own notes.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                if (!Run(words)) Console.WriteLine(Help);
            }
            catch (FormatException)
            {
                Console.WriteLine(Help);
            }
        }
        Leave();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way on any machine locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static bool Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                if (w.Length != 2) return false;
                Engine.RunSeconds(F(w[1]));
                return true;
            case "click":
                if (w.Length < 2) return false;
                // Object names may contain spaces, so every word after click is joined back:
                // "click Play Button" looks for "Play Button".
                string name = string.Join(" ", w.Skip(1));
                GameObject target = FindActive(name);
                if (target == null) Console.WriteLine("nothing active named " + name);
                else
                {
                    UICamera.Click(target);
                    // One frame runs after the click so its effects show before the next command
                    // is read.
                    Engine.Step();
                }
                return true;
            case "tap":
                if (w.Length != 3) return false;
                // With moves 1, the Moved loop is skipped: the finger goes down and lifts at the
                // same point.
                Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[1]), F(w[2])), 1);
                return true;
            case "swipe":
                if (w.Length != 5) return false;
                // With moves 4, the finger goes down at the first point, moves at 1/4, 2/4 and 3/4
                // of the way, and lifts at the second point.
                Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), 4);
                return true;
            case "key":
                if (w.Length != 2) return false;
                KeyCode key;
                // Case is ignored, so "key escape" matches KeyCode.Escape.
                if (!Enum.TryParse(w[1], true, out key)) return false;
                Input.QueueKey(key);
                Engine.Step();
                return true;
            case "type":
                if (w.Length < 2) return false;
                if (UIInput.selection == null) Console.WriteLine("no input field selected");
                else
                {
                    // The text is appended to what the field already holds; it does not replace
                    // it.
                    UIInput.selection.value += string.Join(" ", w.Skip(1));
                    Engine.Step();
                }
                return true;
            case "show":
                Show();
                return true;
            case "quit":
                Engine.quitRequested = true;
                return true;
        }
        return false;
    }

    /// <summary>One finger down at from, moved over the given frames, lifted at to.</summary>
    static void Touch(Vector2 from, Vector2 to, int moves)
    {
        Input.QueueTouch(TouchPhase.Began, from);
        for (int i = 1; i < moves; i++) Input.QueueTouch(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / moves));
        Input.QueueTouch(TouchPhase.Ended, to);
        while (Input.HasQueued) Engine.Step();
        // After the queue drains, one more frame runs, so the lift is followed by a full frame.
        Engine.Step();
    }

    /// <summary>An active object by name, or by the end of its path (Parent/Child).</summary>
    public static GameObject FindActive(string name)
    {
        // The first match in Engine.Objects order wins. The "/" prefix keeps "Ok" from matching
        // "MyOk", and "Panel/Ok" matches an Ok whose parent is Panel.
        return Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && (g.name == name || Path(g).EndsWith("/" + name)));
    }

    static string Path(GameObject g)
    {
        // The path is built from the root down, for example "UI Root/Camera".
        return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
    }

    /// <summary>What the screen shows: the scene's name, the text of every active label, the fill of every active bar and the picture of every active sprite.</summary>
    static void Show()
    {
        Console.WriteLine("scene " + Engine.currentScene);
        foreach (GameObject g in Engine.Objects)
        {
            UILabel label = g.GetComponent<UILabel>();
            if (label != null && label.enabled && g.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                Console.WriteLine(g.name + ": " + label.text);
            UISlider bar = g.GetComponent<UISlider>();
            if (bar != null && g.activeInHierarchy)
                Console.WriteLine(g.name + ": " + bar.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
            UISprite sprite = g.GetComponent<UISprite>();
            // This wraps the angle into 0 to 359: -90 gives -90 % 360 = -90, plus 360 = 270, and
            // 270 % 360 = 270.
            int turn = (Mathf.RoundToInt(g.transform.localEulerAngles.z) % 360 + 360) % 360;
            // A nameless sprite is still listed when it is turned. Replace drops the double space
            // an empty name leaves, giving "sprite Arrow1: 90".
            if (sprite != null && sprite.enabled && g.activeInHierarchy && (!string.IsNullOrEmpty(sprite.spriteName) || turn != 0))
                Console.WriteLine(("sprite " + g.name + ": " + sprite.spriteName + (turn != 0 ? " " + turn : "")).Replace(":  ", ": "));
        }
    }

    /// <summary>The player leaves the game: the app is paused, then quits.</summary>
    static void Leave()
    {
        // Scripts receive OnApplicationPause(true), then get one frame to react before the quit.
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Step();
        Application.Quit();
    }
}
