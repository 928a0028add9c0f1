using System;
using System.IO;
using System.Silverlight;
using System.Silverlight.Presentation;
using Browser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Opens the sample pages through the browser stand-in, as a user's browser would.</summary>
    public sealed class Site
    {
        private readonly StringWriter m_output = new StringWriter();

        public Site(string page)
        {
            Page = Page.Open(Path.Combine(Root, page), m_output);
        }

        /// <summary>The checkout's root folder.</summary>
        public static string Root
        {
            get
            {
                var root = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "README.md")))
                {
                    root = Path.GetDirectoryName(root);
                }
                return root;
            }
        }

        public Page Page { get; }

        public ControlContent Content => Page.Content;

        public SilverlightControl Plugin => Page.Plugin;

        public string Output => m_output.ToString();

        /// <summary>Runs browser commands, one a line, and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            int start = m_output.GetStringBuilder().Length;
            foreach (var command in commands)
            {
                Page.Execute(command);
            }
            return m_output.ToString().Substring(start);
        }

        public DependencyObject Find(string name) => Content.FindName(name);

        public object Value(string name, string property) => Find(name).GetValue(property);

        /// <summary>A new canvas named NAME, made from XAML and added to the scene's root.</summary>
        public Canvas AddCanvas(string xaml)
        {
            var canvas = (Canvas)Content.CreateFromXaml(xaml.Replace("<Canvas ", "<Canvas xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' "));
            Content.Root.Children.Add(canvas);
            return canvas;
        }
    }
}
