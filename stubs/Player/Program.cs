// Stand-in for the engine's player (the host): builds the game's first scene (the GameClient object with
// its settings pointing at the server stand-ins on 127.0.0.1, a UIRoot with a Camera + UICamera child
// holding the LogoScene layer), runs the frames, and takes typed commands from standard input or a file:
//   click PATH        clicks the object at PATH as the UI kit does; where PATH ends in a handler name of
//                     the window (the prefab's button wiring is not shipped), the handler is called as the
//                     button's UIButtonMessage would call it
//   type PATH TEXT    types TEXT into the UIInput at PATH (and submits it if it has a submit target)
//   drag PATH DX DY   drags the object at PATH by (DX, DY): the draggable list holding it moves so far and
//                     is let go there (a centring list then centres the row nearest its middle)
//   key NAME          presses a key (UnityEngine.KeyCode name)
//   wait SECONDS      runs the frames for that engine time
//   until TEXT        runs the frames until `show` would print TEXT (at most 60 s of real time), as a
//                     player waits for a message or another player's move to appear
//   show              prints the open windows (and open panels that are not windows, e.g. the chat),
//                     the texts of their active widgets and their buttons
//   errors            prints the exceptions and errors the game has logged so far (first line and place of each)
//   quit
// A PATH part NAME#N names the N-th (0-based) of the siblings called NAME (e.g. list rows all named
// m_objElement(Clone)); `show` prints that form from the second namesake on (a plain NAME is the first).
// Options: --passport URL (passport server, default http://127.0.0.1:18080/pp/), --playground URL.
// The game's own log goes to standard error; the player's answers to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        const float FrameTime = 1f / 30f;
        static TextWriter Out;
        static GameLog Log;

        public static int Main(string[] args)
        {
            string passport = "http://127.0.0.1:18080/pp/", playground = null, script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--passport") passport = args[++i];
                else if (args[i] == "--playground") playground = args[++i];
                else script = args[i];
            }
            Out = Console.Out;
            Console.SetOut(Log = new GameLog(Console.Error));   // the game's log (Debug) goes to standard error

            BuildFirstScene(passport, playground ?? passport);
            Frames(1f);

            TextReader input = script != null ? new StreamReader(script) : Console.In;
            bool echo = script != null || Console.IsInputRedirected;
            for (string line = input.ReadLine(); line != null && !EngineLoop.QuitRequested; line = input.ReadLine())
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (echo) Out.WriteLine("> " + line);
                if (!Run(line)) break;
                Frames(0.5f);
                Out.Flush();
            }
            Out.Flush();
            return 0;
        }

        /// <summary>The first scene as the original had it: GameClient, and UIRoot/Camera holding the LogoScene layer.</summary>
        static void BuildFirstScene(string passport, string playground)
        {
            GameObject client = new GameObject("GameClient");
            client.SetActive(false);
            GameClient gc = client.AddComponent<GameClient>();
            gc.m_strPassPortLoginURL = passport;
            gc.m_strPleasureGroundURL = playground;
            // This build ships no asset bundles: every asset comes from Resources.
            gc.m_eUpgradeType = GameClient.UpgradeType.DoNotUpgrading;
            client.SetActive(true);

            GameObject root = new GameObject("UIRoot");
            root.AddComponent<UIRoot>();
            GameObject camera = new GameObject("Camera");
            camera.transform.parent = root.transform;
            // Orthographic as NGUI's camera; the UIRoot stand-in keeps its scale at 1 (a unit a pixel), so the
            // camera's half-height is half the screen's in pixels.
            Camera view = camera.AddComponent<Camera>();
            view.orthographic = true;
            view.orthographicSize = Screen.height / 2f;
            camera.AddComponent<UICamera>();
            GameObject logo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GUI/LogoScene"));
            logo.name = "LogoScene";
            logo.transform.parent = camera.transform;
        }

        /// <summary>Runs frames for the given engine time, giving the network a moment each frame.</summary>
        public static void Frames(float seconds)
        {
            var network = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0; t < seconds && !EngineLoop.QuitRequested; t += FrameTime)
            {
                // The engine's time does not run ahead of the servers' answers (up to 20 s of real time).
                while (EngineLoop.PendingRequests > 0 && network.ElapsedMilliseconds < 20000) Thread.Sleep(2);
                try { EngineLoop.Step(FrameTime); }
                catch (Exception e) { Console.Out.WriteLine("Exception: " + e); }
                Thread.Sleep(3);
            }
        }

        static bool Run(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0].ToLowerInvariant();
            try
            {
                switch (cmd)
                {
                    case "quit": return false;
                    case "show": Show(); break;
                    case "until": Until(line.Substring(line.IndexOf(' ') + 1).Trim()); break;
                    case "errors": Out.WriteLine(Log.Errors.Count == 0 ? "errors: none" : "errors:\n  " + string.Join("\n  ", Log.Errors)); break;
                    case "wait": Frames(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true)); break;
                    case "click": Click(line.Substring(line.IndexOf(' ') + 1).Trim()); break;   // a path may hold spaces
                    case "type": Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty); break;
                    case "drag": Drag(line.Substring(line.IndexOf(' ') + 1).Trim().Split(' ')); break;
                    default: Out.WriteLine("unknown command: " + cmd + " (click, type, drag, key, wait, show, errors, quit)"); break;
                }
            }
            catch (Exception e)
            {
                Out.WriteLine("error: " + e.Message);
            }
            return true;
        }

        static void Click(string path)
        {
            GameObject go = Find(path);
            if (go != null)
            {
                if (!go.activeInHierarchy) { Out.WriteLine("not active: " + path); return; }
                // The finger goes down on the object's screen position for a frame; the kit's click reaches the
                // collider under it (its own, else the one of a parent it lies on) before the release frame.
                UICamera cam = UICamera.FindCameraForLayer(go.layer);
                Vector3 at = cam != null ? cam.cachedCamera.WorldToScreenPoint(go.transform.position) : Input.mousePosition;
                Input.PressMouse(at);
                Frames(FrameTime);
                Input.ReleaseMouse();
                GameObject under = go.GetComponent<Collider>() == null ? UICamera.Raycast(at) : null;
                if (under != null && go.transform.IsChildOf(under.transform)) go = under;
                if (!go.activeInHierarchy) return;
                Collider col = go.GetComponent<Collider>();
                if (!UICamera.Click(go) && (col == null || col.enabled))
                {
                    // No collider or no camera for it: the press and click the UI kit sends, as the prefab's
                    // collider would have received them (a disabled collider the kit sends nothing).
                    UICamera.Notify(go, "OnPress", true);
                    UICamera.Notify(go, "OnPress", false);
                    UICamera.Notify(go, "OnClick", null);
                }
                return;
            }
            int slash = path.LastIndexOf('/');
            GameObject owner = slash > 0 ? Find(path.Substring(0, slash)) : null;
            string handler = path.Substring(slash + 1);
            if (owner != null && owner.activeInHierarchy && Handlers(owner).Contains(handler))
            {
                owner.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
                return;
            }
            Out.WriteLine("not found: " + path);
        }

        static void Type(string path, string text)
        {
            GameObject go = Find(path);
            UIInput input = go != null ? go.GetComponent<UIInput>() : null;
            if (input == null) { Out.WriteLine("no input at " + path); return; }
            input.selected = true;
            input.text = text;
            if (input.eventReceiver != null || input.onSubmit != null) input.Submit();
            else input.selected = false;
        }

        /// <summary>The kit's drag of a list's content: the list moves by the drag, then is let go.</summary>
        static void Drag(string[] words)
        {
            string path = string.Join(" ", words, 0, words.Length - 2);
            GameObject go = Find(path);
            UIDraggablePanel panel = go != null ? NGUITools.FindInParents<UIDraggablePanel>(go) : null;
            if (panel == null) { Out.WriteLine("nothing to drag at " + path); return; }
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            panel.MoveRelative(new Vector3(float.Parse(words[words.Length - 2], culture), float.Parse(words[words.Length - 1], culture), 0f));
            if (panel.onDragFinished != null) panel.onDragFinished();
        }

        /// <summary>
        /// Finds an object by its hierarchy path (root name first); active objects win over inactive namesakes,
        /// and where namesakes share a level (e.g. list rows) the first one holding the rest of the path wins;
        /// NAME#N takes the N-th namesake only.
        /// </summary>
        public static GameObject Find(string path)
        {
            return Find(EngineLoop.Roots.Select(g => g.transform), path.Split('/'), 0);
        }

        static GameObject Find(IEnumerable<Transform> level, string[] names, int i)
        {
            string name = names[i];
            int hash = name.LastIndexOf('#'), nth;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            else nth = -1;
            List<Transform> namesakes = level.Where(t => t.gameObject.name == name).ToList();
            foreach (Transform t in nth >= 0 ? namesakes.Skip(nth).Take(1) : namesakes.OrderBy(t => t.gameObject.activeInHierarchy ? 0 : 1).ToList())
            {
                GameObject found = i == names.Length - 1 ? t.gameObject : Find(t.Cast<Transform>(), names, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            string p = NameOf(go.transform);
            for (Transform t = go.transform.parent; t != null; t = t.parent) p = NameOf(t) + "/" + p;
            return p;
        }

        /// <summary>The object's name, with #N where it is the N-th of namesakes under its parent (N > 0).</summary>
        static string NameOf(Transform t)
        {
            int n = 0;
            if (t.parent != null)
                foreach (Transform s in t.parent)
                {
                    if (s == t) break;
                    if (s.gameObject.name == t.gameObject.name) n++;
                }
            return n == 0 ? t.gameObject.name : t.gameObject.name + "#" + n;
        }

        static void Until(string text)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 60000 && !EngineLoop.QuitRequested)
            {
                TextWriter screen = Out;
                Out = new StringWriter();
                try { Show(); if (Out.ToString().Contains(text)) return; }
                finally { Out = screen; }
                Frames(0.5f);
            }
            Out.WriteLine("not seen: " + text);
        }

        /// <summary>
        /// The open windows (active UILayer objects) and what their active widgets show; then the open
        /// panels that are not windows (active game scripts directly under a camera, e.g. the chat panel).
        /// </summary>
        public static void Show()
        {
            foreach (GameObject root in EngineLoop.Roots)
                foreach (UILayer layer in root.GetComponentsInChildren<UILayer>())
                {
                    Out.WriteLine("window " + PathOf(layer.gameObject) + " (" + layer.GetType().Name + ")");
                    ShowWidgets(layer.transform);
                }
            foreach (GameObject root in EngineLoop.Roots)
                foreach (Camera camera in root.GetComponentsInChildren<Camera>())
                    foreach (Transform c in camera.transform)
                    {
                        MonoBehaviour script = c.GetComponents<MonoBehaviour>().FirstOrDefault(mb => mb != null && mb.GetType().Assembly == typeof(GameClient).Assembly && !(mb is UIWidget));
                        if (script == null || !c.gameObject.activeInHierarchy || c.GetComponent<UILayer>() != null) continue;
                        Out.WriteLine("panel " + PathOf(c.gameObject) + " (" + script.GetType().Name + ")");
                        ShowWidgets(c);
                    }
        }

        static void ShowWidgets(Transform t)
        {
            GameObject go = t.gameObject;
            string path = PathOf(go);
            UIInput input = go.GetComponent<UIInput>();
            UICheckbox box = go.GetComponent<UICheckbox>();
            UILabel label = go.GetComponent<UILabel>();
            if (input != null) Out.WriteLine("  input    " + path + " = \"" + input.text + "\"");
            else if (box != null) Out.WriteLine("  checkbox " + path + " = " + (box.isChecked ? "[x]" : "[ ]"));
            else if (label != null && !string.IsNullOrEmpty(label.text) && go.GetComponentInParent<UIInput>() == null)
                Out.WriteLine("  label    " + path + " = \"" + label.text + "\"");
            Collider col = go.GetComponent<Collider>();
            if (col != null && col.enabled) Out.WriteLine("  button   " + path);
            foreach (string h in Handlers(go)) Out.WriteLine("  button   " + path + "/" + h);
            foreach (Transform c in t)
                if (c.gameObject.activeInHierarchy && c.GetComponent<UILayer>() == null)
                    ShowWidgets(c);
        }

        /// <summary>
        /// The button handlers of the game's scripts on the object: methods named On... that take no
        /// argument (or the clicked object) and are not engine or window callbacks.
        /// </summary>
        static List<string> Handlers(GameObject go)
        {
            var list = new List<string>();
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null || mb.GetType().Assembly != typeof(GameClient).Assembly || mb is UIWidget) continue;
                for (Type type = mb.GetType(); type != null && type.Assembly == typeof(GameClient).Assembly; type = type.BaseType)
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!m.Name.StartsWith("On") || m.IsVirtual || m.IsSpecialName || s_NotHandlers.Contains(m.Name) || list.Contains(m.Name)) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType == typeof(GameObject))) list.Add(m.Name);
                    }
            }
            return list;
        }

        static readonly HashSet<string> s_NotHandlers = new HashSet<string>
        {
            "OnEnable", "OnDisable", "OnDestroy", "OnGUI", "OnApplicationPause", "OnApplicationQuit", "OnApplicationFocus",
            "OnValidate", "OnBecameVisible", "OnBecameInvisible", "OnPress", "OnSelect", "OnDrag", "OnDrop", "OnHover",
            "OnTooltip", "OnScroll", "OnKey", "OnInput", "OnLevelWasLoaded", "OnTransformParentChanged",
        };
    }

    /// <summary>The game's log (standard error), keeping each logged exception's or error's first line and place.</summary>
    sealed class GameLog : TextWriter
    {
        readonly TextWriter m_Inner;
        public readonly List<string> Errors = new List<string>();

        public GameLog(TextWriter inner) { m_Inner = inner; }
        public override System.Text.Encoding Encoding { get { return m_Inner.Encoding; } }
        public override void Write(char value) { m_Inner.Write(value); }
        public override void WriteLine(string value)
        {
            if (value != null && (value.StartsWith("Exception: ") || value.StartsWith("Error: ")))
            {
                string[] lines = value.Split('\n');
                Errors.Add(lines[0].TrimEnd() + (lines.Length > 1 ? " " + lines[1].Trim() : ""));
            }
            m_Inner.WriteLine(value);
        }
    }
}
