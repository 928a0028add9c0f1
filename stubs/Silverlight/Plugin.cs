// Stand-in for the Silverlight 1.0 plug-in's object model (System.Silverlight...): an object tree
// read from XAML with System.Xml, a property bag on every object, FindName over the whole tree,
// CreateFromXaml, storyboards that jump to their end, mouse events with bubbling and capture, the
// downloader over a zip, and CreateSilverlight with its load and error callbacks. Nothing is drawn.
//
// TextBlock size rule: ActualWidth = FontSize / 2 for each character of Text, and
// ActualHeight = FontSize * 4 / 3 (FontSize reads 12 when unset).
using System.Collections.Generic;
using System.DHTML;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Animation;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace System.Silverlight
{
    /// <summary>An object of the plug-in's tree: a name, a parent and a bag of properties.</summary>
    public class DependencyObject
    {
        private readonly OrderedDictionary<string, object> m_values = new OrderedDictionary<string, object>();
        private DependencyObject m_parent;
        internal ControlContent Content;
        internal string TypeName;

        public DependencyObject()
        {
            TypeName = GetType().Name;
        }

        public string Name { get; set; }

        /// <summary>A property never set reads null, but Canvas.Left and Canvas.Top read 0.</summary>
        public object GetValue(string property)
        {
            if (m_values.TryGetValue(property, out var value))
            {
                return value;
            }
            // Every other property that was never set reads null in this stub. The plug-in instead
            // returns the property's own default, for instance Opacity reading 1.
            return property == "Canvas.Left" || property == "Canvas.Top" ? 0.0 : null;
        }

        public void SetValue(string property, object value)
        {
            value = Script.ToNumber(value);
            if (value is DependencyObject child)
            {
                child.m_parent = this;
            }
            m_values[property] = value;
        }

        public DependencyObject GetParent() => m_parent;

        internal void SetParent(DependencyObject parent) => m_parent = parent;

        internal double GetNumber(string property, double unset) => GetValue(property) is double d ? d : unset;

        internal DependencyObjectCollection Collection(string property)
        {
            if (!(GetValue(property) is DependencyObjectCollection collection))
            {
                collection = property == "Children" ? new UIElementCollection(this) : new DependencyObjectCollection(this);
                m_values[property] = collection;
            }
            return collection;
        }

        /// <summary>Every object below this one: property values, collections' items, and theirs.</summary>
        internal IEnumerable<DependencyObject> Descendants()
        {
            foreach (var value in m_values.Values)
            {
                IEnumerable<DependencyObject> children = value is DependencyObjectCollection collection
                    ? collection.Items.ToList()
                    : value is DependencyObject single ? new[] { single } : Array.Empty<DependencyObject>();
                foreach (var child in children)
                {
                    yield return child;
                    foreach (var below in child.Descendants())
                    {
                        yield return below;
                    }
                }
            }
        }

        /// <summary>Writes this object and all below it, a line each: name, type and its plain properties.</summary>
        internal void Show(TextWriter output, string indent, string label)
        {
            var line = indent + (label == null ? "" : label + ": ") + (Name ?? "-") + " " + TypeName;
            foreach (var pair in m_values)
            {
                if (!(pair.Value is DependencyObject) && !(pair.Value is DependencyObjectCollection))
                {
                    line += " " + pair.Key + "=" + Format(pair.Value);
                }
            }
            output.WriteLine(line);
            foreach (var pair in m_values)
            {
                if (pair.Value is DependencyObject child)
                {
                    child.Show(output, indent + "  ", pair.Key);
                }
                else if (pair.Value is DependencyObjectCollection collection)
                {
                    foreach (var item in collection.Items)
                    {
                        item.Show(output, indent + "  ", pair.Key == "Children" ? null : pair.Key);
                    }
                }
            }
        }

        /// <summary>Numbers as JavaScript prints them: invariant, and -0 as 0.</summary>
        private static string Format(object value) =>
            value is double d ? (d == 0 ? 0.0 : d).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);

        public static bool operator true(DependencyObject o) => o is not null;
        public static bool operator false(DependencyObject o) => o is null;
        public static bool operator !(DependencyObject o) => o is null;
    }

    /// <summary>The plug-in's content: its root canvas and the objects made from XAML.</summary>
    public class ControlContent
    {
        internal UIElement Captured;

        internal ControlContent(string xaml)
        {
            Root = CreateFromXaml(xaml) as Canvas ?? throw new XmlException("The root of the scene is not a Canvas.");
        }

        public Canvas Root { get; }

        /// <summary>Searches the whole tree; throws when nothing has the name.</summary>
        public DependencyObject FindName(string name)
        {
            if (name != null)
            {
                if (Root.Name == name)
                {
                    return Root;
                }
                foreach (var o in Root.Descendants())
                {
                    if (o.Name == name)
                    {
                        return o;
                    }
                }
            }
            // A missing name throws here. The plug-in's findName returns null instead, so code
            // that checks the result for null never reaches that branch in this stub.
            throw new ArgumentException("No object named '" + name + "' in the content.");
        }

        /// <summary>A new object, outside the tree until it is added to it.</summary>
        public DependencyObject CreateFromXaml(string xaml) => Xaml.Create(XElement.Parse(xaml), this);

        /// <summary>
        /// Sends a mouse event. Enter and leave go to the element alone; down, up and move go to the
        /// element holding the capture, if any, else to the element, and bubble to its ancestors.
        /// </summary>
        internal void Mouse(InputEvent kind, UIElement element, double x, double y)
        {
            var args = new MouseEventArgs(x, y);
            if (kind == InputEvent.MouseEnter || kind == InputEvent.MouseLeave)
            {
                element.Raise(kind, args);
                return;
            }
            for (var target = Captured ?? element; target != null; target = target.GetParent() as UIElement)
            {
                target.Raise(kind, args);
            }
        }
    }

    public class SilverlightControl
    {
        public ControlContent Content { get; internal set; }

        public object CreateObject(string objectType)
        {
            if (objectType != "downloader")
            {
                throw new ArgumentException("Unknown object type: " + objectType);
            }
            return new Downloader();
        }

        public static bool operator true(SilverlightControl o) => o is not null;
        public static bool operator false(SilverlightControl o) => o is null;
        public static bool operator !(SilverlightControl o) => o is null;
    }

    public class ControlParameters
    {
        internal readonly string Source;
        public bool windowless;
        public string style;

        /// <summary>Nothing is drawn, so the host element only names where the plug-in would be.</summary>
        public ControlParameters(string source, DOMElement parentElement)
        {
            Source = source;
        }
    }

    public class ControlError
    {
        public ControlError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }

    public delegate void ControlLoadCallback(SilverlightControl control, object args);

    public delegate void ControlErrorCallback(SilverlightControl control, ControlError error);

    public static class ControlFactory
    {
        /// <summary>
        /// Reads the XAML at the path, relative to the page's folder; the load callback, or the error
        /// callback when the file is missing or not a XAML scene, runs on the event loop.
        /// </summary>
        public static SilverlightControl CreateSilverlight(ControlParameters parameters, ControlLoadCallback onLoad, ControlErrorCallback onError)
        {
            var control = new SilverlightControl();
            try
            {
                control.Content = new ControlContent(File.ReadAllText(Path.Combine(Window.PageFolder, parameters.Source)));
                Window.Post(() => onLoad(control, null));
            }
            catch (Exception e) when (e is IOException || e is XmlException)
            {
                Window.Post(() => onError(control, new ControlError(e.Message)));
            }
            return control;
        }
    }

    public enum DownloaderEvent
    {
        Completed,
    }

    /// <summary>Downloads a zip package relative to the page's folder and reads its parts.</summary>
    public class Downloader
    {
        private readonly List<Sys.EventHandler> m_completed = new List<Sys.EventHandler>();
        private readonly Dictionary<string, string> m_parts = new Dictionary<string, string>();
        private string m_uri;

        public void AddEventListener(DownloaderEvent downloaderEvent, Sys.EventHandler handler) => m_completed.Add(handler);

        public void Open(string verb, string uri) => m_uri = uri;

        public void Send()
        {
            // The whole package is read at once inside Send, and no progress events are raised. A
            // missing or unreadable zip throws from Send itself, where the plug-in reports the
            // failure through its DownloadFailed event.
            using (var zip = ZipFile.OpenRead(Path.Combine(Window.PageFolder, m_uri)))
            {
                foreach (var entry in zip.Entries)
                {
                    using var reader = new StreamReader(entry.Open());
                    m_parts[entry.FullName] = reader.ReadToEnd();
                }
            }
            Window.Post(() =>
            {
                foreach (var handler in m_completed.ToList())
                {
                    handler(this, Sys.EventArgs.Empty);
                }
            });
        }

        public string GetResponseText(string part) =>
            m_parts.TryGetValue(part, out var text) ? text : throw new ArgumentException("No part '" + part + "' in " + m_uri);
    }

    /// <summary>Builds objects from XAML elements.</summary>
    internal static class Xaml
    {
        private static readonly HashSet<string> s_shapes = new HashSet<string>
        {
            "Rectangle", "Ellipse", "Path", "Line", "Polyline", "Polygon", "Image", "MediaElement", "Glyphs", "InkPresenter",
        };

        private static readonly HashSet<string> s_texts = new HashSet<string>
        {
            "Text", "Storyboard.TargetName", "Storyboard.TargetProperty",
        };

        private static readonly HashSet<string> s_collections = new HashSet<string>
        {
            "Children", "Resources", "GradientStops", "KeyFrames",
        };

        internal static DependencyObject Create(XElement element, ControlContent content)
        {
            var type = element.Name.LocalName;
            // Element types not listed here become a plain DependencyObject or UIElement, and
            // every attribute is stored as given. The plug-in's XAML parser rejects unknown
            // elements and attributes with a parse error.
            DependencyObject o = type switch
            {
                "Canvas" => new Canvas(),
                "TextBlock" => new TextBlock(),
                "TranslateTransform" => new TranslateTransform(),
                "Storyboard" => new Storyboard(),
                "SplineDoubleKeyFrame" => new SplineDoubleKeyFrame(),
                _ => s_shapes.Contains(type) ? new UIElement() : new DependencyObject(),
            };
            o.TypeName = type;
            o.Content = content;
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var property = attribute.Name.LocalName;
                if (property == "Name")
                {
                    o.Name = attribute.Value;
                }
                else
                {
                    o.SetValue(property, Parse(property, attribute.Value));
                }
            }
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot < 0)
                {
                    o.Collection(ContentProperty(type)).Add(Create(child, content));
                    continue;
                }
                // A property element, such as <Rectangle.Fill> or <Canvas.Resources>.
                var property = name.Substring(dot + 1);
                var values = child.Elements().Select(e => Create(e, content)).ToList();
                if (s_collections.Contains(property) || values.Count != 1)
                {
                    values.ForEach(o.Collection(property).Add);
                }
                else
                {
                    o.SetValue(property, values[0]);
                }
            }
            return o;
        }

        private static string ContentProperty(string type) =>
            type.EndsWith("GradientBrush") ? "GradientStops" : type.EndsWith("UsingKeyFrames") ? "KeyFrames" : "Children";

        private static object Parse(string property, string text)
        {
            if (property == "Visibility")
            {
                return Enum.Parse<Visibility>(text);
            }
            if (!s_texts.Contains(property) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }
            return text;
        }
    }
}

