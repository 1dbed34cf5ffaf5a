// Stand-in for Unity's player loop: the scene's root objects, frames in simulated time, messages by
// reflection, coroutines, and the driver that the console player and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal double WaitUntil;
        internal int Frame;
        internal bool EndOfFrame;
        internal bool Done;
    }

    public static class Engine
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        internal static readonly List<(Animator, string)> AnimatorEvents = new List<(Animator, string)>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static float FrameStep = 0.1f;

        /// <summary>Destroys every object and starts time, coroutines, tweens and prefs afresh.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (var root in Roots.ToArray())
            {
                Try(() => Object.Destroy(root.gameObject));
            }
            Roots.Clear();
            _coroutines.Clear();
            AnimatorEvents.Clear();
            DOTween.Clear();
            Resources.Cache.Clear();
            Time._time = 0;
            Time.frameCount = 0;
            Application._persistentDataPath = Path.GetFullPath(persistentDataPath);
            PlayerPrefs.Load();
        }

        /// <summary>One frame: pending Start, Update, coroutines, tweens, animator events; then time advances.</summary>
        public static void Frame()
        {
            var events = AnimatorEvents.ToArray();
            AnimatorEvents.Clear();
            var live = Live().ToList();
            foreach (var mb in live.Where(m => !m._started))
            {
                if (Alive(mb))
                {
                    mb._started = true;
                    // An IEnumerator Start is invoked, but its result is dropped, so its body
                    // never runs; Unity would run it as a coroutine.
                    Send(mb, "Start");
                }
            }
            foreach (var mb in live.Where(m => m._started))
            {
                if (Alive(mb))
                {
                    // This frame never sends LateUpdate, unlike Unity's loop, which calls it after
                    // every Update.
                    Send(mb, "Update");
                }
            }
            RunCoroutines(false);
            DOTween.Update(Time.deltaTime);
            foreach (var (animator, method) in events)
            {
                if (animator && animator.gameObject.activeInHierarchy)
                {
                    foreach (var mb in animator.gameObject.Behaviours())
                    {
                        Send(mb, method);
                    }
                }
            }
            RunCoroutines(true);
            Time._time += Time.deltaTime;
            Time.frameCount++;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameStep - 1e-4); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Quit() => Broadcast("OnApplicationQuit");

        /// <summary>First active object whose slash path from its root ends with the suffix; `suffix#2` takes the second.</summary>
        public static GameObject Find(string pathSuffix) => Matching(pathSuffix).FirstOrDefault().go;

        /// <summary>Presses the interactable Button or flips the Toggle whose path ends with the suffix.</summary>
        public static bool Click(string pathSuffix)
        {
            foreach (var (go, _, _) in Matching(pathSuffix))
            {
                var button = go.GetComponent<Button>();
                if (button != null && button.IsInteractable())
                {
                    button.onClick.Invoke();
                    return true;
                }
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null && toggle.IsInteractable())
                {
                    toggle.isOn = !toggle.isOn;
                    return true;
                }
            }
            return false;
        }

        public static bool Set(string pathSuffix, float value)
        {
            var slider = Matching(pathSuffix).Select(e => e.go.GetComponent<Slider>()).FirstOrDefault(s => s != null);
            if (slider == null)
            {
                return false;
            }
            slider.value = value;
            return true;
        }

        /// <summary>The active texts, buttons, toggles and sliders, indented by depth, in hierarchy order.</summary>
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var (go, _, depth) in Visible())
            {
                var parts = new List<string>();
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null)
                {
                    parts.Add((toggle.isOn ? "[x] " : "[ ] ") + go.name);
                }
                var button = go.GetComponent<Button>();
                if (button != null)
                {
                    parts.Add("[" + go.name + "]" + (button.IsInteractable() ? "" : " (disabled)"));
                }
                var slider = go.GetComponent<Slider>();
                if (slider != null)
                {
                    parts.Add(go.name + " = " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                }
                var text = go.GetComponent<Text>();
                if (text != null && !string.IsNullOrEmpty(text.text))
                {
                    parts.Add(text.text.Replace("\r", "").Replace("\n", " / "));
                }
                if (parts.Count > 0)
                {
                    sb.Append(' ', depth * 2).AppendLine(string.Join(" ", parts));
                }
            }
            return sb.ToString();
        }

        private static IEnumerable<(GameObject go, string path, int depth)> Matching(string suffix)
        {
            var hash = suffix.LastIndexOf('#');
            var numbered = hash > 0 && int.TryParse(suffix.Substring(hash + 1), out var n) && n > 0;
            var skip = numbered ? int.Parse(suffix.Substring(hash + 1)) - 1 : 0;
            suffix = numbered ? suffix.Substring(0, hash) : suffix;
            return Visible().Where(e => Matches(e.path, suffix)).Skip(skip);
        }

        private static bool Matches(string path, string suffix) => path == suffix || path.EndsWith("/" + suffix, StringComparison.Ordinal);

        private static IEnumerable<(GameObject go, string path, int depth)> Visible()
        {
            return Roots.ToArray().SelectMany(r => Walk(r.gameObject, r.name, 0));
        }

        private static IEnumerable<(GameObject, string, int)> Walk(GameObject go, string path, int depth)
        {
            if (!go.activeInHierarchy)
            {
                yield break;
            }
            yield return (go, path, depth);
            foreach (var child in go.transform._children.ToArray())
            {
                foreach (var e in Walk(child.gameObject, path + "/" + child.name, depth + 1))
                {
                    yield return e;
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Live() => Roots.ToArray().SelectMany(r => r.gameObject.Tree()).SelectMany(g => g.Behaviours()).Where(Alive);

        private static bool Alive(MonoBehaviour mb) => !mb._destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        private static void Broadcast(string message)
        {
            foreach (var mb in Live().ToList())
            {
                Send(mb, message);
            }
        }

        /// <summary>Calls the named message method (private too) as Unity does; exceptions are logged.</summary>
        internal static object Send(MonoBehaviour target, string message)
        {
            var key = (target.GetType(), message);
            if (!_methods.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == 0);
                }
                _methods[key] = method;
            }
            object result = null;
            if (method != null)
            {
                Try(() => result = method.Invoke(target, null));
            }
            return result;
        }

        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner, Routine = routine };
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in _coroutines.Where(which).ToList())
            {
                c.Done = true;
                _coroutines.Remove(c);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (!c.Done && c.EndOfFrame == endOfFrame && Time.frameCount >= c.Frame && Time._time + 1e-4 >= c.WaitUntil)
                {
                    Step(c);
                }
            }
        }

        private static void Step(Coroutine c)
        {
            c.EndOfFrame = false;
            c.WaitUntil = 0;
            c.Frame = Time.frameCount + 1;
            bool moved;
            try
            {
                moved = c.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                moved = false;
            }
            if (!moved)
            {
                StopCoroutines(x => x == c);
                return;
            }
            // Any other yielded value, a Coroutine or nested IEnumerator included, just waits one
            // frame, whereas Unity waits for a yielded coroutine to finish.
            switch (c.Routine.Current)
            {
                case WaitForSeconds wait:
                    c.WaitUntil = Time._time + wait._seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.EndOfFrame = true;
                    break;
            }
        }
    }
}
