// Stand-in for the web browser with the Silverlight plug-in: it reads a page's markup from disk,
// does what ASP.NET AJAX's $create does for the page's one manager (constructs the client type on a
// DOM element, sets its properties by name, calls Initialize), then runs commands that stand for
// the user's mouse, the passing of time and the page's own script calls.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.DHTML;

namespace Browser
{
    public class Page
    {
        private double m_x;
        private double m_y;

        private Page(object manager)
        {
            Manager = manager;
        }

        /// <summary>The client object that the page's $create made.</summary>
        public object Manager { get; }

        /// <summary>The manager's plug-in (both toolkits' SLManager have a Plugin property).</summary>
        public SilverlightControl Plugin => (SilverlightControl)Manager.GetType().GetProperty("Plugin").GetValue(Manager);

        public ControlContent Content => Plugin.Content;

        /// <summary>Opens a page: runs its $create statement and drains the event loop.</summary>
        public static Page Open(string markupPath, TextWriter output)
        {
            var markup = File.ReadAllText(markupPath);
            var create = Regex.Match(markup, @"\$create\(\s*([\w.]+)\s*,\s*(\{.*?\})\s*,\s*null\s*,\s*null\s*,\s*\$get\(\s*[""'](\w+)[""']\s*\)\s*\)", RegexOptions.Singleline);
            if (!create.Success)
            {
                throw new InvalidDataException(markupPath + " has no $create(Type, {properties}, null, null, $get(\"id\")) statement.");
            }
            Window.Open(Path.GetDirectoryName(Path.GetFullPath(markupPath)), output);
            var type = Assembly.Load("Client").GetType(create.Groups[1].Value, true);
            var manager = (Sys.Component)Activator.CreateInstance(type, new DOMElement(create.Groups[3].Value));
            foreach (var property in JsonDocument.Parse(create.Groups[2].Value).RootElement.EnumerateObject())
            {
                var target = type.GetProperty(char.ToUpperInvariant(property.Name[0]) + property.Name.Substring(1));
                object value = property.Value.ValueKind == JsonValueKind.Number ? property.Value.GetDouble() : property.Value.GetString();
                target.SetValue(manager, Convert.ChangeType(value, target.PropertyType, CultureInfo.InvariantCulture));
            }
            manager.Initialize();
            Window.Drain();
            return new Page(manager);
        }

        /// <summary>Runs one command line, then drains the event loop; a failure is printed, not thrown.</summary>
        public void Execute(string line)
        {
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            try
            {
                Run(words[0], words.Skip(1).ToArray());
                Window.Drain();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Window.Output.WriteLine("error: " + e.Message);
            }
        }

        private void Run(string command, string[] args)
        {
            switch (command)
            {
                case "enter":
                    Mouse(InputEvent.MouseEnter, args[0]);
                    break;
                case "leave":
                    Mouse(InputEvent.MouseLeave, args[0]);
                    break;
                case "down":
                    Mouse(InputEvent.MouseLeftButtonDown, args[0]);
                    break;
                case "up":
                    Mouse(InputEvent.MouseLeftButtonUp, args[0]);
                    break;
                case "click":
                    Mouse(InputEvent.MouseEnter, args[0]);
                    Mouse(InputEvent.MouseLeftButtonDown, args[0]);
                    Mouse(InputEvent.MouseLeftButtonUp, args[0]);
                    break;
                case "move":
                    m_x = Number(args[1]);
                    m_y = Number(args[2]);
                    Mouse(InputEvent.MouseMove, args[0]);
                    break;
                case "wait":
                    Window.Wait(Number(args[0]));
                    break;
                case "call":
                    var method = Manager.GetType().GetMethod(args[0]) ?? throw new MissingMethodException(Manager.GetType().Name, args[0]);
                    var parameters = method.GetParameters();
                    method.Invoke(Manager, args.Skip(1).Select((a, i) => Convert.ChangeType(Number(a), parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
                    break;
                case "show":
                    var shown = args.Length > 0 ? Content.FindName(args[0]) : Content.Root;
                    shown.Show(Window.Output, "", null);
                    break;
                default:
                    throw new ArgumentException("unknown command '" + command + "'");
            }
        }

        private void Mouse(InputEvent kind, string name)
        {
            var element = Content.FindName(name) as UIElement ?? throw new ArgumentException("'" + name + "' is no UIElement");
            Content.Mouse(kind, element, m_x, m_y);
        }

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);
    }
}