namespace System.Silverlight.Shapes { internal static class Placeholder { } }

namespace System.Silverlight.Presentation
{
    public enum Visibility
    {
        Visible,
        Collapsed,
    }

    public enum InputEvent
    {
        MouseEnter,
        MouseLeave,
        MouseLeftButtonDown,
        MouseLeftButtonUp,
        MouseMove,
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs args);

    public struct Point
    {
        public double X;
        public double Y;
    }

    public class MouseEventArgs
    {
        private readonly double m_x;
        private readonly double m_y;

        internal MouseEventArgs(double x, double y)
        {
            m_x = x;
            m_y = y;
        }

        /// <summary>The pointer relative to the element's place on the plug-in (its and its ancestors' Canvas.Left/Top).</summary>
        public Point GetPosition(UIElement element)
        {
            var point = new Point { X = m_x, Y = m_y };
            // Only Canvas.Left and Canvas.Top are subtracted. RenderTransform and other
            // transforms, which the plug-in takes into account, are ignored here.
            for (DependencyObject o = element; o != null; o = o.GetParent())
            {
                point.X -= o.GetNumber("Canvas.Left", 0);
                point.Y -= o.GetNumber("Canvas.Top", 0);
            }
            return point;
        }
    }

    /// <summary>A collection of the tree; adding an object makes the owner its parent.</summary>
    public class DependencyObjectCollection
    {
        internal readonly List<DependencyObject> Items = new List<DependencyObject>();
        private readonly DependencyObject m_owner;

