using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The text interface: prints what the screen shows (active labels, bars and buttons) and
    /// carries out the player's commands.
    /// </summary>
    public static class Screen
    {
        /// <summary>The game runs this long after a press, so what it starts is seen.</summary>
        public const float PressTime = 0.5f;

        public const string Help = "Commands: press NAME[#N] | set NAME[#N] VALUE | wait SECONDS | show | quit";

        /// <summary>What is on screen, in hierarchy order.</summary>
        public static IEnumerable<GameObject> Visible()
        {
            return Engine.SceneObjects.Where(g => g.transform.parent == null).SelectMany(Walk);
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (!go.activeInHierarchy) yield break;
            yield return go;
            foreach (Transform child in go.transform)
                foreach (var g in Walk(child.gameObject))
                    yield return g;
        }

        static bool InButton(GameObject go)
        {
            for (var t = go.transform.parent; t != null; t = t.parent)
                if (t.GetComponent<UIButton>()) return true;
            return false;
        }

        public static List<UIButton> Buttons()
        {
            return Visible().Select(g => g.GetComponent<UIButton>()).Where(b => b).ToList();
        }

        static string Name(GameObject go, IEnumerable<GameObject> all)
        {
            var same = all.Where(g => g.name == go.name).ToList();
            return same.Count > 1 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
        }

        public static string Show()
        {
            var text = new StringBuilder();
            text.AppendLine("== " + SceneManager.GetActiveScene().name + " ==");
            var visible = Visible().ToList();
            var buttons = visible.Where(g => g.GetComponent<UIButton>()).ToList();
            var labelled = visible.Where(g => g.GetComponent<UILabel>() || g.GetComponent<UIProgressBar>() || g.GetComponent<UIInput>()).ToList();
            foreach (var go in visible)
            {
                var button = go.GetComponent<UIButton>();
                var label = go.GetComponent<UILabel>();
                var bar = go.GetComponent<UIProgressBar>();
                var input = go.GetComponent<UIInput>();
                if (button)
                {
                    var texts = go.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => t != "").ToList();
                    var title = texts.Count == 0 ? null : string.Join(" | ", texts);
                    var icon = go.GetComponentsInChildren<UISprite>().Select(s => s.spriteName).FirstOrDefault(n => !string.IsNullOrEmpty(n));
                    var toggle = go.GetComponent<UIToggle>();
                    text.AppendLine(string.Format("[{0}]{1}{2}{3}{4}", Name(go, buttons), title == null ? "" : " " + title,
                        icon == null ? "" : " {" + icon + "}", button.isEnabled ? "" : " (disabled)", toggle && toggle.value ? " (on)" : ""));
                }
                else if (label && !InButton(go))
                    text.AppendLine(Name(go, labelled) + ": " + label.text);
                if (bar) text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1:0.00}", Name(go, labelled), bar.value));
                if (input) text.AppendLine(Name(go, labelled) + ": <" + input.value + ">");
            }
            return text.ToString();
        }

        static GameObject Find(string name, IEnumerable<GameObject> candidates)
        {
            var parts = name.Split('#');
            var index = 1;
            if (parts.Length > 1 && !int.TryParse(parts[1], out index)) return null;
            return candidates.Where(g => string.Equals(g.name, parts[0], StringComparison.OrdinalIgnoreCase)).Skip(index - 1).FirstOrDefault();
        }

        /// <summary>Carries out one command; returns false on quit. Unusable input gets one line.</summary>
        public static bool Execute(string line, Action<string> output)
        {
            var words = (line ?? "quit").Trim().Split(new[] {' '}, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            float number;
            switch (words[0].ToLowerInvariant())
            {
                case "quit":
                case "q":
                    return false;
                case "show":
                    break;
                case "wait":
                case "w":
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number) || number < 0)
                    {
                        output("wait needs a number of seconds");
                        return true;
                    }
                    Engine.Run(number);
                    break;
                case "press":
                case "p":
                    var button = words.Length < 2 ? null : Find(words[1], Buttons().Select(b => b.gameObject));
                    if (button == null)
                    {
                        output("No button " + (words.Length < 2 ? "named" : words[1]) + " on screen");
                        return true;
                    }
                    button.SendMessage("OnClick");
                    Engine.Run(PressTime);
                    break;
                case "set":
                    var target = words.Length < 3 ? null : Find(words[1], Visible());
                    if (target == null)
                    {
                        output("set needs a bar, slider, input or label on screen and a value");
                        return true;
                    }
                    if (!Set(target, words[2]))
                    {
                        output("Can't set " + words[1] + " to " + words[2]);
                        return true;
                    }
                    Engine.Step();
                    break;
                default:
                    output(Help);
                    return true;
            }
            output(Show());
            return true;
        }

        static bool Set(GameObject target, string value)
        {
            float number;
            var bar = target.GetComponent<UIProgressBar>();
            if (bar)
            {
                if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return false;
                bar.value = number;
                return true;
            }
            var input = target.GetComponent<UIInput>();
            if (input)
            {
                input.value = value;
                return true;
            }
            var label = target.GetComponent<UILabel>();
            if (!label) return false;
            label.text = value;
            return true;
        }
    }
}
