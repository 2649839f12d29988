// Stands in for Unity's serialization: cloning hierarchies, the prefab/scene text format and serialized-field placeholders.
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
    static class Serialization
    {
        const int MaxPlaceholderDepth = 3;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        static bool NotSerialized(FieldInfo f) { return (f.Attributes & FieldAttributes.NotSerialized) != 0; }
        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }
        static bool Serialized(FieldInfo f) { return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !NotSerialized(f); }

        // Fields Instantiate copies: all of an engine type's own state, the serialized fields of a game type.
        static FieldInfo[] CopiedFields(Type t)
        {
            lock (s_Copied)
            {
                if (s_Copied.TryGetValue(t, out var fields)) return fields;
                var list = new List<FieldInfo>();
                for (var k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
                    list.AddRange(k.GetFields(Members).Where(f => IsEngine(k) ? !NotSerialized(f) : Serialized(f)));
                return s_Copied[t] = list.ToArray();
            }
        }

        #region cloning
        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = CloneStructure(src, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            return copy;
        }

        static GameObject CloneStructure(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name, src.transform.GetType(), true) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components.Skip(1)) map[c] = go.Create(c.GetType());
            if (parent != null) { go.transform.SetParent(parent, false); go.m_Template = false; }
            foreach (var child in src.transform.m_Children) CloneStructure(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in CopiedFields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case UnityEventBase e: return e.Clone(map);
                case string _: return v;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            // Beyond seven levels of nested plain objects or lists, a value is left out and the
            // copy's field keeps its current value, whereas Unity's serializer stops at a depth
            // limit of ten.
            if (depth > 6) return Skip;
            // Arrays and lists whose items are themselves arrays or lists are copied here element
            // by element, though Unity does not serialize such nested collections.
            if (v is Array || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var items = ((IList)v).Cast<object>().Select(x => CopyValue(x, map, depth + 1)).ToList();
                if (items.Contains(Skip)) return Skip;
                if (!(v is Array)) { var l = (IList)Activator.CreateInstance(t); items.ForEach(x => l.Add(x)); return l; }
                var a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System")) return Skip;
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
        #endregion

        #region prefab and scene files
        static readonly Regex Binding = new Regex(@"^(?<lhs>[^=:+]+?)\s*(?<op>->|:=|\+=|=)\s*(?<rhs>.*)$");

        // Builds the objects a prefab or scene file describes; the roots come back dormant (templates).
        internal static List<GameObject> Load(string text, string source)
        {
            var objects = new Dictionary<string, GameObject>();
            var roots = new List<GameObject>();
            var declared = new List<Component>();
            var bindings = new List<(int line, Match m)>();
            GameObject Get(string path)
            {
                path = path.Trim().Trim('/');
                if (objects.TryGetValue(path, out var g)) return g;
                int cut = path.LastIndexOf('/');
                // Every object a file names starts with a RectTransform and becomes a plain
                // Transform only when its line lists Transform, whereas a GameObject made in Unity
                // gets a plain Transform unless a RectTransform is added.
                g = new GameObject(cut < 0 ? path : path.Substring(cut + 1), typeof(RectTransform), true);
                if (cut < 0) roots.Add(g);
                else { g.transform.SetParent(Get(path.Substring(0, cut)).transform, false); g.m_Template = false; }
                return objects[path] = g;
            }
            var lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i].Trim();
                int hash = line.IndexOf(" #");
                if (hash >= 0 && line.IndexOf('"') < 0) line = line.Substring(0, hash).TrimEnd();
                if (line.Length == 0 || line[0] == '#') continue;
                var m = Binding.Match(line);
                if (m.Success) { bindings.Add((i + 1, m)); continue; }
                int colon = line.IndexOf(':');
                var go = Get(colon < 0 ? line : line.Substring(0, colon));
                if (colon < 0) continue;
                foreach (var name in line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    var type = FindType(name);
                    if (type == null) Debug.LogError(source + ":" + (i + 1) + ": unknown component type " + name);
                    else if (type == typeof(Transform) && go.transform is RectTransform) go.transform.Swap(type);
                    else declared.Add(go.AddDormant(type));
                }
            }
            foreach (var (line, m) in bindings)
            {
                try { Bind(m.Groups["lhs"].Value, m.Groups["op"].Value, m.Groups["rhs"].Value.Trim(), Get); }
                catch (Exception e) { Debug.LogError(source + ":" + line + ": " + (e.InnerException ?? e).Message); }
            }
            foreach (var c in declared) Fill(c, 0);
            return roots;
        }

        static (string obj, string member) SplitMember(string s)
        {
            int dot = s.LastIndexOf('.');
            if (dot < 0) throw new FormatException("expected <object>.<member> in '" + s + "'");
            return (s.Substring(0, dot).Trim(), s.Substring(dot + 1).Trim());
        }

        static void Bind(string lhs, string op, string rhs, Func<string, GameObject> get)
        {
            var (path, member) = SplitMember(lhs);
            // "<obj>.<field>.<member>": a member of a serialized plain object held in a field
            string[] nested = null;
            int dotAt = op == "->" ? -1 : path.IndexOf('.', path.LastIndexOf('/') + 1);
            if (dotAt >= 0) { nested = path.Substring(dotAt + 1).Split('.'); path = path.Substring(0, dotAt); }
            var go = get(path);
            if (op == "->")
            {
                // "<obj2>.<Method>(<value>)": a call with a fixed argument, as Unity's static parameter
                int open = rhs.EndsWith(")") ? rhs.IndexOf('(') : -1;
                var (targetPath, method) = SplitMember(open < 0 ? rhs : rhs.Substring(0, open));
                var ev = go.m_Components.Select(c => GetMember(c, member) ?? (member == "onClick" ? GetMember(c, "onValueChanged") ?? GetMember(c, "onEndEdit") : null))
                    .OfType<UnityEventBase>().FirstOrDefault() ?? throw new MissingMemberException(path + " has no event " + member);
                var target = get(targetPath).m_Components.FirstOrDefault(c => c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public) != null)
                    ?? throw new MissingMethodException(targetPath + " has no component with a public method " + method);
                var call = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
                ev.AddPersistent(target, call, open < 0 ? null : new[] { Parse(call.GetParameters()[0].ParameterType, rhs.Substring(open + 1, rhs.Length - open - 2)) });
                return;
            }
            if ((member == "active" || member == "activeSelf") && op == ":=") { go.m_ActiveSelf = bool.Parse(rhs); return; }
            object owner = go.m_Components.FirstOrDefault(c => FindMember(c.GetType(), nested == null ? member : nested[0]) != null);
            if (nested != null && owner != null)
                foreach (var field in nested) owner = GetValue(owner, FindMember(owner.GetType(), field)) ?? throw new MissingMemberException(path + "." + field + " is null");
            if (owner == null && (member == "tag" || member == "layer" || member == "name")) owner = go;
            var info = owner == null ? null : FindMember(owner.GetType(), member) ?? throw new MissingMemberException(path + " has no member " + member);
            if (info == null) throw new MissingMemberException(path + " has no component with a member " + member);
            var type = info is FieldInfo f ? f.FieldType : ((PropertyInfo)info).PropertyType;
            object value;
            if (op == ":=") value = Parse(type, rhs);
            else if (op == "=") value = Resolve(type, rhs, get);
            else
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var item = Resolve(elem, rhs, get);
                var old = (IEnumerable)GetValue(owner, info);
                var items = (old?.Cast<object>() ?? Enumerable.Empty<object>()).Append(item).ToList();
                if (type.IsArray) { var a = Array.CreateInstance(elem, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); value = a; }
                else { var l = (IList)(old ?? Activator.CreateInstance(type)); l.Add(item); value = l; }
            }
            if (info is FieldInfo fi) fi.SetValue(owner, value); else ((PropertyInfo)info).SetValue(owner, value);
        }

        static MemberInfo FindMember(Type t, string name)
        {
            for (var k = t; k != null; k = k.BaseType)
            {
                var f = k.GetField(name, Members);
                if (f != null && !f.IsStatic) return f;
                var p = k.GetProperty(name, Members);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static object GetMember(object o, string name)
        {
            for (var k = o.GetType(); k != null; k = k.BaseType)
            {
                var f = k.GetField(name, Members);
                if (f != null) return f.GetValue(o);
                var p = k.GetProperty(name, Members);
                if (p != null && p.CanRead) return p.GetValue(o);
            }
            return null;
        }

        static object GetValue(object o, MemberInfo m) { return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o); }

        static object Resolve(Type type, string rhs, Func<string, GameObject> get)
        {
            bool component = typeof(Component).IsAssignableFrom(type);
            if (rhs.StartsWith("@"))
            {
                var asset = Resources.Load(rhs.Substring(1).Trim(), component || type == typeof(Object) ? typeof(GameObject) : type);
                return component ? ((GameObject)asset)?.GetComponent(type) : asset;
            }
            var go = get(rhs);
            if (!component) return go;
            return go.GetComponent(type) ?? throw new MissingMemberException(rhs + " has no " + type.Name);
        }

        static object Parse(Type t, string s)
        {
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2).Replace("\\n", "\n");
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string) || t == typeof(object)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            var conv = t.GetMethods(BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsPrimitive | m.GetParameters()[0].ParameterType == typeof(string));
            if (conv != null) return conv.Invoke(null, new[] { Parse(conv.GetParameters()[0].ParameterType, s) });
            var parts = s.Trim('(', ')').Split(',').Select(p => (object)float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return Activator.CreateInstance(t, parts);
        }

        internal static Type FindType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out var found)) return found;
                var candidates = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft")).SelectMany(a =>
                {
                    try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
                }).Where(t => t.FullName.Replace('+', '.') == name || t.Name == name || t.FullName.Replace('+', '.').EndsWith("." + name)).ToList();
                found = candidates.FirstOrDefault(t => t.FullName.Replace('+', '.') == name)
                    ?? candidates.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) ?? candidates.FirstOrDefault();
                if (candidates.Count(t => typeof(Component).IsAssignableFrom(t)) > 1)
                    Debug.LogWarning("Component type name " + name + " is ambiguous; using " + found.FullName);
                return s_Types[name] = found;
            }
        }
        #endregion

        #region placeholders
        // Gives each null serialized Object field of a component made from a file a blank stand-in.
        static void Fill(Component c, int depth)
        {
            for (var k = c.GetType(); k != null && k != typeof(Component); k = k.BaseType)
                foreach (var f in k.GetFields(Members))
                    if (Serialized(f) && !f.IsStatic && typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                    {
                        // Unity leaves an unassigned serialized reference null, but this stub
                        // fills it with a made-up value, so code reading it finds an object where
                        // Unity would find none; since Fill runs after all bindings, only fields
                        // the file left unset get one.
                        var v = Placeholder(f.FieldType, f.Name, c.gameObject, depth);
                        if (v != null) f.SetValue(c, v);
                    }
        }

        static Object Placeholder(Type t, string name, GameObject owner, int depth)
        {
            if (t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= MaxPlaceholderDepth || IsSingleton(t)) return null;
                var child = owner.transform.Find(name)?.gameObject;
                if (child == null)
                {
                    child = new GameObject(name, typeof(RectTransform), true);
                    child.transform.SetParent(owner.transform, false);
                    child.m_Template = false;
                }
                if (t == typeof(GameObject)) return child;
                var comp = child.GetComponent(t);
                if (comp == null) { comp = child.AddDormant(t); Fill(comp, depth + 1); }
                return comp;
            }
            try
            {
                // Any other Object type gets a new instance named after the field, or stays null
                // when it has no parameterless constructor.
                var asset = (Object)Activator.CreateInstance(t, true);
                asset.m_Name = name;
                return asset;
            }
            catch (MissingMethodException) { return null; }
        }

        static bool IsSingleton(Type t)
        {
            for (var k = t; k != null; k = k.BaseType) if (k.IsGenericType && k.Name == "Singleton`1") return true;
            return false;
        }
        #endregion
    }
}
