/*
 * Sets screen size, dpi, language and autofocus support from the command-line options, loads the
 * boot scene, then turns each line read from standard input into a user action. Do dispatches on
 * the first word of the line; Find and Explorer look up active objects by name or by their
 * CharacterColliderDetection component, and Look prints the active hierarchy through Print and
 * Describe. After every non-blank line, Do runs at least one frame, so each action's effects
 * happen before the next line is read. A failing command is logged and its frames still run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EasyAR;
using JoshH.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the app as the phone would, then turns typed lines into what a user does with it; the
/// frames run on after each line. The tests drive the same runner.
/// </summary>
public class Runner
{
    public const string Usage = "options: --width N --height N --dpi N --language NAME --no-autofocus\n"
        + "commands: click NAME | press NAME | release NAME | type NAME TEXT | show PAGE [X Z] | hide PAGE | touch NAME\n"
        + "          tilt X Y Z | event NAME [ARG] | clip NAME | wait SECONDS | look";

    public static void Main(string[] args)
    {
        // --help may appear anywhere in the arguments; it prints the usage and returns before any
        // engine setup.
        if (args.Contains("--help"))
        {
            Console.WriteLine(Usage);
            return;
        }
        var runner = new Runner(args);
        string line;
        // The loop ends at end of input, when ReadLine returns null.
        while ((line = Console.ReadLine()) != null)
        {
            runner.Do(line);
        }
    }

    public Runner(params string[] args)
    {
        // The value is the word after the first occurrence of the option, or the fallback when the
        // option is absent or is the last word; for example, "--width 720" gives 720 wide and the
        // default 1920 high.
        Func<string, string, string> option = (name, fallback) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? fallback;
        Engine.Reset();
        Screen.SetResolution(int.Parse(option("--width", "1080")), int.Parse(option("--height", "1920")), true);
        Screen.dpi = Number(option("--dpi", "440"));
        Application.systemLanguage = Enum.Parse<SystemLanguage>(option("--language", "English"), true);
        CameraDeviceBaseBehaviour.continuousAutofocusSupported = !args.Contains("--no-autofocus");
        // The shown pages are reached through the type, so they are static and would otherwise
        // carry over from an earlier runner in the same process.
        ImageTrackerBehaviour.shownPages.Clear();
        Input.gyro = new Gyroscope();
        Scenes.Register();
        Engine.LoadScene("boot");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse as one half whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>Carries out one typed line, then runs a frame (or as many as a wait asks for).</summary>
    public void Do(string line)
    {
        // Empty entries are dropped, so "click   Start" gives two words; a blank line returns
        // without running a frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string name = words.Length > 1 ? words[1] : "";
        int frames = 1;
        try
        {
            switch (words[0])
            {
                case "click": Click(name); break;
                case "press": Find(name)?.SendMessage("OnPress", true); break;
                case "release": Find(name)?.SendMessage("OnPress", false); break;
                // Every word after the name is joined with single spaces, so "type ExplorerName
                // Zog  the Great" sets "Zog the Great". A missing object throws here, and the
                // catch below logs it.
                case "type": Find(name).GetComponent<InputField>().text = string.Join(" ", words.Skip(2)); break;
                // The X and Z values are used only when both are given; "show moon 0.5" places the
                // page at (0, 0). Showing a page again overwrites its position.
                case "show": ImageTrackerBehaviour.shownPages[name] = words.Length > 3 ? new Vector2(Number(words[2]), Number(words[3])) : new Vector2(0, 0); break;
                case "hide": ImageTrackerBehaviour.shownPages.Remove(name); break;
                // Only objects of that name that carry a Collider count here, so a collectable on
                // the page is found rather than its Collection button of the same name.
                case "touch": Explorer()?.SendMessage("OnTriggerStay", Find(name, true)?.GetComponent<Collider>()); break;
                // Euler angles in degrees; fewer than three numbers throws, and the throw is
                // logged.
                case "tilt": Input.gyro.attitude = Quaternion.Euler(Number(words[1]), Number(words[2]), Number(words[3])); break;
                case "event": Explorer()?.SendMessage(name, words.Length > 2 ? words[2] : null); break;
                case "clip": Explorer()?.GetComponent<Animator>().Play(name); break;
                // The frame count is the seconds divided by the frame time, rounded: with a frame
                // time of 0.02 s, "wait 1" runs 50 frames. A zero or negative wait runs none, and
                // a wait that fails to parse keeps the single frame.
                case "wait": frames = (int)Math.Round(Number(name) / Engine.frameTime); break;
                case "look": Look(); break;
                default: Console.WriteLine(Usage); break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>The first active object of that name, or of those with a Collider.</summary>
    static GameObject Find(string name, bool collider = false)
    {
        // This is the first match in the order AllObjects returns; with collider set, objects of
        // that name without a Collider are passed over.
        GameObject found = Engine.AllObjects(false).FirstOrDefault(g => g.name == name && (!collider || g.GetComponent<Collider>() != null));
        if (found == null)
        {
            Console.WriteLine("nothing called " + name + " on screen");
        }
        return found;
    }

    static GameObject Explorer()
    {
        // BuildExplorer adds this component to each explorer prefab, so it marks whichever
        // explorer the page has placed.
        GameObject explorer = Engine.AllObjects(false).FirstOrDefault(g => g.GetComponent<CharacterColliderDetection>() != null);
        if (explorer == null)
        {
            Console.WriteLine("no explorer on the page");
        }
        return explorer;
    }

    /// <summary>Taps a button unless it, or a canvas group above it, is not interactable.</summary>
    static void Click(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            return;
        }
        Button button = target.GetComponent<Button>();
        // Walks from the target up through every ancestor, so one non-interactable CanvasGroup
        // anywhere above, such as that of a hidden popup, refuses the tap.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if ((button != null && !button.interactable) || (group != null && !group.interactable))
            {
                Console.WriteLine(name + " is not interactable");
                return;
            }
        }
        button?.onClick.Invoke();
        // OnClick is sent even to objects without a Button.
        target.SendMessage("OnClick");
    }

    /// <summary>Prints every active object with what a user sees and hears of it.</summary>
    static void Look()
    {
        Console.WriteLine("-- look: " + Screen.width + "x" + Screen.height + " at " + Mathf.F(Time.time) + " s --");
        // Roots carrying DontDestroy, as BuildUI's root does, print in UI mode, which leaves out
        // Transform positions.
        foreach (GameObject root in Engine.roots.Where(r => r.activeInHierarchy).ToList())
        {
            Print(root, 0, root.GetComponent<DontDestroy>() != null);
        }
    }

    static void Print(GameObject go, int depth, bool ui)
    {
        // Components whose description is null are left out, so an object with none prints just
        // its name.
        IEnumerable<string> parts = go.components.Select(c => Describe(c, ui)).Where(d => d != null);
        Console.WriteLine(new string(' ', 2 * depth) + go.name + (parts.Any() ? ": " + string.Join(", ", parts) : ""));
        // A child that is inactive itself is skipped together with its whole subtree; each level
        // indents by two more spaces.
        foreach (Transform child in go.transform.children.Where(c => c.gameObject.activeSelf))
        {
            Print(child.gameObject, depth + 1, ui);
        }
    }

    static string Describe(Component c, bool ui)
    {
        switch (c)
        {
            case Transform t: return ui ? null : "at " + t.position + " rot " + t.eulerAngles;
            case Text t: return "text \"" + t.text + "\"";
            case Image i: return "image " + (i.sprite == null ? "-" : i.sprite.name);
            case Button b: return b.interactable ? "button" : "button (not interactable)";
            case InputField f: return "input \"" + f.text + "\"";
            case CanvasGroup g: return "alpha " + Mathf.F(g.alpha) + (g.interactable ? "" : " not interactable");
            case UIGradient g: return "gradient " + g.shownColor1 + " " + g.shownColor2;
            case AudioSource a: return a.isPlaying ? "playing " + a.clip.name : null;
            case ParticleSystem p: return p.isPlaying ? "particles playing" : null;
            // Each shared material is listed, separated by "; ", and an empty slot prints "-": an
            // Astro body with two empty slots prints "materials -; -".
            case Renderer r: return r.enabled ? "materials " + string.Join("; ", r.sharedMaterials.Select(Describe)) : "hidden";
            case Animator a: return a.Describe();
            case Camera cam: return cam.enabled ? "camera" : null;
            case CameraDeviceBaseBehaviour d: return "focus " + d.focusMode;
            default: return null;
        }
    }

    static string Describe(Material m)
    {
        if (m == null)
        {
            return "-";
        }
        // An unnamed texture prints only its size, as " texture 512x512".
        string texture = m.mainTexture == null ? "" : " texture " + (m.mainTexture.name == "" ? "" : m.mainTexture.name + " ") + m.mainTexture.width + "x" + m.mainTexture.height;
        // The material's vector and matrix properties follow as " key value" pairs, vectors first.
        return m.name + texture + string.Concat(m.vectors.Select(v => " " + v.Key + " " + v.Value).Concat(m.matrices.Select(v => " " + v.Key + " " + v.Value)));
    }
}
