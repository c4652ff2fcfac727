// The start: the host's part of Unity. It registers the game's two scenes, runs the frame loop
// and reads typed commands, one a line, printing Unity's log as it comes.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the host side of the program in the console. It wires the log first and builds scene 0
/// through Start, then runs one typed command at a time until input ends, a line reads "quit" or
/// Engine.QuitRequested is set. QuitRequested is checked only between commands.
/// </summary>
public static class Host
{
    public static void Main()
    {
        // Each Unity log message is printed as "[Type] text", for example "[Error] Missing
        // SkeletonData asset on RoleSpine". The stack trace is dropped.
        Application.logMessageReceived += (text, stack, type) => Console.WriteLine("[" + type + "] " + text);
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Execute(line));
        }
    }

    /// <summary>Registers the scenes and loads scene 0, as the player does at launch.</summary>
    public static void Start()
    {
        // Scene 0 builds the menu tree under a root that starts inactive, so the game's components
        // wake only when SetActive(true) runs on the complete tree.
        Engine.RegisterScene(0, () =>
        {
            GameObject root = Root("GameRoot");
            Child(root, "Canvas").AddComponent<Canvas>();
            // Finds the Canvas by the name Child gave it in the line above, and places the MenuUI
            // prefab copy under it.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UIPanel/MenuUI"), root.transform.Find("Canvas"));
            Child(root, "EventSystem").AddComponent<EventSystem>();
            root.AddComponent<GameRoot>();
            root.SetActive(true);
        });
        Engine.RegisterScene(1, () =>
        {
            GameObject root = Root("LevelRoot");
            GameObject canvas = Child(root, "Canvas");
            canvas.AddComponent<Canvas>();
            var level = root.AddComponent<LevelRoot>();
            // LevelRoot's fields are set while the root is still inactive, so the component
            // already holds roleSpine and victoryEffect when it wakes.
            level.roleSpine = Child(canvas, "RoleSpine").AddComponent<SkeletonGraphic>();
            level.victoryEffect = Resources.Load<GameObject>("Prefabs/Effect/Victory");
            Child(canvas, "Close").AddComponent<Image>();
            canvas.transform.Find("Close").gameObject.AddComponent<Button>().onClick.AddListener(level.CloseOnClick);
            GameObject auto = Child(canvas, "AutoComplete");
            auto.AddComponent<Image>();
            auto.AddComponent<Alpha>();
            // The lambda captures auto, so AutoCompleteBtn receives the button's own transform.
            auto.AddComponent<Button>().onClick.AddListener(() => level.AutoCompleteBtn(auto.transform));
            root.SetActive(true);
        });
        // A single Frame after the load lets the new scene start before the first command is read.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    private static GameObject Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    /// <summary>
    /// Passing false to SetParent keeps the child's new local position, rotation and scale instead
    /// of adjusting them to hold its world placement.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        // Splits at the first space only, so a path keeps its inner spaces. For "click A/B C", arg
        // is "A/B C". An empty line gives words[0] = "" and prints the help.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
            case "enter":
            case "exit":
                // GameObject.Find sees only active objects, which is why the message says "no
                // active object".
                GameObject target = GameObject.Find(arg);
                if (target == null)
                {
                    return "no active object at " + arg + "\n";
                }
                var kind = words[0] == "click" ? PointerKind.Click : words[0] == "enter" ? PointerKind.Enter : PointerKind.Exit;
                // A missed pointer still runs a frame and returns its message instead of an empty
                // string.
                string landed = Engine.Pointer(target, kind) ? "" : "nothing takes the pointer at " + arg + "\n";
                Engine.Frame();
                return landed;
            case "key":
                // Key names ignore case: "key escape" gives KeyCode.Escape.
                KeyCode key = Enum.Parse<KeyCode>(arg, true);
                // The press and the release fall in separate frames, so code that runs each frame
                // sees the key down in one frame and up in the next.
                Engine.PressKey(key);
                Engine.Frame();
                Engine.ReleaseKey(key);
                Engine.Frame();
                return "";
            case "set":
                // The last space separates the path from the value. For "Options/Music Slider
                // 0.8", the path is "Options/Music Slider" and the value is 0.8.
                int space = arg.LastIndexOf(' ');
                GameObject control = GameObject.Find(arg.Substring(0, space));
                // Parsing uses the invariant culture, so "0.5" reads the same in every locale.
                float value = float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture);
                // A Slider wins over a TMP_Dropdown on the same object. A dropdown value is
                // truncated, so 2.7 becomes 2.
                if (control?.GetComponent<Slider>() != null) control.GetComponent<Slider>().value = value;
                else if (control?.GetComponent<TMP_Dropdown>() != null) control.GetComponent<TMP_Dropdown>().value = (int)value;
                else return "no slider or dropdown at " + arg + "\n";
                Engine.Frame();
                return "";
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return "";
            case "show":
                var text = new StringBuilder();
                foreach (GameObject root in Engine.RootObjects)
                {
                    Show(root.transform, "", text);
                }
                return text.ToString();
            default:
                return "commands: click|enter|exit PATH, key NAME, set PATH VALUE, wait SECONDS, show, quit\n";
        }
    }

    /// <summary>
    /// Walks the tree depth first and adds two spaces of indent per level. An object whose
    /// activeSelf is false is skipped together with all its children.
    /// </summary>
    private static void Show(Transform t, string indent, StringBuilder text)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        text.Append(indent).Append(t.name);
        foreach (Component c in t.gameObject.GetComponents())
        {
            text.Append(Describe(c));
        }
        text.Append('\n');
        foreach (Transform child in t)
        {
            Show(child, indent + "  ", text);
        }
    }

    private static string Describe(Component c)
    {
        // Only Graphic components carry an alpha, written with up to two decimals: 1 prints "1",
        // 0.5 prints "0.5" and 0.333 prints "0.33".
        string alpha = c is Graphic g ? " a=" + g.color.a.ToString("0.##", CultureInfo.InvariantCulture) : "";
        switch (c)
        {
            // The first matching case wins. Text is cut to maxVisibleCharacters, so "Hello" with 3
            // visible characters shows "Hel" and reveals typewriter progress.
            case TMP_Text tmp: return " [text \"" + tmp.text.Substring(0, Math.Min(tmp.text.Length, tmp.maxVisibleCharacters)) + "\"" + alpha + "]";
            case Image image: return " [image " + (image.sprite?.name ?? "-") + alpha + (image.enabled ? "" : " off") + "]";
            case RawImage raw: return " [texture " + (raw.texture?.name ?? "-") + alpha + "]";
            // Prints "-" when there is no AnimationState or track 0 has no entry.
            case SkeletonGraphic sg: return " [animation " + (sg.AnimationState?.GetCurrent(0)?.Animation.Name ?? "-") + "]";
            case Slider slider: return " [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]";
            case TMP_Dropdown drop: return " [dropdown " + drop.value + "]";
            case Toggle toggle: return " [toggle " + (toggle.isOn ? "on" : "off") + "]";
            case Block block: return " [block at " + block.transform.localPosition.x + "," + block.transform.localPosition.y + "]";
            default: return "";
        }
    }
}
