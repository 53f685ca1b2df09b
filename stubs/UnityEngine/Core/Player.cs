// Stand-in only (no such class in Unity): the player loop. It builds the registered scenes, runs frames on
// the real clock (~30 a second) and acts as the user's mouse and keyboard (clicks and typing) through typed commands, one a
// line: click, toggle, type, enter/exit/down/up, mouse, press, release, scroll, wait, show, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        const double FrameSeconds = 1.0 / 30.0;

        internal static volatile bool s_QuitRequested;
        static readonly object s_OutLock = new object();
        static TextWriter s_Out = Console.Out;
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static double s_LastFrame = -1;

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static void RegisterSceneView(string name, string viewText)
        {
            SceneManager.Register(name, delegate { View.Parse(viewText); });
        }

        // Runs the action on the player's thread at the start of the next frame (safe from any thread).
        public static void Post(Action action)
        {
            s_Posted.Enqueue(action);
        }

        // The interactive loop: commands from input (read on their own thread) run between frames; frames go
        // on while no command is waiting. Ends on `quit`, Application.Quit or the end of input.
        public static void Run(string firstScene, TextReader input, TextWriter output)
        {
            s_Out = output;
            s_QuitRequested = false;
            if (!SceneManager.IsRegistered(firstScene))
            {
                Debug.LogError("Scene '" + firstScene + "' is not registered.");
                return;
            }
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            bool eof = false;
            Thread reader = new Thread(delegate ()
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                eof = true;
            });
            reader.IsBackground = true;
            reader.Start();
            SceneManager.LoadNow(firstScene);
            while (!s_QuitRequested)
            {
                RunFrame();
                string command;
                if (lines.TryDequeue(out command))
                {
                    DoCommand(command);
                    output.Flush();
                }
                else if (eof && lines.IsEmpty)
                {
                    break;
                }
            }
            World.QuitPhase();
            World.Reset();
            output.Flush();
        }

        // Test entry: resets the world, loads the scene directly, runs the commands (a frame after each) and
        // returns everything printed meanwhile.
        public static string RunScene(string scene, params string[] commands)
        {
            return Capture(delegate
            {
                World.Reset();
                SceneManager.ClearPending();
                Input.Reset();
                Action a;
                while (s_Posted.TryDequeue(out a))
                {
                }
                s_QuitRequested = false;
                if (!SceneManager.IsRegistered(scene))
                {
                    Debug.LogError("Scene '" + scene + "' is not registered.");
                    return;
                }
                SceneManager.LoadNow(scene);
                RunFrame();
                foreach (string command in commands)
                {
                    if (s_QuitRequested)
                    {
                        break;
                    }
                    DoCommand(command);
                    RunFrame();
                }
                if (s_QuitRequested)
                {
                    World.QuitPhase();
                }
            });
        }

        // Runs one command and a frame; returns what was printed meanwhile.
        public static string Execute(string command)
        {
            return Capture(delegate
            {
                DoCommand(command);
                RunFrame();
            });
        }

        static string Capture(Action body)
        {
            StringWriter sw = new StringWriter();
            TextWriter previous;
            lock (s_OutLock)
            {
                previous = s_Out;
                s_Out = sw;
            }
            try
            {
                body();
            }
            finally
            {
                lock (s_OutLock)
                {
                    s_Out = previous;
                }
            }
            return sw.ToString();
        }

        internal static void WriteLine(string text)
        {
            lock (s_OutLock)
            {
                s_Out.WriteLine(text);
            }
        }

        // ---- frames ----
        // One frame, at most 30 a second: posted work, input, Start, Update, Invoke, coroutines, LateUpdate,
        // scene loads, end-of-frame coroutines, destroys.
        internal static void RunFrame()
        {
            double now = Time.RealNow;
            if (s_LastFrame >= 0 && now - s_LastFrame < FrameSeconds)
            {
                Thread.Sleep(TimeSpan.FromSeconds(FrameSeconds - (now - s_LastFrame)));
                now = Time.RealNow;
            }
            float delta = s_LastFrame < 0 ? (float)FrameSeconds : (float)Math.Min(now - s_LastFrame, 1.0 / 3.0);
            s_LastFrame = now;
            Time.deltaTime = delta * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            Action action;
            while (s_Posted.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Input.BeginFrame();
            List<Component> comps = World.LiveComponents();
            World.StartPhase(comps);
            World.UpdatePhase(comps, false);
            World.InvokePhase();
            World.CoroutinePhase(comps, false);
            World.UpdatePhase(comps, true);
            SceneManager.Advance();
            World.CoroutinePhase(comps, true);
            World.DestroyPhase();
        }

        static void RunFor(double seconds)
        {
            double end = Time.RealNow + seconds;
            do
            {
                RunFrame();
            }
            while (Time.RealNow < end && !s_QuitRequested);
        }

        // ---- commands ----
        internal static void DoCommand(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (cmd)
                {
                    case "click":
                        Click(rest);
                        break;
                    case "toggle":
                        SetToggle(rest);
                        break;
                    case "type":
                        TypeText(rest);
                        break;
                    case "enter":
                    case "exit":
                    case "down":
                    case "up":
                        Pointer(cmd, rest);
                        break;
                    case "mouse":
                        string[] xy = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        Input.mousePosition = new Vector3(ParseFloat(xy[0]), ParseFloat(xy[1]), 0f);
                        break;
                    case "press":
                        Input.Press(int.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "release":
                        Input.Release(int.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "scroll":
                        Input.Scroll(ParseFloat(rest));
                        break;
                    case "wait":
                        RunFor(ParseFloat(rest));
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        s_QuitRequested = true;
                        break;
                    default:
                        WriteLine("Error: unknown command: " + line);
                        break;
                }
            }
            catch (CommandException e)
            {
                WriteLine("Error: " + e.Message);
            }
            catch (FormatException e)
            {
                WriteLine("Error: bad command '" + line + "': " + e.Message);
            }
            catch (IndexOutOfRangeException)
            {
                WriteLine("Error: bad command '" + line + "'");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        sealed class CommandException : Exception
        {
            internal CommandException(string message) : base(message)
            {
            }
        }

        static float ParseFloat(string s)
        {
            return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
        }

        static GameObject Target(string path)
        {
            path = path.Trim().Trim('"');
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                throw new CommandException("no active object at " + path);
            }
            return go;
        }

        // The object itself or its nearest ancestor that has a component of one of the given kinds.
        static GameObject Handler(GameObject go, params Type[] kinds)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Type k in kinds)
                {
                    if (t.gameObject.GetComponent(k) != null)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        static bool IsSelectable(Component c)
        {
            return c is Button || c is Toggle;
        }

        static PointerEventData EventData()
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            return data;
        }

        // As a real click: pointer down, up, then the click (Button.onClick, a Toggle flips, click handlers).
        static void Click(string path)
        {
            GameObject target = Target(path);
            // Down, up and click all go to this one object, chosen because it can be clicked,
            // while Unity's event system sends each event to the nearest object, from the hit one
            // upward, that handles that event's own kind, so there down and up can reach a
            // different object.
            GameObject h = Handler(target, typeof(Button), typeof(Toggle), typeof(IPointerClickHandler));
            if (h == null)
            {
                throw new CommandException("nothing to click at " + path);
            }
            PointerEventData data = EventData();
            // Button and Toggle are skipped for down and up, so their pressed-state handling never
            // runs, while in Unity both implement these handlers through Selectable and receive
            // the press.
            foreach (IPointerDownHandler c in h.GetComponents<IPointerDownHandler>())
            {
                if (!IsSelectable((Component)c))
                {
                    c.OnPointerDown(data);
                }
            }
            foreach (IPointerUpHandler c in h.GetComponents<IPointerUpHandler>())
            {
                if (!IsSelectable((Component)c))
                {
                    c.OnPointerUp(data);
                }
            }
            Button button = h.GetComponent<Button>();
            Toggle toggle = h.GetComponent<Toggle>();
            // A Button or Toggle whose component is disabled still reacts here, since only
            // interactable is checked, while Unity's Button and Toggle do nothing on a click
            // unless they are both active and interactable.
            if (button != null && button.interactable)
            {
                button.onClick.Invoke();
            }
            else if (toggle != null && toggle.interactable)
            {
                toggle.isOn = !toggle.isOn;
            }
            foreach (IPointerClickHandler c in h.GetComponents<IPointerClickHandler>())
            {
                if (!IsSelectable((Component)c))
                {
                    c.OnPointerClick(data);
                }
            }
        }

        static void SetToggle(string rest)
        {
            int sp = rest.LastIndexOf(' ');
            string state = sp < 0 ? "" : rest.Substring(sp + 1);
            if (state != "on" && state != "off")
            {
                throw new CommandException("use: toggle PATH on|off");
            }
            GameObject go = Target(rest.Substring(0, sp));
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle == null)
            {
                throw new CommandException("no Toggle at " + rest.Substring(0, sp));
            }
            toggle.isOn = state == "on";
        }

        // type PATH TEXT: PATH is one word (or "quoted"); TEXT is the rest of the line.
        static void TypeText(string rest)
        {
            string path;
            string text;
            if (rest.StartsWith("\""))
            {
                int close = rest.IndexOf('"', 1);
                path = rest.Substring(1, close - 1);
                text = rest.Substring(close + 1);
            }
            else
            {
                int sp = rest.IndexOf(' ');
                path = sp < 0 ? rest : rest.Substring(0, sp);
                text = sp < 0 ? "" : rest.Substring(sp + 1);
            }
            text = text.Trim();
            if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
            {
                text = text.Substring(1, text.Length - 2);
            }
            GameObject go = Target(path);
            InputField field = go.GetComponent<InputField>();
            if (field == null)
            {
                throw new CommandException("no InputField at " + path);
            }
            field.text = text;
            field.onEndEdit.Invoke(text);
        }

        static void Pointer(string kind, string path)
        {
            GameObject target = Target(path);
            Type handlerType = kind == "enter" ? typeof(IPointerEnterHandler)
                : kind == "exit" ? typeof(IPointerExitHandler)
                : kind == "down" ? typeof(IPointerDownHandler)
                : typeof(IPointerUpHandler);
            GameObject h = Handler(target, handlerType);
            if (h == null)
            {
                throw new CommandException("no " + handlerType.Name + " at " + path);
            }
            PointerEventData data = EventData();
            foreach (Component c in h.m_Components.ToArray())
            {
                if (c.m_Destroyed || !handlerType.IsInstanceOfType(c))
                {
                    continue;
                }
                switch (kind)
                {
                    case "enter": ((IPointerEnterHandler)c).OnPointerEnter(data); break;
                    case "exit": ((IPointerExitHandler)c).OnPointerExit(data); break;
                    case "down": ((IPointerDownHandler)c).OnPointerDown(data); break;
                    default: ((IPointerUpHandler)c).OnPointerUp(data); break;
                }
            }
        }

        // Every active object of the loaded scenes (and DontDestroyOnLoad), indented as a tree, with what
        // its components show.
        static void Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (SceneData s in World.LiveScenes())
            {
                foreach (GameObject root in s.roots.ToArray())
                {
                    ShowTree(root, 0, sb);
                }
            }
            lock (s_OutLock)
            {
                s_Out.Write(sb.ToString());
            }
        }

        static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf)
            {
                return;
            }
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                string info = null;
                try
                {
                    info = c.m_Destroyed ? null : c.ShowInfo();
                }
                catch (Exception e)
                {
                    info = "(" + e.GetType().Name + ")";
                }
                if (info != null)
                {
                    sb.Append(" | ").Append(info);
                }
            }
            sb.Append('\n');
            foreach (Transform child in go.transform.m_Children)
            {
                ShowTree(child.gameObject, depth + 1, sb);
            }
        }
    }
}
