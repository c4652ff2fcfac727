// Stand-in for Unity (UnityEngine): reads the text layouts (.prefab) and assets (.asset) that
// stand in for Unity's serialized files.
//
// A layout is one object a line:
//   Name [!] [@x,y[,z]] [<Nested/Layout>] [: Component{field=value; ...} Component ...]
// A line indented deeper than the one above is a child of it. '!' starts the object inactive,
// '@' sets its localPosition. '<path>' copies Resources/Prefabs/path as
// this object; components named on the line then set the fields of the copy's component of that
// type, or are added. Values are read by the field's type: numbers, true/false (or 1/0), enum
// names, #RRGGBBAA, vectors "x,y[,z]", lists split by ',' (by '|' for records, whose own fields
// are split by '/'), and references: a path from the layout's root for objects and components
// ('~' the line's own object, '~/a' a path from it, '^' its parent), a Resources path for assets.
// A UnityEvent field takes a persistent call "Type.Method" or "Type.Method(arg)": Type is a
// component on the object or its ancestors, and arg is read by the method's parameter type.
// An .asset file is one entry "Type{field=value; ...}".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Layout
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Regex componentSpec = new Regex(@"(\w+)(?:\{([^}]*)\})?");
        private static readonly Regex callSpec = new Regex(@"^(\w+)\.(\w+)(?:\((.*)\))?$");
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Read(string name, string text)
        {
            var stack = new List<(int indent, GameObject go)>();
            var fixups = new List<Action>();
            GameObject root = null;
            foreach (string raw in text.Split('\n'))
            {
                string body = raw.Trim();
                if (body.Length == 0 || body.StartsWith("#"))
                {
                    continue;
                }
                int indent = raw.Length - raw.TrimStart().Length;
                int colon = body.IndexOf(':');
                string[] head = (colon < 0 ? body : body.Substring(0, colon)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string nested = head.FirstOrDefault(h => h.StartsWith("<"));
                GameObject go;
                if (nested != null)
                {
                    var template = Resources.Load<GameObject>("Prefabs/" + nested.Trim('<', '>'));
                    go = Engine.Clone(template, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
                    Engine.SetAsset(go, true);
                    go.name = head[0];
                }
                else
                {
                    go = new GameObject(head[0], true);
                }
                foreach (string h in head.Skip(1))
                {
                    if (h == "!") go.active = false;
                    else if (h.StartsWith("@")) go.transform.localPosition = (Vector3)Parse(h.Substring(1), typeof(Vector3), null, null);
                }
                while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent)
                {
                    stack.RemoveAt(stack.Count - 1);
                }
                if (stack.Count == 0)
                {
                    root = root == null ? go : throw new FormatException(name + ": a second root, " + head[0]);
                    go.name = name;
                }
                else
                {
                    go.transform.Attach(stack[stack.Count - 1].go.transform);
                }
                stack.Add((indent, go));
                if (colon >= 0)
                {
                    AddComponents(go, body.Substring(colon + 1), fixups, () => root);
                }
            }
            fixups.ForEach(f => f());
            return root;
        }

        internal static Object ReadAsset(string text)
        {
            Match m = componentSpec.Match(text.Replace("\n", " ").Replace("\r", ""));
            var asset = (Object)Activator.CreateInstance(FindType(m.Groups[1].Value));
            foreach (string assignment in m.Groups[2].Value.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                Assign(asset, assignment, null, null);
            }
            return asset;
        }

        private static void AddComponents(GameObject go, string specs, List<Action> fixups, Func<GameObject> root)
        {
            foreach (Match m in componentSpec.Matches(specs))
            {
                Type type = FindType(m.Groups[1].Value);
                Component c = go.components.FirstOrDefault(x => x.GetType() == type);
                if (c == null)
                {
                    c = (Component)Activator.CreateInstance(type);
                    c.go = go;
                    go.components.Add(c);
                }
                foreach (string assignment in m.Groups[2].Value.Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    fixups.Add(() => Assign(c, assignment, root(), go));
                }
            }
        }

        private static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t));
                types[name] = type ?? throw new FormatException("Unknown component or asset type " + name);
            }
            return type;
        }

        private static void Assign(object target, string assignment, GameObject root, GameObject self)
        {
            int eq = assignment.IndexOf('=');
            string key = assignment.Substring(0, eq).Trim(), value = assignment.Substring(eq + 1).Trim();
            FieldInfo field = null;
            for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
            {
                field = t.GetField(key, Members | BindingFlags.DeclaredOnly);
            }
            Type type = field?.FieldType ?? throw new FormatException(target.GetType().Name + " has no field " + key);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                ((UnityEventBase)field.GetValue(target)).AddPersistentCall(Call(value, root, self));
                return;
            }
            field.SetValue(target, Parse(value, type, root, self));
        }

        private static PersistentCall Call(string spec, GameObject root, GameObject self)
        {
            Match m = callSpec.Match(spec);
            Type type = FindType(m.Groups[1].Value);
            Component target = null;
            for (Transform t = self.transform; t != null && target == null; t = t.parent)
            {
                target = t.gameObject.GetComponent(type);
            }
            bool hasArg = m.Groups[3].Success;
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == m.Groups[2].Value && x.GetParameters().Length <= 1)
                .OrderBy(x => x.GetParameters().Length == (hasArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
            if (target == null || method == null)
            {
                throw new FormatException("No target for " + spec + " on " + self.name);
            }
            var call = new PersistentCall { target = target, method = method };
            if (hasArg)
            {
                call.argument = Parse(m.Groups[3].Value, method.GetParameters()[0].ParameterType, root, self);
            }
            return call;
        }

        private static bool IsRecord(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && t != typeof(Vector2) && t != typeof(Vector3) &&
            t != typeof(Color) && !typeof(Object).IsAssignableFrom(t);

        private static object Parse(string value, Type type, GameObject root, GameObject self)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return value == "true" || value == "1";
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type.IsPrimitive) return Convert.ChangeType(value, type, inv);
            if (type == typeof(Color))
            {
                return ColorUtility.TryParseHtmlString(value, out Color c) ? c : throw new FormatException("Bad colour " + value);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] v = value.Split(',').Select(s => float.Parse(s, inv)).ToArray();
                var vector = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)vector : vector;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                {
                    return Resources.Load(value, type);
                }
                GameObject go = value == "~" ? self : value == "^" ? self.transform.parent.gameObject
                    : value.StartsWith("~/") ? self.transform.Find(value.Substring(2))?.gameObject : root.transform.Find(value)?.gameObject;
                if (go == null)
                {
                    throw new FormatException("No object at " + value + " in " + root.name);
                }
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                IList items = type.IsArray ? new List<object>() : (IList)Activator.CreateInstance(type);
                foreach (string item in value.Split(IsRecord(element) ? '|' : ',', StringSplitOptions.RemoveEmptyEntries))
                {
                    items.Add(Parse(item.Trim(), element, root, self));
                }
                if (!type.IsArray)
                {
                    return items;
                }
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            object record = Activator.CreateInstance(type);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            string[] parts = value.Split('/');
            for (int i = 0; i < fields.Length && i < parts.Length; i++)
            {
                fields[i].SetValue(record, Parse(parts[i], fields[i].FieldType, root, self));
            }
            return record;
        }
    }
}
