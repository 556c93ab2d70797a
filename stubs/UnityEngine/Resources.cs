// Stand-in for the engine's UnityEngine.Resources. Prefabs are engine assets and are not shipped, so a GUI
// prefab path gives a GameObject carrying the script the path's last part names (or the one named in
// prefab-scripts.txt), each public or [SerializeField] GameObject/Component field of that script filled
// with a new child object named after the field. TextAssets are the game's data files under
// Game/Resources (or $UNITY_RESOURCES). Textures, sounds, shaders and materials are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static Dictionary<string, string> s_PrefabScripts;
        static readonly Dictionary<string, Type> s_ScriptTypes = new Dictionary<string, Type>();
        static string s_Root;

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found) return found;
            found = Find(path, systemTypeInstance);
            if (found != null) s_Loaded[key] = found;
            return found;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> p in s_Loaded) if (p.Value == assetToUnload) keys.Add(p.Key);
            foreach (string k in keys) s_Loaded.Remove(k);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static Object Find(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                TextAsset text = LoadText(path);
                if (text != null || type == typeof(TextAsset)) return text;
            }
            if (typeof(Texture).IsAssignableFrom(type)) return Named(new Texture2D(8, 8), name);
            if (type == typeof(AudioClip)) return Named(new AudioClip(), name);
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type == typeof(Material)) return Named(new Material(Shader.Find("Standard")), name);

            bool wantComponent = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
            Type script = ScriptFor(path);
            bool gui = path.StartsWith("GUI/") || path.Contains("/GUI/");
            if (script != null || wantComponent || (gui && (type == typeof(Object) || type == typeof(GameObject))))
            {
                GameObject prefab = MakePrefab(name, script);
                AddTableChildren(prefab, path);
                if (wantComponent && prefab.GetComponent(type) == null) AddScript(prefab, type);
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
                return type.IsInstanceOfType(prefab) ? prefab : null;
            }
            if (type != typeof(Object)) return null;
            // An untyped load outside GUI: the asset kind goes by the folder it is kept in.
            string top = path.Split('/')[0];
            if (top == "Imgs" || top == "UIAtlas" || top == "PosterGirl" || path.Contains("/textures/")) return Named(new Texture2D(8, 8), name);
            if (top == "Sound") return Named(new AudioClip(), name);
            if (top == "Shaders") return Shader.Find(path.Substring(top.Length + 1));
            return null;
        }

        static Object Named(Object o, string name) { o.name = name; return o; }

        // ---------------- text assets ----------------
        static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return s_Root = env;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "Game", "Resources");
                        if (Directory.Exists(candidate)) return s_Root = candidate;
                        if (d.Name == "Game" && Directory.Exists(Path.Combine(d.FullName, "Resources"))) return s_Root = Path.Combine(d.FullName, "Resources");
                    }
                return s_Root = "";
            }
        }

        static TextAsset LoadText(string path)
        {
            if (Root == "") return null;
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return (TextAsset)Named(new TextAsset(File.ReadAllBytes(file)), Path.GetFileNameWithoutExtension(file));
            }
            return null;
        }

        // ---------------- prefabs ----------------
        static Type ScriptFor(string path)
        {
            if (s_PrefabScripts == null)
            {
                s_PrefabScripts = new Dictionary<string, string>();
                using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("prefab-scripts.txt"))
                    if (s != null)
                        using (StreamReader r = new StreamReader(s))
                            for (string line = r.ReadLine(); line != null; line = r.ReadLine())
                            {
                                int eq = line.IndexOf('=');
                                if (eq > 0 && !line.StartsWith("#"))
                                    foreach (string key in Numbered(line.Substring(0, eq).Trim())) s_PrefabScripts[key] = line.Substring(eq + 1).Trim();
                            }
            }
            string className;
            // "folder/*=Script": every prefab under that folder not named on a line of its own (effects...).
            if (!s_PrefabScripts.TryGetValue(path, out className))
                for (string dir = path; className == null && dir.LastIndexOf('/') > 0; )
                {
                    dir = dir.Substring(0, dir.LastIndexOf('/'));
                    s_PrefabScripts.TryGetValue(dir + "/*", out className);
                }
            if (className == null) className = path.Substring(path.LastIndexOf('/') + 1);
            return ScriptType(className);
        }

        // "{A..B}" in a path: one line for each number A to B (same-named siblings the engine numbered "Cell (N)").
        static IEnumerable<string> Numbered(string key)
        {
            int open = key.IndexOf('{'), dots = key.IndexOf("..", open + 1), close = key.IndexOf('}', open + 1);
            if (open < 0 || dots < 0 || close < dots) { yield return key; yield break; }
            for (int i = int.Parse(key.Substring(open + 1, dots - open - 1)); i <= int.Parse(key.Substring(dots + 2, close - dots - 2)); i++)
                yield return key.Substring(0, open) + i + key.Substring(close + 1);
        }

        static Type ScriptType(string className)
        {
            Type found;
            if (s_ScriptTypes.TryGetValue(className, out found)) return found;
            if (s_ScriptTypes.Count == 0)
                try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }   // the game's scripts, if not loaded yet
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == className && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) { found = t; break; }
                if (found != null) break;
            }
            s_ScriptTypes[className] = found;
            return found;
        }

        // A prefab asset: outside the scene (its scripts wake when it is instantiated).
        static GameObject MakePrefab(string name, Type script)
        {
            GameObject prefab = new GameObject(name, false);
            if (script != null) FillFields(prefab, AddScript(prefab, script), 0);
            return prefab;
        }

        // Lines "prefab path/child path=Script" of the table name a script a child of the prefab carries (a field's
        // child, or one the code finds by name); the child is made where missing and filled as above.
        static void AddTableChildren(GameObject prefab, string path)
        {
            foreach (KeyValuePair<string, string> line in s_PrefabScripts)
            {
                if (!line.Key.StartsWith(path + "/")) continue;
                Transform t = prefab.transform;
                foreach (string part in line.Key.Substring(path.Length + 1).Split('/'))
                {
                    if (part == ".") continue;   // the prefab's root itself
                    Transform next = t.Find(part);
                    if (next == null)
                    {
                        GameObject child = new GameObject(part, false);
                        child.transform.m_Parent = t;
                        t.m_Children.Add(child.transform);
                        next = child.transform;
                    }
                    t = next;
                }
                // "Script:Function" is the prefab's button wiring: the script is sent Function's message to the prefab's root.
                // "Script field=value ..." also sets serialized fields of the script (strings, numbers, flags).
                string[] value = line.Value.Split(':');
                string[] words = value[0].Split(' ');
                Type type = ScriptType(words[0]) ?? typeof(Object).Assembly.GetType("UnityEngine." + words[0]);
                if (type == null) continue;
                Component c = type == typeof(GameObject) ? null : t.gameObject.GetComponent(type);
                if (c == null && type != typeof(GameObject))
                {
                    c = AddScript(t.gameObject, type);
                    if (IsGameScript(type)) FillFields(t.gameObject, c, 1);
                }
                // ".../field/N": element N of the array field a script on the object above holds.
                int n;
                if (int.TryParse(t.name, out n) && t.parent != null && t.parent.parent != null)
                    foreach (Component owner in t.parent.parent.gameObject.GetComponents<Component>())
                        SetElement(owner, t.parent.name, n, t.gameObject, c);
                if (c == null && type != typeof(GameObject)) continue;
                object holder = c != null ? (object)c : t.gameObject;   // "GameObject active=false": a child the prefab keeps hidden
                for (int i = 1; i < words.Length; i++)
                {
                    // An asset-typed member (a material...) gets the asset of that name.
                    int eq = words[i].IndexOf('=');
                    // "field[N]": element N of that array field of the nearest script above (parents named freely); "field": that field.
                    if (eq < 0)
                    {
                        int br = words[i].IndexOf('[');
                        if (br < 0) { SetReference(t, words[i], c); continue; }
                        n = int.Parse(words[i].Substring(br + 1, words[i].Length - br - 2));
                        bool set = false;
                        for (Transform up = t.parent; up != null && !set; up = up.parent)
                            foreach (Component owner in up.gameObject.GetComponents<Component>())
                                set |= SetElement(owner, words[i].Substring(0, br), n, t.gameObject, c);
                        continue;
                    }
                    string member = words[i].Substring(0, eq), text = words[i].Substring(eq + 1);
                    FieldInfo f = type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    PropertyInfo p = f == null ? type.GetProperty(member) : null;
                    Type mt = f != null ? f.FieldType : p.PropertyType;
                    object v = typeof(Object).IsAssignableFrom(mt) ? Load(text, mt) : mt.IsArray ? ArrayOf(text, mt.GetElementType())
                        : mt == typeof(Vector2) || mt == typeof(Vector3) || mt == typeof(Vector4) || mt == typeof(Color) ? VectorOf(text, mt)
                        : Convert.ChangeType(text, mt, System.Globalization.CultureInfo.InvariantCulture);
                    if (f != null) f.SetValue(holder, v); else p.SetValue(holder, v);
                }
                if (value.Length > 1)
                {
                    (type.GetField("target") ?? type.GetField("eventReceiver")).SetValue(c, Receiver(t, prefab, value[1]));
                    (type.GetField("functionName") ?? type.GetField("callWhenFinished")).SetValue(c, value[1]);
                }
            }
        }

        // A wired button's receiver: the prefab's root, or where no script there answers the function, the nearest object
        // above the button whose script does (a row nested in the prefab, with its own handler).
        static GameObject Receiver(Transform t, GameObject root, string function)
        {
            if (!Answers(root, function))
                for (Transform up = t; up != null; up = up.parent)
                    if (Answers(up.gameObject, function)) return up.gameObject;
            return root;
        }

        static bool Answers(GameObject go, string function)
        {
            foreach (Component c in go.GetComponents<Component>())
                if (c != null && c.GetType().GetMethod(function, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) return true;
            return false;
        }

        // "field": the object (or its component of the field's type) is that field of the nearest script above holding it,
        // else of every script elsewhere in the prefab holding it (a reference, or a nested object); the child the fill
        // made for the field is dropped.
        static void SetReference(Transform t, string field, Component c)
        {
            Transform root = t;
            for (; root.parent != null; root = root.parent)
                foreach (Component owner in root.parent.gameObject.GetComponents<Component>())
                    if (SetField(owner, field, t.gameObject, c)) return;
            foreach (Component owner in root.GetComponentsInChildren<Component>(true))
                SetField(owner, field, t.gameObject, c);
        }

        static bool SetField(Component owner, string field, GameObject go, Component c)
        {
            FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) return false;
            Component old = f.GetValue(owner) as Component;
            GameObject made = old != null ? old.gameObject : f.GetValue(owner) as GameObject;
            f.SetValue(owner, f.FieldType == typeof(GameObject) ? go : f.FieldType.IsInstanceOfType(c) ? c : (object)go.GetComponent(f.FieldType));
            if (made != null && made != go && made.name == field && made.transform.m_Parent == owner.transform)
            {
                owner.transform.m_Children.Remove(made.transform);
                made.transform.m_Parent = null;
            }
            return true;
        }

        // Element n of the owner's array field (grown to fit) becomes the object, or its component of the element type.
        static bool SetElement(Component owner, string field, int n, GameObject go, Component c)
        {
            FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null || !f.FieldType.IsArray) return false;
            Type et = f.FieldType.GetElementType();
            object el = et == typeof(GameObject) ? go : c != null && et.IsInstanceOfType(c) ? c : (object)go.GetComponent(et);
            if (el == null) return false;
            Array a = (Array)f.GetValue(owner);
            if (a == null || a.Length <= n)
            {
                Array grown = Array.CreateInstance(et, n + 1);
                if (a != null) Array.Copy(a, grown, a.Length);
                f.SetValue(owner, a = grown);
            }
            a.SetValue(el, n);
            return true;
        }

        // "x,y[,z[,w]]" for a vector or "r,g,b[,a]" for a colour (missing parts 0, a colour's alpha 1).
        static object VectorOf(string text, Type type)
        {
            float[] f = { 0f, 0f, 0f, type == typeof(Color) ? 1f : 0f };
            string[] items = text.Split(',');
            for (int i = 0; i < items.Length && i < 4; i++) f[i] = float.Parse(items[i], System.Globalization.CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
            if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
            if (type == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
            return new Color(f[0], f[1], f[2], f[3]);
        }

        // "a,b,c" for an array of strings or numbers.
        static Array ArrayOf(string text, Type element)
        {
            string[] items = text.Split(',');
            Array a = Array.CreateInstance(element, items.Length);
            for (int i = 0; i < items.Length; i++) a.SetValue(Convert.ChangeType(items[i], element, System.Globalization.CultureInfo.InvariantCulture), i);
            return a;
        }

        // Each serialized GameObject/Component field of a game script gets a child named after the field;
        // a child carrying a game script of its own is filled the same way (the UI kit's components,
        // marked "NGUI/" as the kit marks them, and components of the engine are not).
        static void FillFields(GameObject go, Component main, int depth)
        {
            for (Type t = main.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(main) != null) continue;
                    Type ft = f.FieldType;
                    if (ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)) continue;
                    GameObject child = new GameObject(f.Name, false);
                    child.transform.m_Parent = go.transform;
                    go.transform.m_Children.Add(child.transform);
                    if (ft == typeof(GameObject)) { f.SetValue(main, child); continue; }
                    if (ft == typeof(Transform)) { f.SetValue(main, child.transform); continue; }
                    Component c = AddScript(child, ft);
                    f.SetValue(main, c);
                    if (depth < 3 && IsGameScript(ft)) FillFields(child, c, depth + 1);
                }
        }

        static bool IsGameScript(Type t)
        {
            if (t.Assembly == typeof(Object).Assembly || !typeof(MonoBehaviour).IsAssignableFrom(t)) return false;
            for (; t != null; t = t.BaseType)
            {
                AddComponentMenu menu = (AddComponentMenu)Attribute.GetCustomAttribute(t, typeof(AddComponentMenu), false);
                if (menu != null && menu.componentMenu.StartsWith("NGUI/")) return false;
            }
            return true;
        }

        // A component as the engine's deserialization leaves it: serialized strings, arrays, Lists and
        // [Serializable] objects are never null.
        static Component AddScript(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            go.AttachComponent(c);
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (Cloner.IsCustomSerializable(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
            return c;
        }
    }
}
