/*
 * Runs the game from a console. Main reads optional --prefs and --language pairs, and Host.Start
 * registers eight scenes under build indices 0 to 7 and loads scene 0. Each input line then goes
 * to Host.Execute until it returns false or input ends, and preferences are saved. Commands
 * advance a simulated clock in fixed frames of 1/60 s: wait runs as many frames as its seconds
 * round to, touch, release and key run one frame after the input, and move, pause and resume run
 * none. Look prints one line per active object, depth first, with what its components show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The engine's part: registers the scenes by build index, starts scene 0 and runs frames from
    /// typed commands, one a line.
    /// </summary>
    public static class Host
    {
        public const float FrameSeconds = 1f / 60;

        public static void Start(string prefsPath, SystemLanguage language)
        {
            // Reset comes first so that a later Start in the same process begins with no objects,
            // scenes or errors left over. The prefs path and language are set before Engine.Start,
            // because building scene 0 already runs its objects' Awake and OnEnable.
            Engine.Reset();
            PlayerPrefs.FilePath = prefsPath;
            Application.systemLanguage = language;
            Engine.RegisterScene(0, "Intro", Menus.Intro);
            for (int level = 1; level <= 5; level++)
            {
                // A for loop variable is shared by all iterations in C#, so each lambda needs its
                // own copy. Without the copy, every level builder would see the final value 6.
                int index = level;
                Engine.RegisterScene(index, "Level0" + index, () => Level.Build(index));
            }
            Engine.RegisterScene(6, "MainMenu", Menus.MainMenu);
            Engine.RegisterScene(7, "LevelSelection", Menus.LevelSelection);
            Engine.Start(0);
        }

        public static void Wait(float seconds)
        {
            // Rounds to the nearest frame count. For example, 0.5 s gives 30 frames and 0.01 s
            // gives 0.6, which rounds to 1. Anything at or below half a frame gives none. The loop
            // stops early once the game has asked to quit.
            int frames = (int)Math.Round(seconds / FrameSeconds);
            for (int i = 0; i < frames && !Application.isQuitting; i++) Engine.RunFrame(FrameSeconds);
        }

        /// <summary>Runs one command; false once the run should end.</summary>
        public static bool Execute(string line)
        {
            // A null separator splits on any whitespace, and empty entries are dropped. So
            // repeated spaces do no harm, and a blank line is a no-op that keeps the run going.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            switch (words[0])
            {
                // A missing or malformed number throws IndexOutOfRangeException or
                // FormatException. Nothing in Execute or Main catches it, so the run ends without
                // reaching PlayerPrefs.Save.
                case "wait": Wait(Number(words, 1)); break;
                // The name is the rest of the line rejoined with single spaces, so button names
                // containing spaces work. A click does not advance a frame.
                case "click": Click(string.Join(" ", words.Skip(1))); break;
                // Touch, release and key each run one frame right away, so scripts see the input
                // in that frame's Update. Move runs none, so a new position is seen only by the
                // next command that runs frames.
                case "touch": Input.Touch(Point(words)); Engine.RunFrame(FrameSeconds); break;
                case "move": Input.Move(Point(words)); break;
                case "release": Input.Release(); Engine.RunFrame(FrameSeconds); break;
                // Enum.Parse here is case-sensitive and throws on a name that KeyCode does not
                // define.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.RunFrame(FrameSeconds); break;
                case "pause": Engine.Broadcast("OnApplicationPause", true); break;
                case "resume": Engine.Broadcast("OnApplicationPause", false); break;
                case "look": Console.Write(Look()); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + line); break;
            }
            // Returns false once anything has asked the application to quit, so Main's loop also
            // stops after commands other than quit.
            return !Application.isQuitting;
        }

        static float Number(string[] words, int index)
        {
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }

        static Vector3 Point(string[] words) { return new Vector3(Number(words, 1), Number(words, 2), 0); }

        /// <summary>Presses the active button of that name, if it is enabled and interactable.</summary>
        public static bool Click(string name)
        {
            // If several active buttons share the name, the first one found in root order, then
            // child order, is the one pressed.
            Button button = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Button>())
                .FirstOrDefault(b => b.name == name);
            // Press is only called when a button was found; its result decides between the
            // "clicked" and "disabled or not interactable" messages.
            bool pressed = button != null && button.Press();
            Console.WriteLine(pressed ? "clicked " + name : "cannot click " + name + (button == null ? " (no such active button)" : " (disabled or not interactable)"));
            return pressed;
        }

        /// <summary>What a player would see: the active objects by path and what each shows.</summary>
        public static string Look()
        {
            StringBuilder text = new StringBuilder();
            // The header reads, for example, "== scene 6 MainMenu, time 2.50s (paused), language
            // English". The pause mark depends only on timeScale being 0.
            text.AppendFormat(CultureInfo.InvariantCulture, "== scene {0} {1}, time {2:0.00}s{3}, language {4}\n", Application.loadedLevel,
                Application.loadedLevelName, Time.realtimeSinceStartup, Time.timeScale == 0 ? " (paused)" : "", I2.Loc.LocalizationManager.CurrentLanguage);
            // Only roots active in the hierarchy are described. Below them Describe checks
            // activeSelf alone, which is enough because every ancestor is already known to be
            // active.
            foreach (GameObject root in Engine.Roots().Where(r => r.activeInHierarchy)) Describe(root, root.name, text);
            return text.ToString();
        }

        static void Describe(GameObject go, string path, StringBuilder text)
        {
            List<string> parts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    // A button shows as disabled when the component is off, as locked when it is
                    // on but not interactable, and as a plain button otherwise.
                    case Button b: parts.Add(!b.enabled ? "[button disabled]" : b.interactable ? "[button]" : "[button locked]"); break;
                    case Text t: if (t.text != "") parts.Add("\"" + t.text + "\""); break;
                    case GUIText g: parts.Add("\"" + g.text + "\""); break;
                    case Image i:
                        // Images report only what differs from the default: a sprite other than
                        // null or Build.Blank, a fill below or above 1, and a cross-fade alpha
                        // other than 1.
                        if (i.sprite != null && i.sprite != Build.Blank) parts.Add("sprite=" + i.sprite.name);
                        if (i.fillAmount != 1) parts.Add("fill=" + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                        if (i.crossFadeAlpha != 1) parts.Add("alpha=" + i.crossFadeAlpha.ToString("0.##", CultureInfo.InvariantCulture));
                        break;
                    case SpriteRenderer s:
                        if (!s.enabled) parts.Add("hidden");
                        else if (s.color.a < 1) parts.Add("alpha=" + s.color.a.ToString("0.00", CultureInfo.InvariantCulture));
                        break;
                    case Animator a: if (a.enabled && a.CurrentState != null) parts.Add("anim=" + a.CurrentState); break;
                    case AudioSource s: if (s.isPlaying) parts.Add("playing"); break;
                    case Wound w: parts.Add("wound=" + w.woundType + " at " + w.transform.position + (w.IsHealed() ? " healed" : "")); break;
                    case Tool _: parts.Add("equipped"); break;
                }
            }
            // An object under an SfxContainer-tagged parent is left out when it has nothing to
            // report, such as a sound that is not playing. Its children are still described.
            bool quietSound = go.transform.parent != null && go.transform.parent.CompareTag("SfxContainer") && parts.Count == 0;
            if (!quietSound) text.Append(path).Append(parts.Count > 0 ? "  " + string.Join(" ", parts) : "").Append('\n');
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Describe(child.gameObject, path + "/" + child.name, text);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = "profile.prefs";
            SystemLanguage language = SystemLanguage.English;
            // Arguments are read in pairs, so a trailing lone argument is ignored. An unknown flag
            // prints usage and exits with 2. The language name is parsed case-insensitively, but a
            // name SystemLanguage does not define throws.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--prefs") prefs = args[i + 1];
                else if (args[i] == "--language") language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true);
                else { Console.Error.WriteLine("usage: [--language NAME] [--prefs FILE]"); return 2; }
            }

            Host.Start(prefs, language);
            string line;
            // The loop ends at end of input or when Execute returns false. In both cases the
            // preferences are saved before the exit code 0.
            while ((line = Console.ReadLine()) != null && Host.Execute(line)) { }
            PlayerPrefs.Save();
            return 0;
        }
    }
}