        internal DependencyObjectCollection(DependencyObject owner)
        {
            m_owner = owner;
        }

        public int Count => Items.Count;

        public void Add(object item) => Insert(Items.Count, (DependencyObject)item);

        internal void Insert(int index, DependencyObject item)
        {
            // The item gets its new parent without leaving any collection it is already in. The
            // plug-in throws when an element that already has a parent is added.
            item.SetParent(m_owner);
            Items.Insert(index, item);
        }

        internal void Remove(DependencyObject item)
        {
            if (Items.Remove(item))
            {
                item.SetParent(null);
            }
        }
    }

    public class UIElementCollection : DependencyObjectCollection
    {
        internal UIElementCollection(DependencyObject owner) : base(owner)
        {
        }

        public UIElement GetItem(int index) => (UIElement)Items[index];

        public void Insert(int index, UIElement item) => base.Insert(index, item);

        public void Remove(UIElement item) => base.Remove(item);

        public void RemoveAt(int index) => base.Remove(Items[index]);
    }

    public class UIElement : DependencyObject
    {
        private readonly List<KeyValuePair<InputEvent, Delegate>> m_listeners = new List<KeyValuePair<InputEvent, Delegate>>();

        public double Width
        {
            get => GetNumber("Width", 0);
            set => SetValue("Width", value);
        }

