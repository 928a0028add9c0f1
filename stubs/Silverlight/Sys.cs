// Stand-in for the ASP.NET AJAX client library (namespace Sys) that the client scripts ran on:
// components with named event handler lists, one Sys.Application a page, behaviors on DOM elements,
// Debug.Trace (to standard error) and StringBuilder.
using System;
using System.Collections.Generic;
using System.DHTML;

namespace Sys
{
    public delegate void EventHandler(object sender, EventArgs e);

    public class EventArgs
    {
        public static readonly EventArgs Empty = new EventArgs();
    }

    /// <summary>Handlers by event name; GetHandler returns one delegate that calls them all in order.</summary>
    public class EventHandlerList
    {
        private readonly Dictionary<string, Delegate> m_handlers = new Dictionary<string, Delegate>();

        public void AddHandler(string id, Delegate handler) => m_handlers[id] = Delegate.Combine(GetHandler(id), handler);

        public void RemoveHandler(string id, Delegate handler) => m_handlers[id] = Delegate.Remove(GetHandler(id), handler);

        public Delegate GetHandler(string id) => m_handlers.TryGetValue(id, out var handler) ? handler : null;
    }

    public class Component
    {
        public string ID { get; set; }

        public EventHandlerList Events { get; } = new EventHandlerList();

        public bool IsInitialized { get; private set; }

        public virtual void Initialize() => IsInitialized = true;

        public virtual void Dispose() => Application.RemoveComponent(this);

        /// <summary>
        /// The property name is dropped here and handlers get EventArgs.Empty, while the ASP.NET
        /// AJAX library passes a PropertyChangedEventArgs carrying the name.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) =>
            (Events.GetHandler("propertyChanged") as EventHandler)?.Invoke(this, EventArgs.Empty);

        public static bool operator true(Component component) => component is not null;
        public static bool operator false(Component component) => component is null;
        public static bool operator !(Component component) => component is null;
    }

    /// <summary>The page's application: its components by ID.</summary>
    public static class Application
    {
        private static readonly Dictionary<string, Component> s_components = new Dictionary<string, Component>();

        public static void AddComponent(Component component)
        {
            if (string.IsNullOrEmpty(component.ID))
            {
                throw new InvalidOperationException("A component must have an ID to be added to the application.");
            }
            if (s_components.ContainsKey(component.ID))
            {
                throw new InvalidOperationException("Two components with the same ID '" + component.ID + "' can't be added to the application.");
            }
            s_components[component.ID] = component;
        }

        public static Component FindComponent(string id) =>
            id != null && s_components.TryGetValue(id, out var component) ? component : null;

        internal static void RemoveComponent(Component component)
        {
            if (component.ID != null && FindComponent(component.ID) == component)
            {
                s_components.Remove(component.ID);
            }
        }

        internal static void Reset() => s_components.Clear();
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error here; the library's Sys.Debug.trace writes to the debugger
        /// console and to a trace text area if the page has one.
        /// </summary>
        public static void Trace(string text) => Console.Error.WriteLine(text);
    }

    public class StringBuilder
    {
        private readonly System.Text.StringBuilder m_text = new System.Text.StringBuilder();

        public StringBuilder Append(string text)
        {
            m_text.Append(text);
            return this;
        }

        public override string ToString() => m_text.ToString();
    }
}

namespace Sys.UI
{
    /// <summary>A component attached to a DOM element of the page.</summary>
    public class Behavior : Component
    {
        public Behavior(DOMElement element)
        {
            Element = element;
        }

        public DOMElement Element { get; }
    }
}

namespace Sys.Net { internal static class Placeholder { } }
namespace Sys.Serialization { internal static class Placeholder { } }
namespace Sys.Timers { internal static class Placeholder { } }
namespace Sys.Preview { internal static class Placeholder { } }
namespace Sys.Preview.UI { internal static class Placeholder { } }
