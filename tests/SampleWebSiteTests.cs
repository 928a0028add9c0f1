using System;
using System.Silverlight.Presentation;
using Xunit;
using Toolkit = SilverlightControlToolkit;

namespace Tests
{
    public class SampleWebSiteTests
    {
        private const string DefaultPage = "SilverlightControlToolkit.SampleWebSite/_Default.aspx";

        /// <summary>
        /// Unboxes the property value straight to double, so it only suits numeric properties; an
        /// unset property that reads as null makes the cast throw.
        /// </summary>
        private static double Number(Site site, string name, string property) => (double)site.Value(name, property);

        [Fact]
        public void DefaultPageButtonsToggleAndListsReportToTheDebugText()
        {
            var site = new Site(DefaultPage);
            // Read before any click, so the later layout checks compare against the grid's width
            // as it was laid out on load.
            double gridWidth = Number(site, "GridSample", "Width");

            // Pressed elsewhere and released over a button: no click, no toggle.
            site.Run("down txtDebug", "enter MyButton1", "up MyButton1", "down txtDebug", "enter ToggleButton", "up ToggleButton");
            // An empty string means no handler wrote to txtDebug at all, neither a click nor a
            // toggle report.
            Assert.Equal("", site.Value("txtDebug", "Text"));

            // A click is a full press and release over the element; this one click both writes the
            // debug text and rearranges the layout checked below.
            site.Run("click MyButton1");
            Assert.Equal("Click ! MyButton1", site.Value("txtDebug", "Text"));
            Assert.Equal(200.0, site.Value("StackPanelTest", "Width"));
            Assert.Equal(200.0, site.Value("StackItem2", "Width"));
            // The centre panel now lies along the top; the left one fills the centre.
            Assert.Equal((0.0, 3.0, gridWidth), (Number(site, "GdCenter", "Canvas.Left"), Number(site, "GdCenter", "Canvas.Top"), Number(site, "GdCenter", "Width")));
            // GdLeft starts at the left edge and spans the whole grid width read before the click.
            Assert.Equal((0.0, gridWidth), (Number(site, "GdLeft", "Canvas.Left"), Number(site, "GdLeft", "Width")));

            // The toggle button reports its new state on each click, so a second click brings it
            // back to unpushed.
            site.Run("click ToggleButton");
            Assert.Equal("Pushed !", site.Value("txtDebug", "Text"));
            site.Run("click ToggleButton");
            Assert.Equal("UnPushed !", site.Value("txtDebug", "Text"));

            // After both clicks the list names only Radio2, while the check boxes below keep every
            // checked box.
            site.Run("click Radio1", "click Radio2");
            Assert.Equal("Radio2;", site.Value("txtDebug", "Text"));
            // blueSel reached the first gradient stop of the entered radio's inner fill.
            Assert.Contains("GradientStops: - GradientStop Color=#FF8E9DC7 Offset=0", site.Run("show Radio2_ellispeInner"));

            // Boxes are listed in click order, not index order, each followed by a semicolon.
            site.Run("click Check0", "click Check3", "click Check2");
            Assert.Equal("Check0;Check3;Check2;", site.Value("txtDebug", "Text"));
        }

        [Fact]
        public void ScrollingPageFlipsPagesOnBothAxes()
        {
            var site = new Site("SilverlightControlToolkit.SampleWebSite/Scrolling.aspx");
            // The content's parent carries the scroll as a TranslateTransform; the transform is
            // read once and its X and Y are checked after each flip.
            var box = (TranslateTransform)((UIElement)site.Find("Content").GetParent()).RenderTransform;

            // One right flip and one bottom flip move by a page on each axis, to -200 and -150;
            // the left and top flips return both to zero.
            site.Run("click Right", "click Bottom");
            Assert.Equal((-200.0, -150.0), (box.X, box.Y));
            site.Run("click Left", "click Top");
            Assert.Equal((0.0, 0.0), (box.X, box.Y));
        }

