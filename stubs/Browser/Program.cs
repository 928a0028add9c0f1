// The browser stand-in's command line: dotnet run --project stubs/Browser -- PAGE.aspx, then one
// command a line on standard input (enter, leave, down, up, click, move, wait, call, show).
using System;
using System.Globalization;

namespace Browser
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Browser PAGE.aspx < commands");
                return 2;
            }
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var page = Page.Open(args[0], Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                page.Execute(line);
            }
            return 0;
        }
    }
}
