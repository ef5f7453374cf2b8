// Stand-in for the player's screen and controller: each line is a command that shows the scene's UI
// or plays the gaze pointer, the head, the phone screen's touches and the keys (show, click, enter,
// exit, set, look, gaze, drag, pinch, key, wait, quit). The host and the tests call it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class StandInConsole
    {
        const string Help = "commands: show, click PATH, enter PATH, exit PATH, set PATH VALUE, look PITCH YAW, gaze [PATH X Y], drag DX DY, pinch D, key NAME, wait SECONDS, quit";

        // Reads commands until the input ends or `quit`, printing each answer.
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                {
                    break;
                }
                if (line.Length == 0)
                {
                    continue;
                }
                output.WriteLine(Execute(line));
                output.Flush();
            }
        }

        // Runs one command and answers the text to print.
        public static string Execute(string line)
        {
            line = line.Trim();
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "show":
                        return Show();
                    case "click":
                        return Click(rest);
                    case "enter":
                        return Pointer(rest, EventTriggerType.PointerEnter, "enter");
                    case "exit":
                        return Pointer(rest, EventTriggerType.PointerExit, "exit");
                    case "set":
                        return Set(rest);
                    case "look":
                        return Look(rest);
                    case "gaze":
                        return Gaze(rest);
                    case "drag":
                        return Drag(rest);
                    case "pinch":
                        return Pinch(rest);
                    case "key":
                        return Key(rest);
                    case "wait":
                        return Wait(rest);
                    case "quit":
                        return "";
                    default:
                        return "unknown command '" + command + "'; " + Help;
                }
            }
            catch (Exception e)
            {
                return "error: " + e.Message;
            }
        }

        static string Show()
        {
            StringBuilder text = new StringBuilder("scene " + SceneManagement.SceneManager.GetActiveScene().name + "\n");
            List<Transform> roots = GameObject.roots.Where(g => !g.destroyed).Select(g => g.transform).ToList();
            foreach (Transform root in roots)
            {
                ShowTree(text, root, roots, 0);
            }
            return text.ToString().TrimEnd('\n');
        }

        static void ShowTree(StringBuilder text, Transform t, List<Transform> siblings, int depth)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            text.Append(new string(' ', depth * 2)).Append(Label(t, siblings));
            foreach (string state in States(t.gameObject))
            {
                text.Append(' ').Append(state);
            }
            text.Append('\n');
            foreach (Transform child in t.children.ToArray())
            {
                ShowTree(text, child, t.children, depth + 1);
            }
        }

        // A name shared by siblings gets #2, #3... after its first holder; paths take the same form.
        static string Label(Transform t, List<Transform> siblings)
        {
            List<Transform> same = siblings.Where(s => s.name == t.name).ToList();
            int index = same.IndexOf(t);
            return index > 0 ? t.name + "#" + (index + 1) : t.name;
        }

        static IEnumerable<string> States(GameObject go)
        {
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case Text label:
                        yield return Quote(label.text);
                        break;
                    case Button button:
                        yield return "[Button" + Flags(button) + "]";
                        break;
                    case Toggle toggle:
                        yield return "[Toggle " + (toggle.isOn ? "on" : "off") + Flags(toggle) + "]";
                        break;
                    case Slider slider:
                        yield return "[Slider " + slider.value.ToString("0.###", CultureInfo.InvariantCulture) + Flags(slider) + "]";
                        break;
                    case Dropdown dropdown:
                        string caption = dropdown.caption != null ? " " + Quote(dropdown.caption.text) : "";
                        yield return "[Dropdown " + dropdown.value + " of " + dropdown.options.Count + caption + Flags(dropdown) + "]";
                        break;
                    case InputField field:
                        yield return "[InputField " + Quote(field.text) + "]";
                        break;
                    case RawImage raw:
                        yield return "[RawImage " + (raw.texture == null ? "no texture" : raw.texture.name != "" ? raw.texture.name : raw.texture.width + "x" + raw.texture.height) + "]";
                        break;
                    case Image image when !image.raycastTarget:
                        yield return "[Image no raycast]";
                        break;
                    case EventTrigger trigger:
                        string ids = string.Join(" ", trigger.triggers.Select(e => e.eventID.ToString()).Distinct());
                        yield return "[EventTrigger " + ids + (trigger.enabled ? "" : " disabled") + "]";
                        break;
                    case CanvasGroup group when !group.blocksRaycasts || group.alpha < 1f:
                        yield return "[CanvasGroup alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture) + (group.blocksRaycasts ? "" : " no raycasts") + "]";
                        break;
                }
            }
        }

        static string Flags(Selectable s)
        {
            return (s.interactable ? "" : " not interactable") + (s.enabled ? "" : " disabled");
        }

        static string Quote(string s)
        {
            s = (s ?? "").Replace("\r", "").Replace("\n", "\\n");
            return "\"" + (s.Length > 60 ? s.Substring(0, 60) + "..." : s) + "\"";
        }

        // What a gaze click does: the first object from the hit one upwards with a Button, Toggle or
        // EventTrigger takes it.
        static string Click(string path)
        {
            GameObject go = Resolve(path, out string error);
            if (go == null)
            {
                return error;
            }
            string blocked = Blocked(go, true);
            if (blocked != null)
            {
                return "click " + path + ": nothing happened: " + blocked;
            }
            GameObject target = null;
            for (Transform t = go.transform; t != null && target == null; t = t.parent)
            {
                if (t.gameObject.components.Any(c => c is Button || c is Toggle || c is Dropdown || c is EventTrigger))
                {
                    target = t.gameObject;
                }
            }
            if (target == null)
            {
                return "click " + path + ": nothing happened: no Button, Toggle or EventTrigger on it or above it";
            }
            List<string> done = new List<string>();
            List<string> why = new List<string>();
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (Component c in target.components.ToArray())
            {
                if (c is Selectable s && (c is Button || c is Toggle || c is Dropdown))
                {
                    string name = c.GetType().Name;
                    if (!s.enabled)
                    {
                        why.Add(name + " is disabled");
                    }
                    else if (!s.interactable)
                    {
                        why.Add(name + " is not interactable");
                    }
                    else if (c is Button button)
                    {
                        Guard(() => button.OnPointerClick(data), done, "Button onClick");
                    }
                    else if (c is Toggle toggle)
                    {
                        Guard(toggle.Click, done, "Toggle");
                        done[done.Count - 1] += toggle.isOn ? " on" : " off";
                    }
                    else
                    {
                        // In Unity a click on a Dropdown opens its list of options; here nothing
                        // opens, and the answer points to set instead.
                        why.Add("a Dropdown opens its list: use set PATH VALUE");
                    }
                }
                else if (c is EventTrigger trigger)
                {
                    EventTriggerType[] ids = { EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick };
                    if (!trigger.enabled)
                    {
                        why.Add("EventTrigger is disabled");
                    }
                    else if (!ids.Any(trigger.Handles))
                    {
                        why.Add("EventTrigger has no PointerDown, PointerUp or PointerClick entry");
                    }
                    foreach (EventTriggerType id in ids.Where(i => trigger.enabled && trigger.Handles(i)))
                    {
                        Guard(() => trigger.Execute(id, data), done, "EventTrigger " + id);
                    }
                }
            }
            string by = target == go ? "" : " (taken by " + PathOf(target.transform) + ")";
            if (done.Count == 0)
            {
                return "click " + path + ": nothing happened" + by + ": " + string.Join("; ", why);
            }
            EngineLoop.Frame();
            return "clicked " + path + by + ": " + string.Join(", ", done) + (why.Count > 0 ? " (" + string.Join("; ", why) + ")" : "");
        }

        // Pointer enter or exit on the EventTriggers of the object itself.
        static string Pointer(string path, EventTriggerType id, string verb)
        {
            GameObject go = Resolve(path, out string error);
            if (go == null)
            {
                return error;
            }
            string blocked = Blocked(go, id == EventTriggerType.PointerEnter);
            if (blocked != null)
            {
                return verb + " " + path + ": nothing happened: " + blocked;
            }
            // Only the object's own EventTriggers get the event. Unity's input module also sends
            // pointer enter and exit to the object's parents that are not shared with the previous
            // hover target, so triggers on those parents fire there but not here.
            EventTrigger[] triggers = go.components.OfType<EventTrigger>().ToArray();
            if (triggers.Length == 0)
            {
                return verb + " " + path + ": nothing happened: no EventTrigger on it";
            }
            if (!triggers.Any(t => t.enabled))
            {
                return verb + " " + path + ": nothing happened: its EventTrigger is disabled";
            }
            if (!triggers.Any(t => t.enabled && t.Handles(id)))
            {
                return verb + " " + path + ": nothing happened: its EventTrigger has no " + id + " entry";
            }
            List<string> done = new List<string>();
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (EventTrigger trigger in triggers.Where(t => t.enabled && t.Handles(id)))
            {
                Guard(() => trigger.Execute(id, data), done, "EventTrigger " + id);
            }
            EngineLoop.Frame();
            return verb + " " + path + ": " + string.Join(", ", done);
        }

        static string Set(string rest)
        {
            int space = rest.LastIndexOf(' ');
            if (space < 0)
            {
                return "usage: set PATH VALUE";
            }
            string path = rest.Substring(0, space).Trim();
            string value = rest.Substring(space + 1);
            GameObject go = Resolve(path, out string error);
            if (go == null)
            {
                return error;
            }
            string blocked = Blocked(go, false);
            if (blocked != null)
            {
                return "set " + path + ": nothing happened: " + blocked;
            }
            Selectable control = go.components.FirstOrDefault(c => c is Slider || c is Dropdown) as Selectable;
            if (control == null)
            {
                return "set " + path + ": nothing happened: no Slider or Dropdown on it";
            }
            if (!control.enabled || !control.interactable)
            {
                return "set " + path + ": nothing happened: " + control.GetType().Name + " is " + (control.enabled ? "not interactable" : "disabled");
            }
            List<string> done = new List<string>();
            if (control is Slider slider)
            {
                float v = float.Parse(value, CultureInfo.InvariantCulture);
                Guard(() => slider.value = v, done, "Slider");
                done[0] += " " + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
            }
            else
            {
                Dropdown dropdown = (Dropdown)control;
                if (dropdown.options.Count == 0)
                {
                    return "set " + path + ": nothing happened: the Dropdown has no options";
                }
                int v = int.Parse(value, CultureInfo.InvariantCulture);
                Guard(() => dropdown.value = v, done, "Dropdown");
                done[0] += " " + dropdown.value + " " + Quote(dropdown.options[dropdown.value].text);
            }
            EngineLoop.Frame();
            return "set " + path + ": " + string.Join(", ", done);
        }

        // Turns the viewer's head, as the headset's sensors would: pitch (looking down is positive)
        // and yaw in degrees; the head stays there until turned again.
        static string Look(string rest)
        {
            string[] angles = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (angles.Length != 2)
            {
                return "usage: look PITCH YAW";
            }
            float pitch = float.Parse(angles[0], CultureInfo.InvariantCulture);
            float yaw = float.Parse(angles[1], CultureInfo.InvariantCulture);
            GvrViewer.Instance.SetHeadRotation(Quaternion.Euler(pitch, yaw, 0f));
            EngineLoop.Frame();
            return "looking at pitch " + angles[0] + ", yaw " + angles[1];
        }

        // Where the gaze ray meets the scene from now on: the object at PATH, at the point (X, Y) in
        // its own local space; `gaze` alone ends it, and rays hit nothing again.
        static string Gaze(string rest)
        {
            string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                Physics.gazeTarget = null;
                EngineLoop.Frame();
                return "gaze meets nothing";
            }
            if (words.Length < 3)
            {
                return "usage: gaze PATH X Y, or gaze alone to end it";
            }
            string path = string.Join(" ", words.Take(words.Length - 2));
            GameObject go = Resolve(path, out string error);
            if (go == null)
            {
                return error;
            }
            float x = float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture);
            float y = float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture);
            Physics.gazeTarget = go.transform;
            Physics.gazePoint = new Vector3(x, y, 0f);
            EngineLoop.Frame();
            return "gaze meets " + path + " at (" + words[words.Length - 2] + ", " + words[words.Length - 1] + ")";
        }

        // One finger moving DX, DY pixels over a frame; the engine's Mouse X and Mouse Y axes follow
        // the first finger, a tenth of its move in pixels.
        static string Drag(string rest)
        {
            string[] d = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (d.Length != 2)
            {
                return "usage: drag DX DY";
            }
            Vector2 move = new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
            Input.SetAxis("Mouse X", move.x * 0.1f);
            Input.SetAxis("Mouse Y", move.y * 0.1f);
            Touches(new Touch { position = ScreenCentre() + move, deltaPosition = move, phase = TouchPhase.Moved });
            Input.SetAxis("Mouse X", 0f);
            Input.SetAxis("Mouse Y", 0f);
            return "dragged: " + View();
        }

        // Two fingers 400 pixels apart land in one frame and move D pixels further apart in the next
        // (negative: together, at most until they meet).
        static string Pinch(string rest)
        {
            Vector2 half = new Vector2(200f, 0f);
            Vector2 move = new Vector2(Math.Max(float.Parse(rest, CultureInfo.InvariantCulture), -400f) / 2f, 0f);
            Vector2 centre = ScreenCentre();
            Touches(new Touch { position = centre - half, phase = TouchPhase.Moved },
                new Touch { position = centre + half, phase = TouchPhase.Moved });
            Touches(new Touch { position = centre - half - move, deltaPosition = -move, phase = TouchPhase.Moved },
                new Touch { position = centre + half + move, deltaPosition = move, phase = TouchPhase.Moved });
            return "pinched: " + View();
        }

        static Vector2 ScreenCentre()
        {
            return new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        // The touches last one frame.
        static void Touches(params Touch[] touches)
        {
            Input.SetTouches(touches);
            EngineLoop.Frame();
            Input.SetTouches();
        }

        // The pitch (looking down is positive), yaw and field of view of the camera the viewer sees
        // through: the first enabled one.
        static string View()
        {
            Camera camera = GameObject.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);
            if (camera == null)
            {
                return "no camera";
            }
            Vector3 angles = camera.transform.eulerAngles;
            return "view pitch " + Number(Mathf.DeltaAngle(0f, angles.x)) + ", yaw " + Number(Mathf.DeltaAngle(0f, angles.y))
                + ", field of view " + Number(camera.fieldOfView);
        }

        static string Number(float value)
        {
            return (value + 0f).ToString("0.##", CultureInfo.InvariantCulture);
        }

        // A key press and release: down in the next frame, up in the one after.
        static string Key(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key) || char.IsDigit(name.FirstOrDefault()))
            {
                return "unknown key '" + name + "'; keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode)));
            }
            Input.PressKey(key);
            EngineLoop.Frame();
            EngineLoop.Frame();
            return "pressed " + key;
        }

        static string Wait(string seconds)
        {
            float s = float.Parse(seconds, CultureInfo.InvariantCulture);
            EngineLoop.RunSeconds(s);
            return "waited " + s.ToString(CultureInfo.InvariantCulture) + " s";
        }

        // Why the pointer cannot reach an object: hidden, under a CanvasGroup that blocks no
        // raycasts, or with no graphic that takes raycasts. Null when it can.
        static string Blocked(GameObject go, bool raycast)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeSelf)
                {
                    return PathOf(t) + " is inactive (hidden)";
                }
            }
            if (!raycast)
            {
                return null;
            }
            // This walk does not stop at a CanvasGroup with ignoreParentGroups set. In Unity that
            // setting keeps the groups above it from blocking raycasts.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.components.OfType<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts))
                {
                    return "the CanvasGroup on " + PathOf(t) + " blocks raycasts";
                }
            }
            Graphic[] graphics = go.components.OfType<Graphic>().ToArray();
            if (graphics.Length > 0 && !graphics.Any(g => g.enabled && g.raycastTarget))
            {
                return "its " + graphics[0].GetType().Name + (graphics[0].raycastTarget ? " is disabled" : " has raycastTarget off");
            }
            return null;
        }

        static void Guard(Action action, List<string> done, string what)
        {
            try
            {
                action();
                done.Add(what);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogException(inner);
                done.Add(what + " (threw " + inner.GetType().Name + ": " + inner.Message + ")");
            }
        }

        // Finds an existing object by its path from a scene root; nothing is made.
        static GameObject Resolve(string path, out string error)
        {
            error = null;
            string[] parts = path.Trim().Trim('/').Split('/');
            if (parts[0].Length == 0)
            {
                error = "no path given";
                return null;
            }
            List<Transform> roots = GameObject.roots.Where(g => !g.destroyed).Select(g => g.transform).ToList();
            GameObject found = Walk(roots, parts, 0, parts.Length);
            if (found != null)
            {
                return found;
            }
            for (int n = parts.Length - 1; n >= 1; n--)
            {
                GameObject parent = Walk(roots, parts, 0, n);
                if (parent != null)
                {
                    error = "not found: " + path + " (no '" + parts[n] + "' under " + string.Join("/", parts.Take(n)) + ")";
                    return null;
                }
            }
            error = "not found: " + path + " (no scene root '" + parts[0] + "')";
            return null;
        }

        static GameObject Walk(List<Transform> level, string[] parts, int i, int count)
        {
            foreach (Transform t in Named(level, parts[i]).OrderBy(t => t.gameObject.activeInHierarchy ? 0 : 1))
            {
                if (i == count - 1)
                {
                    return t.gameObject;
                }
                GameObject found = Walk(t.children, parts, i + 1, count);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static IEnumerable<Transform> Named(List<Transform> level, string part)
        {
            List<Transform> exact = level.Where(t => !t.destroyed && t.name == part).ToList();
            Match m = Regex.Match(part, @"^(.*)#(\d+)$");
            if (exact.Count > 0 || !m.Success)
            {
                return exact;
            }
            List<Transform> same = level.Where(t => !t.destroyed && t.name == m.Groups[1].Value).ToList();
            int index = int.Parse(m.Groups[2].Value) - 1;
            return index >= 0 && index < same.Count ? new[] { same[index] } : new Transform[0];
        }

        static string PathOf(Transform t)
        {
            string path = Label(t, t.parent != null ? t.parent.children : GameObject.roots.Select(g => g.transform).ToList());
            return t.parent == null ? path : PathOf(t.parent) + "/" + path;
        }
    }
}