        /// <summary>
        /// Adds an empty named canvas to the scene's root and binds a toolkit button to it by name,
        /// so the canvas has to exist before Initialize runs.
        /// </summary>
        private static Toolkit.Button NewButton(Site site, string name)
        {
            site.AddCanvas("<Canvas x:Name='" + name + "' />");
            var button = new Toolkit.Button { Plugin = site.Plugin, ElementName = name };
            button.Initialize();
            return button;
        }

        [Fact]
        public void FlipsStayWithinContentThatFitsAndALostReleaseLeavesNoRepeat()
        {
            var site = new Site("SilverlightControlToolkit.SampleWebSite/Scrolling.aspx");
            var bar = new Toolkit.HorizontalScrollBar { PlusBtn = NewButton(site, "plus") };
            var flips = new Toolkit.IScroller[] {
                new Toolkit.HorizontalPageFlipScroller { RightButton = NewButton(site, "r") },
                new Toolkit.VerticalPageFlipScroller { BottomButton = NewButton(site, "b") }, bar };
            // Content 140 in a 100 viewport overhangs by less than half a page: no page to flip to.
            site.AddCanvas("<Canvas x:Name='fit' Width='100' Height='100' />");
            site.AddCanvas("<Canvas><Canvas x:Name='fitContent' Width='140' Height='140' /></Canvas>");
            var content = new Toolkit.AgBehavior { Plugin = site.Plugin, ElementName = "fitContent" };
            content.Initialize();
            // The ComposedScroller lets the two flip scrollers and the bar act on this one
            // container.
            var container = new Toolkit.ScrollContainer { Plugin = site.Plugin, ElementName = "fit", Content = content,
                Scroller = new Toolkit.ComposedScroller { Scrollers = flips } };
            container.Initialize();

            site.Run("click r", "click b");
            Assert.Equal((0.0, 0.0), (container.ScrollX, container.ScrollY));

            // The first press's release never arrived (let go outside the plug-in); the next release stops the repeat.
            site.Run("enter plus", "down plus", "down plus", "up plus", "wait 100");
            // ScrollX is still 10 after the 100 ms wait, so the single up stopped the repeat even
            // though two downs came before it.
            Assert.Equal(10.0, container.ScrollX);
        }

        /// <summary>
        /// Applies namedValues as pairs, a name at each even index and its value at the next,
        /// before Initialize, then registers the behavior with Sys.Application; an unpaired last
        /// name indexes past the end of the array.
        /// </summary>
        private static Toolkit.AgBehavior Registered(Site site, string name, params object[] namedValues)
        {
            var behavior = new Toolkit.AgBehavior { Plugin = site.Plugin, ElementName = name };
            for (int i = 0; i < namedValues.Length; i += 2)
            {
                behavior.SetNamedValue((string)namedValues[i], namedValues[i + 1]);
            }
            behavior.Initialize();
            Sys.Application.AddComponent(behavior);
            return behavior;
        }