        public double Height
        {
            get => GetNumber("Height", 0);
            set => SetValue("Height", value);
        }

        public Visibility Visibility
        {
            get => GetValue("Visibility") is Visibility v ? v : Visibility.Visible;
            set => SetValue("Visibility", value);
        }

        public DependencyObject RenderTransform
        {
            get => GetValue("RenderTransform") as DependencyObject;
            set => SetValue("RenderTransform", value);
        }

        public DependencyObjectCollection Resources => Collection("Resources");

        public void AddEventListener(InputEvent inputEvent, Delegate handler) =>
            m_listeners.Add(new KeyValuePair<InputEvent, Delegate>(inputEvent, handler));

        public void RemoveEventListener(InputEvent inputEvent, object handler) =>
            m_listeners.Remove(new KeyValuePair<InputEvent, Delegate>(inputEvent, (Delegate)handler));

        /// <summary>
        /// Capture always succeeds here and replaces any element that already holds it. The
        /// plug-in's captureMouse instead returns whether the capture was taken.
        /// </summary>
        public void CaptureMouse() => Content.Captured = this;

        public void ReleaseMouseCapture()
        {
            if (Content.Captured == this)
            {
                Content.Captured = null;
            }
        }

        /// <summary>Calls the element's listeners of that event in the order they were added.</summary>
        internal void Raise(InputEvent inputEvent, MouseEventArgs args)
        {
            foreach (var listener in m_listeners.ToList())
            {
                if (listener.Key == inputEvent)
                {
                    ((MouseEventHandler)listener.Value)(this, args);
                }
            }
        }
    }

    public class Canvas : UIElement
    {
        public UIElementCollection Children => (UIElementCollection)Collection("Children");
    }

    public class TextBlock : UIElement
    {
        public string Text
        {
            get => GetValue("Text") as string ?? "";
            set => SetValue("Text", value);
        }

