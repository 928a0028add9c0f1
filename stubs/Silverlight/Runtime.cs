// Stand-in for the C#-to-JavaScript compiler's runtime library (namespace System: ArrayList,
// Dictionary, Script, the script attributes and the static helpers that the sources call on
// Exception, Type and Math) and for the browser window (System.DHTML: DOMElement, one event loop a
// page, setInterval/clearInterval on a clock that only the browser stand-in moves, alert).
// JavaScript has one number type, so numbers kept here are doubles.
using System;
using System.Collections.Generic;
using System.DHTML;
using System.Globalization;
using System.IO;

namespace System
{
    /// <summary>A JavaScript array.</summary>
    public class ArrayList
    {
        private readonly List<object> m_items = new List<object>();

        public int Length => m_items.Count;

        public object this[int index]
        {
            get => index >= 0 && index < m_items.Count ? m_items[index] : null;
            set => m_items[index] = value;
        }

        public void Add(object item) => m_items.Add(item);

        public void Remove(object item) => m_items.Remove(item);

        public static void Add(ArrayList list, object item) => list.Add(item);

        public static void Remove(ArrayList list, object item) => list.Remove(item);

        public static ArrayList Clone(ArrayList list)
        {
            var clone = new ArrayList();
            clone.m_items.AddRange(list.m_items);
            return clone;
        }

        public static bool operator true(ArrayList list) => list is not null;
        public static bool operator false(ArrayList list) => list is null;
        public static bool operator !(ArrayList list) => list is null;
    }

    /// <summary>A JavaScript object used as a map: a missing key reads null.</summary>
    public class Dictionary
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public object this[string key]
        {
            get => m_values.TryGetValue(key, out var value) ? value : null;
            set => m_values[key] = Script.ToNumber(value);
        }
    }

    public static class Script
    {
        public static void Alert(string message) => Window.Alert(message);

        /// <summary>Any C# number becomes a double, JavaScript's one number type; enums stay enums.</summary>
        internal static object ToNumber(object value) =>
            value is int or long or short or byte or sbyte or uint or ulong or ushort or float or decimal
                ? Convert.ToDouble(value, CultureInfo.InvariantCulture)
                : value;
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class IgnoreNamespaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ScriptNameAttribute : Attribute
    {
        public ScriptNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace System.DHTML
{
    /// <summary>An element of the page, known by its id.</summary>
    public class DOMElement
    {
        public DOMElement(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    /// <summary>
    /// The browser window of the page that is open: its event loop, its interval timers on a clock
    /// that only <see cref="Wait"/> moves, and its alert box, which prints "alert: TEXT".
    /// </summary>
    public static class Window
    {
        private sealed class Interval
        {
            public int Id;
            public double Due;
            public double Period;
            public Sys.EventHandler Handler;
        }

        private static readonly Queue<Action> s_loop = new Queue<Action>();
        private static readonly List<Interval> s_intervals = new List<Interval>();
        private static double s_now;
        private static int s_lastId;

        public static TextWriter Output { get; private set; } = Console.Out;

        /// <summary>The folder of the open page: the plug-in and the downloader read relative to it.</summary>
        public static string PageFolder { get; private set; } = ".";

        internal static Random Random { get; private set; } = new Random(1);

        /// <summary>Opens a page: a fresh event loop, clock, random sequence and Sys.Application.</summary>
        public static void Open(string pageFolder, TextWriter output)
        {
            PageFolder = pageFolder;
            Output = output;
            s_loop.Clear();
            s_intervals.Clear();
            s_now = 0;
            Random = new Random(1);
            Sys.Application.Reset();
        }

        public static void Alert(string message) => Output.WriteLine("alert: " + message);

        /// <summary>Queues work for the loop; it never runs inside the call that posts it.</summary>
        public static void Post(Action work) => s_loop.Enqueue(work);

        public static void Drain()
        {
            while (s_loop.Count > 0)
            {
                s_loop.Dequeue()();
            }
        }

        /// <summary>Moves the clock on, firing each interval that falls due, in time order.</summary>
        public static void Wait(double milliseconds)
        {
            double end = s_now + milliseconds;
            while (true)
            {
                Interval next = null;
                foreach (var interval in s_intervals)
                {
                    if (interval.Due <= end && (next == null || interval.Due < next.Due))
                    {
                        next = interval;
                    }
                }
                if (next == null)
                {
                    break;
                }
                s_now = next.Due;
                next.Due += next.Period;
                next.Handler(null, null);
                Drain();
            }
            s_now = end;
        }

        internal static object SetInterval(Sys.EventHandler handler, double period)
        {
            var interval = new Interval { Id = ++s_lastId, Due = s_now + period, Period = period, Handler = handler };
            s_intervals.Add(interval);
            return (double)interval.Id;
        }

        internal static void ClearInterval(object id)
        {
            s_intervals.RemoveAll(interval => id is double d && interval.Id == d);
        }
    }
}

namespace System.DHTML.Timers
{
    internal static class Placeholder
    {
    }
}

namespace System.Html
{
    internal static class Placeholder
    {
    }
}

/// <summary>
/// The runtime library's static helpers, given to .NET's Exception, Type and Math. Declared in the
/// global namespace so that every source file sees them, whatever it imports.
/// </summary>
public static class ScriptRuntimeExtensions
{
    extension(Exception)
    {
        public static Exception InvalidOperation(string message) => new InvalidOperationException(message);

        public static Exception Argument(string paramName, string message) => new ArgumentException(message, paramName);
    }

    extension(Type)
    {
        /// <summary>Calls a global function of the window: setInterval(handler, ms) or clearInterval(id).</summary>
        public static object InvokeMethod(Type instance, string name, params object[] args)
        {
            switch (name)
            {
                case "setInterval":
                    return Window.SetInterval((Sys.EventHandler)args[0], Convert.ToDouble(args[1], CultureInfo.InvariantCulture));
                case "clearInterval":
                    Window.ClearInterval(args[0]);
                    return null;
                default:
                    throw new MissingMethodException("window", name);
            }
        }
    }

    extension(Math)
    {
        public static double Random() => Window.Random.NextDouble();
    }
}
