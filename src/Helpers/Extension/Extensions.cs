/*
 * Gathers helpers used across the game: null-safe delegate calls, running and checking task lists,
 * list shuffling and picking, and chaining callback steps. It also parses number intervals,
 * formats signed and colored numbers, and animates a counting text. Anything that animates goes
 * through the shared coroutine runner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataProvider.Entries;
using DataProvider.Game;
using DataProvider.Save;
using Game.Condition.Base;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Helpers.Extension
{
    /// <summary>
    /// Extension helpers shared by the whole game.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The count animation's length, in seconds.
        /// </summary>
        private const float CountAnimationTime = 0.5f;

        /// <summary>
        /// A null delegate is ignored, so unsubscribed events can be raised without a check.
        /// </summary>
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }

        public static void RunTasks(this IEnumerable<TaskEntry> tasks)
        {
            foreach (var task in tasks)
            {
                task.Run();
            }
        }

        /// <summary>
        /// True when every task passes its check.
        /// </summary>
        public static bool CheckTasks(this IEnumerable<TaskEntry> tasks)
        {
            // An empty list counts as passed.
            return tasks.All(t => t.Check());
        }

        /// <summary>
        /// A null condition is never met.
        /// </summary>
        public static bool SafeCheck(this BaseCondition condition)
        {
            return condition != null && condition.Check();
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Shuffles in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            // A Fisher–Yates shuffle: integer Random.Range excludes its maximum, so j runs from 0
            // to i.
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = Random.Range(0, i + 1);
                var item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        public static T GetRandom<T>(this IList<T> list)
        {
            // For an empty list the range is 0 to 0, which yields 0, and the index throws.
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Runs each step after the previous one calls its continuation, then onDone.
        /// </summary>
        public static void InvokeAllByOne(this IEnumerable<Action<Action>> steps, Action onDone)
        {
            // The steps are copied into a list first, so the source is read only once.
            InvokeFrom(steps.ToList(), 0, onDone);
        }

        private static void InvokeFrom(List<Action<Action>> steps, int index, Action onDone)
        {
            if (index >= steps.Count)
            {
                onDone.SafeInvoke();
                return;
            }
            // Each step has to call its continuation, or the chain stops and onDone never runs.
            // Steps that finish at once nest one call deeper each.
            steps[index](() => InvokeFrom(steps, index + 1, onDone));
        }

        /// <summary>
        /// "[2-2][5-5][8-40]" gives 2, 5 and 8 to 40.
        /// </summary>
        public static List<int> ParseInterval(this string intervals)
        {
            var result = new List<int>();
            foreach (var interval in intervals.Split(new[] {'[', ']'}, StringSplitOptions.RemoveEmptyEntries))
            {
                // A single number such as "[7]" is both the lower and the upper bound, giving just
                // 7.
                var bounds = interval.Split('-');
                // When the lower bound is greater than the upper, the interval adds nothing. A
                // bound that is not a number makes int.Parse throw.
                for (var i = int.Parse(bounds[0]); i <= int.Parse(bounds[bounds.Length - 1]); i++)
                {
                    result.Add(i);
                }
            }
            return result;
        }

        public static string ToSignString(this int number)
        {
            // The three format sections cover positive, negative and zero: 5 gives "+5", -5 gives
            // "-5", 0 gives "0".
            return number.ToString("+0;-0;0");
        }

        public static string ToUnsignString(this int number)
        {
            return Math.Abs(number).ToString();
        }

        public static string ToNumericSignString(this int number)
        {
            // With the invariant culture, 12345 gives "+12,345".
            return number.ToString("+#,0;-#,0;0", CultureInfo.InvariantCulture);
        }

        public static string ToNumericUnsignString(this int number)
        {
            // The sign is dropped: -1234 gives "1,234".
            return Math.Abs(number).ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rich text: green for gains, red for losses.
        /// </summary>
        public static string ToColoredString(this int number, Func<int, string> format)
        {
            // Zero counts as a gain and is shown green.
            return string.Format("<color=#{0}>{1}</color>", number < 0 ? "C0392B" : "27AE60", format(number));
        }

        public static GameObject LoadAndInstantiate(this string resourcePath, Transform parent)
        {
            return Object.Instantiate(Resources.Load<GameObject>(resourcePath), parent);
        }

        /// <summary>
        /// Counts the text's number from one value to the other in half a second.
        /// </summary>
        public static void AnimateCount(this Text text, int from, int to, string format, IFormatProvider provider)
        {
            _.CoroutineManager.StartCoroutine(AnimateCountCoroutine(text, from, to, format, provider));
        }

        private static IEnumerator AnimateCountCoroutine(Text text, int from, int to, string format, IFormatProvider provider)
        {
            // Time grows by the frame time. From 0 to 100, a frame at 0.25 s shows 50, cut down to
            // an integer.
            for (var time = 0f; time < CountAnimationTime; time += Time.deltaTime)
            {
                text.text = string.Format(provider, format, (int)Mathf.Lerp(from, to, time / CountAnimationTime));
                yield return null;
            }
            // The last line writes the exact target, since the loop stops before reaching full
            // time.
            text.text = string.Format(provider, format, to);
        }

        public static void PrefSave(this IPrefSave target)
        {
            // The save itself is done by SaveController.
            SaveController.Save(target);
        }
    }
}