        public double FontSize
        {
            get => GetNumber("FontSize", 12);
            set => SetValue("FontSize", value);
        }

        /// <summary>
        /// Width depends only on the character count, not on the font's glyphs as in the plug-in.
        /// For example, Text "Hello" at FontSize 12 gives 5 * 12 / 2 = 30.
        /// </summary>
        public double ActualWidth => Text.Length * FontSize / 2;

        public double ActualHeight => FontSize * 4 / 3;
    }

    public class TranslateTransform : DependencyObject
    {
        public double X
        {
            get => GetNumber("X", 0);
            set => SetValue("X", value);
        }

        public double Y
        {
            get => GetNumber("Y", 0);
            set => SetValue("Y", value);
        }
    }

    public static class UIFactory
    {
        public static Canvas CreateCanvas(Canvas parent, string name, bool addToParent)
        {
            var canvas = (Canvas)parent.Content.CreateFromXaml("<Canvas/>");
            canvas.Name = name;
            if (addToParent)
            {
                parent.Children.Add(canvas);
            }
            return canvas;
        }
    }
}

namespace System.Silverlight.Presentation.Animation
{
    /// <summary>
    /// Begin jumps to the end: each animation's last key frame value (or its To) is set at its
    /// Storyboard.TargetProperty path on the object named by its Storyboard.TargetName.
    /// </summary>
    public class Storyboard : DependencyObject
    {
        /// <summary>
        /// Duration, BeginTime and key times are ignored, and no Completed event is raised. The
        /// plug-in animates over time and raises Completed when it ends.
        /// </summary>
        public void Begin()
        {
            foreach (var animation in Collection("Children").Items)
            {
                var keyFrames = animation.GetValue("KeyFrames") as DependencyObjectCollection;
                var value = keyFrames != null && keyFrames.Count > 0 ? keyFrames.Items[keyFrames.Count - 1].GetValue("Value") : animation.GetValue("To");
                var targetName = (animation.GetValue("Storyboard.TargetName") ?? GetValue("Storyboard.TargetName")) as string;
                var path = (animation.GetValue("Storyboard.TargetProperty") ?? GetValue("Storyboard.TargetProperty")) as string;
                SetAtPath(Content.FindName(targetName), path, value);
            }
        }

        /// <summary>Follows a path such as (Shape.Fill).(GradientBrush.GradientStops)[0].(GradientStop.Color).</summary>
        private static void SetAtPath(DependencyObject target, string path, object value)
        {
            var steps = Regex.Matches(path ?? "", @"\((\w+)\.(\w+)\)|(\w+)|\[(\d+)\]").ToList();
            object current = target;
            for (int i = 0; i < steps.Count; i++)
            {
                var step = steps[i];
                if (step.Groups[4].Success)
                {
                    current = (current as DependencyObjectCollection)?.Items[int.Parse(step.Groups[4].Value, CultureInfo.InvariantCulture)];
                    continue;
                }
                var property = step.Groups[3].Success ? step.Groups[3].Value
                    : step.Groups[1].Value == "Canvas" ? "Canvas." + step.Groups[2].Value : step.Groups[2].Value;
                if (!(current is DependencyObject o))
                {
                    throw new InvalidOperationException("Cannot resolve TargetProperty " + path);
                }
                if (i == steps.Count - 1)
                {
                    o.SetValue(property, value);
                }
                else
                {
                    current = o.GetValue(property);
                }
            }
        }
    }

    public class SplineDoubleKeyFrame : DependencyObject
    {
        public double Value
        {
            get => GetNumber("Value", 0);
            set => SetValue("Value", value);
        }
    }
}

namespace System.Silverlight.Presentation.Animation.Core { internal static class Placeholder { } }
namespace System.Silverlight.Presentation.Controls { internal static class Placeholder { } }
namespace System.Silverlight.Presentation.Shapes { internal static class Placeholder { } }
namespace System.Silverlight.Presentation.Media { internal static class Placeholder { } }
namespace System.Silverlight.Presentation.Media.Animation { internal static class Placeholder { } }
namespace System.Silverlight.Presentation.Documents { internal static class Placeholder { } }
