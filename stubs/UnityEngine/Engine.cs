// Stand-in for the Unity engine's player loop, time, input, logging and web access. EngineHost is
// not Unity's API: it is the small set of entry points through which a host program does the
// engine's part (runs frames, presses keys, taps objects, pauses and quits).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Register(child.gameObject);
            }
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(go => !go.destroyed).ToList();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Live().SelectMany(go => go.Components<MonoBehaviour>()).Where(b => b.onEnabled).ToList();
        }

        /// <summary>Runs one frame: Start, Update, coroutines, then the deferred destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            foreach (var behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.SendMessage("Start");
            }
            foreach (var behaviour in Running().Where(b => b.started && b.onEnabled))
            {
                behaviour.SendMessage("Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                // Coroutines are dropped here only along with their object's hierarchy. A
                // coroutine whose MonoBehaviour alone was destroyed keeps running, while Unity
                // stops it.
                if (!coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (Time.time >= coroutine.resumeAt)
                {
                    Step(coroutine);
                }
            }
            foreach (var entry in doomed.Where(e => e.Value <= Time.time).ToList())
            {
                doomed.Remove(entry);
                DestroyNow(entry.Key);
            }
            objects.RemoveAll(go => go.destroyed);
        }

        /// <summary>Runs frames of the given delta time for the given number of seconds.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (float t = 0; t < seconds; t += deltaTime)
            {
                Frame(deltaTime);
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void PointerDown(GameObject go)
        {
            foreach (var handler in go.Components<EventSystems.IPointerDownHandler>().ToList())
            {
                handler.OnPointerDown(new EventSystems.PointerEventData());
            }
        }

        public static void MouseEnter(GameObject go)
        {
            Send(go.Components<MonoBehaviour>(), "OnMouseEnter");
        }

        public static void MouseExit(GameObject go)
        {
            Send(go.Components<MonoBehaviour>(), "OnMouseExit");
        }

        public static void Pause(bool pause)
        {
            Send(Running(), "OnApplicationPause", pause);
        }

        /// <summary>Delivers OnApplicationQuit and writes PlayerPrefs to disk, as the engine does.</summary>
        public static void Quit()
        {
            Send(Running(), "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Drops every object, coroutine, key and clock reading, as a new scene load would.</summary>
        public static void Clear()
        {
            objects.ForEach(MarkDestroyed);
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            // Time.time restarts at zero here, though Unity keeps it running across scene loads.
            // The dropped behaviours also get no OnDisable or OnDestroy, which Unity sends.
            Time.time = 0;
            QuitRequested = false;
            Input.Clear();
        }

        static void Send(IEnumerable<MonoBehaviour> behaviours, string message, params object[] args)
        {
            foreach (var behaviour in behaviours.ToList())
            {
                behaviour.SendMessage(message, args);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            while (true)
            {
                IEnumerator top = coroutine.stack.Peek();
                if (!top.MoveNext())
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        coroutines.Remove(coroutine);
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                // Any other yielded value resumes on the next frame here, including a Coroutine
                // returned by StartCoroutine. Unity instead waits for a yielded Coroutine to
                // finish.
                var wait = top.Current as WaitForSeconds;
                coroutine.resumeAt = Time.time + (wait == null ? 0.0001f : wait.seconds);
                return;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.SetActive(false);
                go.transform.SetParentQuietly(null);
                // No OnDestroy is sent here for either an object or a component. Unity calls
                // OnDestroy on each destroyed behaviour that had awoken.
                MarkDestroyed(go);
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                (component as MonoBehaviour)?.Refresh(false);
                component.gameObject.components.Remove(component);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A real HTTP GET, finished when constructed; text is empty when it fails.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string text { get; }

        public WWW(string url)
        {
            try
            {
                // This blocks for up to the five-second timeout. Unity's WWW downloads in the
                // background and reports failure in its error property.
                text = client.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Debug.Log("WWW " + url + ": " + e.Message);
                text = string.Empty;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { A, B, C, Escape, Mouse0 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();

        internal static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>A key pressed before this frame is down in it, and up in the next.</summary>
        internal static void NextFrame()
        {
            up = down;
            down = new HashSet<KeyCode>(pressed);
            pressed.Clear();
        }

        internal static void Clear()
        {
            pressed.Clear();
            down.Clear();
            up.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class UnityException : Exception { }

    public static class Application
    {
        public static void Quit()
        {
            // Only a flag is set here, while a Unity player ends and sends OnApplicationQuit. In
            // this code EngineHost.Quit is what delivers that message.
            EngineHost.QuitRequested = true;
        }
    }
}