        [Fact]
        public void GridAlignsRegisteredChildrenAndRefusesOthers()
        {
            var site = new Site(DefaultPage);
            site.AddCanvas("<Canvas x:Name='g' Width='200' Height='100'><Rectangle x:Name='a' Width='40' Height='20' /><Rectangle x:Name='b' Width='40' Height='20' /><Rectangle x:Name='c' /></Canvas>");
            Registered(site, "a", Toolkit.Grid.HorizontalAlignment, Toolkit.HorizontalAlignment.Center, Toolkit.Grid.VerticalAlignment, Toolkit.VerticalAlignment.Bottom,
                Toolkit.Grid.MarginLeft, 20, Toolkit.Grid.MarginBottom, 4);
            Registered(site, "b", Toolkit.Grid.HorizontalAlignment, Toolkit.HorizontalAlignment.Right, Toolkit.Grid.VerticalAlignment, Toolkit.VerticalAlignment.Top,
                Toolkit.Grid.MarginRight, 10, Toolkit.Grid.MarginTop, 6);
            Registered(site, "c", Toolkit.Grid.MarginLeft, 10, Toolkit.Grid.MarginRight, 30);
            var grid = new Toolkit.Grid { Plugin = site.Plugin, ElementName = "g" };
            grid.Initialize();

            // Centred: (200 - 40) / 2 + margin 20 = 100; bottom: 100 - 20 - margin 4 = 76.
            Assert.Equal((100.0, 76.0), (Number(site, "a", "Canvas.Left"), Number(site, "a", "Canvas.Top")));
            // Right: 200 - 40 - margin 10 = 150; top is the margin 6.
            Assert.Equal((150.0, 6.0), (Number(site, "b", "Canvas.Left"), Number(site, "b", "Canvas.Top")));
            // With no alignment, c stretches between its margins, 200 - 10 - 30 = 160 wide, and
            // fills the full 100 of height.
            Assert.Equal((10.0, 160.0, 100.0), (Number(site, "c", "Canvas.Left"), Number(site, "c", "Width"), Number(site, "c", "Height")));
            // Setting Width lays the children out again: b moves to 300 - 40 - 10 = 250 and c
            // widens to 300 - 10 - 30 = 260.
            grid.Width = 300;
            Assert.Equal((250.0, 260.0), (Number(site, "b", "Canvas.Left"), Number(site, "c", "Width")));

            // An element added without an AgBehavior is refused, with the message compared exactly
            // as the code words it.
            var error = Assert.Throws<InvalidOperationException>(() => grid.AddUIElement((UIElement)site.Content.CreateFromXaml("<Rectangle Name='loose' />")));
            Assert.Equal("A grid cannot contains UIElements without attached AgBehavior", error.Message);
        }

        [Fact]
        public void StackPanelStacksVisibleChildrenBothWays()
        {
            var site = new Site(DefaultPage);
            site.AddCanvas("<Canvas x:Name='v' Width='50'><Rectangle x:Name='v0' Height='20' /><Rectangle Height='5' Visibility='Collapsed' /><Rectangle x:Name='v2' Height='30' /></Canvas>");
            site.AddCanvas("<Canvas x:Name='h' Height='40'><Rectangle x:Name='h0' Width='30' /><Rectangle x:Name='h1' Width='50' /></Canvas>");
            Registered(site, "v2");
            new Toolkit.StackPanel { Plugin = site.Plugin, ElementName = "v" }.Initialize();
            var horizontal = new Toolkit.StackPanel { Plugin = site.Plugin, ElementName = "h", Orientation = Toolkit.Orientation.Horizontal, SizeToContent = false };
            horizontal.Initialize();

            // The collapsed rectangle takes no space, so v2 starts at v0's 20, takes the panel's
            // width, and the panel grows to 20 + 30 = 50; v0 stacks without being registered.
            Assert.Equal((20.0, 50.0, 50.0), (Number(site, "v2", "Canvas.Top"), Number(site, "v2", "Width"), Number(site, "v", "Height")));
            // Horizontally h1 follows h0's 30 and takes the panel's height, and with SizeToContent
            // false the panel's Width stays unset.
            Assert.Equal((30.0, 40.0), (Number(site, "h1", "Canvas.Left"), Number(site, "h1", "Height")));
            Assert.Null(site.Value("h", "Width"));
        }

        [Fact]
        public void BehaviorWithoutOrWithAnUnknownElementNameFails()
        {
            var site = new Site(DefaultPage);
            var missing = new Toolkit.AgBehavior { Plugin = site.Plugin };
            Assert.Equal("ElementName property not set", Assert.Throws<InvalidOperationException>(missing.Initialize).Message);

            var unknown = new Toolkit.AgBehavior { Plugin = site.Plugin, ElementName = "NoSuchElement" };
            // On .NET the ArgumentException message carries a parameter suffix, so only the text
            // before " (" is compared; the failed call also leaves IsInitialized false.
            var error = Assert.Throws<ArgumentException>(unknown.Initialize);
            Assert.Equal(("elementName", "Element name does not exist in xaml file"), (error.ParamName, error.Message.Split(" (")[0]));
            Assert.False(unknown.IsInitialized);
        }
    }
}
