// Stand-in for prefab assets: builds a prefab from its plain text file Resources/<path>.prefab.txt.
// One line per object, indented two spaces a level, in child order:
//   Name: Component, Component(field=value, field=value), inactive
// A Toggle joins the nearest ToggleGroup on its object or above; an EventTrigger lists its calls as
// EventTrigger(PointerEnter=Child/Path.SetActive(true)). A field holding an object or component
// names a path under its own object (txtName=TxtName); a Vector2 is written (x, y). The
// objects are placeholders, so whatever the file leaves out is still made blank when code looks it up.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Builds a GameObject tree from a text description of a prefab, whereas Unity loads prefabs
    /// from serialized assets and reads no text format like this. Build reads the file line by line
    /// and keeps the list open as the chain of current ancestors indexed by depth, so each line's
    /// object is parented to the last object one level up. Components are looked up by type name,
    /// reused or added, and their fields are set by reflection. References to objects or components
    /// are queued and resolved only after every line is read, because a path may name a child that
    /// appears on a later line. Toggles left without a group then take the nearest ToggleGroup on
    /// their object or above it. A malformed line throws FormatException naming the file and line.
    /// </summary>
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        internal static string FilePath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab.txt");
        }

        internal static GameObject Build(string file)
        {
            List<GameObject> open = new List<GameObject>();
            List<Toggle> toggles = new List<Toggle>();
            List<Action> links = new List<Action>();
            GameObject root = null;
            string[] lines = File.ReadAllLines(file);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                string where = file + ":" + (n + 1) + ": ";
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int spaces = line.Length - line.TrimStart(' ').Length;
                int depth = spaces / 2;
                if (spaces % 2 != 0 || depth > open.Count || (depth == 0 && root != null))
                {
                    throw new FormatException(where + "bad indent (two spaces a level, one root)");
                }
                int colon = line.IndexOf(':');
                string name = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                GameObject go = new GameObject(name, true, true);
                if (depth == 0)
                {
                    root = go;
                }
                else
                {
                    go.transform.SetParent(open[depth - 1].transform, false);
                }
                open.RemoveRange(depth, open.Count - depth);
                open.Add(go);
                if (colon < 0)
                {
                    continue;
                }
                foreach (string item in SplitTopLevel(line.Substring(colon + 1)))
                {
                    if (item == "inactive")
                    {
                        go.SetActive(false);
                        continue;
                    }
                    int paren = item.IndexOf('(');
                    string typeName = (paren < 0 ? item : item.Substring(0, paren)).Trim();
                    Type type = FindComponentType(typeName);
                    if (type == null)
                    {
                        throw new FormatException(where + "no component type " + typeName);
                    }
                    Component c = go.FindComponent(type) ?? go.AddComponent(type);
                    if (c is Toggle t)
                    {
                        toggles.Add(t);
                    }
                    if (paren < 0)
                    {
                        continue;
                    }
                    string args = item.Substring(paren + 1, item.LastIndexOf(')') - paren - 1);
                    foreach (string assignment in SplitTopLevel(args))
                    {
                        int eq = assignment.IndexOf('=');
                        if (eq < 0)
                        {
                            throw new FormatException(where + "expected field=value in " + item);
                        }
                        Assign(c, assignment.Substring(0, eq).Trim(), assignment.Substring(eq + 1).Trim(), where, links);
                    }
                }
            }
            if (root == null)
            {
                throw new FormatException(file + ": no objects");
            }
            links.ForEach(link => link());
            foreach (Toggle toggle in toggles.Where(t => t.group == null))
            {
                for (Transform p = toggle.transform; p != null; p = p.parent)
                {
                    if (p.gameObject.FindComponent(typeof(ToggleGroup)) is ToggleGroup group)
                    {
                        toggle.group = group;
                        break;
                    }
                }
            }
            return root;
        }

        // Sets a field or property; on an EventTrigger an event name takes a call instead. A reference
        // to an object or component is linked once the whole file is built.
        static void Assign(Component c, string key, string value, string where, List<Action> links)
        {
            if (c is EventTrigger trigger && Enum.TryParse(key, out EventTriggerType id))
            {
                int open = value.IndexOf('(');
                int dot = open < 0 ? -1 : value.LastIndexOf('.', open);
                if (open < 0 || !value.EndsWith(")"))
                {
                    throw new FormatException(where + "expected Path.Method(argument) in " + key + "=" + value);
                }
                string path = dot < 0 ? "" : value.Substring(0, dot);
                string method = value.Substring(dot + 1, open - dot - 1);
                string argument = value.Substring(open + 1, value.Length - open - 2).Trim();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = id;
                entry.calls.Add(new PrefabCall(path, method, argument.Length == 0 ? null : argument));
                trigger.triggers.Add(entry);
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(key, flags | BindingFlags.DeclaredOnly);
                FieldInfo f = t.GetField(key, flags | BindingFlags.DeclaredOnly);
                bool viaProperty = p != null && p.CanWrite;
                if (viaProperty || f != null)
                {
                    Type fieldType = viaProperty ? p.PropertyType : f.FieldType;
                    Action<object> set = v =>
                    {
                        if (viaProperty)
                        {
                            p.SetValue(c, v);
                        }
                        else
                        {
                            f.SetValue(c, v);
                        }
                    };
                    if (typeof(GameObject).IsAssignableFrom(fieldType) || typeof(Component).IsAssignableFrom(fieldType))
                    {
                        links.Add(() =>
                        {
                            GameObject target = c.transform.Find(value).gameObject;
                            set(fieldType == typeof(GameObject) ? target : (object)target.GetComponent(fieldType));
                        });
                        return;
                    }
                    object parsed;
                    try
                    {
                        parsed = ParseValue(value, fieldType);
                    }
                    catch (Exception e)
                    {
                        throw new FormatException(where + "cannot read " + key + "=" + value + ": " + e.Message);
                    }
                    set(parsed);
                    return;
                }
            }
            throw new FormatException(where + c.GetType().Name + " has no field " + key);
        }

        // A simple value: string (quotes optional), number, bool, enum name, or the name of a blank
        // asset (texture=yinxing gives a blank Texture2D named yinxing).
        internal static object ParseValue(string text, Type type)
        {
            if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
            {
                text = text.Substring(1, text.Length - 2);
            }
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Vector2))
            {
                float[] v = text.Trim('(', ')').Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                return new Vector2(v[0], v[1]);
            }
            if (typeof(Object).IsAssignableFrom(type) && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
            {
                Type made = type.IsAssignableFrom(typeof(Texture2D)) ? typeof(Texture2D) : type;
                Object asset = (Object)Activator.CreateInstance(made, true);
                asset.name = text;
                return asset;
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        // Components by simple or full type name: the engine's own first, then the project's.
        static Type FindComponentType(string name)
        {
            if (componentTypes.TryGetValue(name, out Type found))
            {
                return found;
            }
            Assembly engine = typeof(Prefab).Assembly;
            List<Assembly> assemblies = new List<Assembly> { engine };
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != engine));
            foreach (Assembly a in assemblies)
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                found = types.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null)
                {
                    componentTypes[name] = found;
                    return found;
                }
            }
            return null;
        }

        // Splits at commas outside parentheses and quotes.
        static List<string> SplitTopLevel(string text)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            bool quoted = false;
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                char ch = i < text.Length ? text[i] : ',';
                if (ch == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && ch == '(')
                {
                    depth++;
                }
                else if (!quoted && ch == ')')
                {
                    depth--;
                }
                else if (!quoted && depth == 0 && ch == ',')
                {
                    string part = text.Substring(start, i - start).Trim();
                    if (part.Length > 0)
                    {
                        parts.Add(part);
                    }
                    start = i + 1;
                }
            }
            return parts;
        }
    }
}
