/*
 * Tests the layout sample page and layout behaviours on canvases added for each test: Grid
 * alignment and margins, StackPanel stacking, FlowPanel wrapping, and size events shared by
 * behaviours on one element. Children get their layout settings as named values on an AgBehavior,
 * and the checks read Canvas.Left, Canvas.Top, Width and Height back as doubles. The last test
 * checks the messages Initialize throws when a behaviour is misused.
 */
using System;
using System.Silverlight.Presentation;
using GARRITRO;
using Xunit;

namespace Tests
{
    public class LayoutTests
    {
        private const string PagePath = "_03_layout/Default.aspx";

        /// <summary>
        /// The cast fails on an unset property, which reads null; tests that expect null use Value
        /// directly.
        /// </summary>
        private static double Number(Site site, string name, string property) => (double)site.Value(name, property);

        /// <summary>
        /// Centred means half the spare room on each side; e.g. a 60-high button with a 20-high
        /// caption puts the caption's Canvas.Top at 20. Compared to 6 decimal places.
        /// </summary>
        private static void AssertCentred(Site site, string button)
        {
            var caption = (TextBlock)site.Find(button + "_text");
            Assert.Equal((Number(site, button, "Width") - caption.ActualWidth) / 2, Number(site, button + "_text", "Canvas.Left"), 6);
            Assert.Equal((Number(site, button, "Height") - caption.ActualHeight) / 2, Number(site, button + "_text", "Canvas.Top"), 6);
        }

        [Fact]
        public void LayoutPageCentresStacksFlowsAndLoadsTheAlignmentTemplates()
        {
            var site = new Site(PagePath);
            AssertCentred(site, "buttonOk");
            AssertCentred(site, "buttonCancel");

            site.Run("call ChangeCancelBtnSize 60");
            Assert.Equal(60.0, site.Value("buttonCancel", "Height"));
            AssertCentred(site, "buttonCancel");

            // Every stack item left in takes the width 300 and sits right under the one before;
            // stackItem2 never gets a Width.
            site.Run("call ChangeStackPanelSize 300");
            double top = 0;
            foreach (var name in new[] { "stackItem0", "stackItem1", "stackItem3" })
            {
                Assert.Equal(300.0, site.Value(name, "Width"));
                Assert.Equal(top, site.Value(name, "Canvas.Top"));
                top += Number(site, name, "Height");
            }
            Assert.Null(site.Value("stackItem2", "Width"));

            // Each tag's random font size stays within 6 to 15, and its right edge within the
            // cloud's 200.
            site.Run("call RandomTagSizes");
            var tags = ((Canvas)site.Find("tagCloud")).Children;
            for (int i = 0; i < tags.Count; i++)
            {
                var tag = (TextBlock)tags.GetItem(i);
                Assert.InRange(tag.FontSize, 6, 15);
                Assert.True((double)tag.GetValue("Canvas.Left") + tag.ActualWidth <= 200, tag.Name + " passes the cloud's width");
            }

            // The templates have arrived: the loading indicator is hidden.
            Assert.Equal(Visibility.Collapsed, ((UIElement)site.Find("loadingPanel")).Visibility);
            site.Run("click alignCenter");
            Assert.Equal("#FF4682B4", ((System.Silverlight.DependencyObject)site.Value("alignCenter_bg", "Fill")).GetValue("Color"));
        }

        /// <summary>
        /// Attaches a plain AgBehavior to the named element, setting namedValues as (name, value)
        /// pairs before Initialize, so the array must hold an even count.
        /// </summary>
        private static AgBehavior Child(Site site, string name, params object[] namedValues)
        {
            var behavior = new AgBehavior { Plugin = site.Plugin, Element = (UIElement)site.Find(name) };
            for (int i = 0; i < namedValues.Length; i += 2)
            {
                behavior.SetNamedValue((string)namedValues[i], namedValues[i + 1]);
            }
            behavior.Initialize();
            return behavior;
        }

        /// <summary>
        /// Attaches a layout manager of type T to the named canvas and initializes it, which lays
        /// out its children at once.
        /// </summary>
        private static T Panel<T>(Site site, string name) where T : AgLayoutManager, new()
        {
            var panel = new T { Plugin = site.Plugin, Element = (UIElement)site.Find(name) };
            panel.Initialize();
            return panel;
        }

        [Fact]
        public void GridAlignsWithMarginsAndFollowsSizeValueAndSuspension()
        {
            var site = new Site(PagePath);
            site.AddCanvas("<Canvas x:Name='g' Width='200' Height='100'><Rectangle x:Name='a' Width='40' Height='20' />"
                + "<Rectangle x:Name='b' Width='40' Height='20' /><Rectangle x:Name='c' Width='40' Height='20' /><Rectangle x:Name='d' /></Canvas>");
            var a = Child(site, "a", Grid.HorizontalAlignment, HorizontalAlignment.Left, Grid.VerticalAlignment, VerticalAlignment.Top, Grid.MarginLeft, 5, Grid.MarginTop, 7);
            Child(site, "b", Grid.HorizontalAlignment, HorizontalAlignment.Right, Grid.VerticalAlignment, VerticalAlignment.Bottom, Grid.MarginRight, 10, Grid.MarginBottom, 4);
            Child(site, "c", Grid.HorizontalAlignment, HorizontalAlignment.Center, Grid.VerticalAlignment, VerticalAlignment.Center,
                Grid.MarginLeft, 30, Grid.MarginRight, 10, Grid.MarginBottom, 10);
            Child(site, "d", Grid.MarginLeft, 10, Grid.MarginRight, 20, Grid.MarginTop, 5, Grid.MarginBottom, 5);
            var grid = Panel<Grid>(site, "g");

            Assert.Equal((5.0, 7.0), (Number(site, "a", "Canvas.Left"), Number(site, "a", "Canvas.Top")));
            // Worked: b, right and bottom, is 200-40-10 = 150 and 100-20-4 = 76; c, centred, is
            // (200-40)/2+30-10 = 100 and (100-20)/2-10 = 30; d, with no alignment set, stretches
            // to 200-10-20 = 170 by 100-5-5 = 90.
            Assert.Equal((150.0, 76.0), (Number(site, "b", "Canvas.Left"), Number(site, "b", "Canvas.Top")));
            Assert.Equal((100.0, 30.0), (Number(site, "c", "Canvas.Left"), Number(site, "c", "Canvas.Top")));
            Assert.Equal((10.0, 5.0, 170.0, 90.0), (Number(site, "d", "Canvas.Left"), Number(site, "d", "Canvas.Top"), Number(site, "d", "Width"), Number(site, "d", "Height")));

            // Widening the grid lays it out again: b moves to 300-40-10 = 250 and d stretches to
            // 270.
            grid.Width = 300;
            Assert.Equal(250.0, site.Value("b", "Canvas.Left"));
            Assert.Equal(270.0, site.Value("d", "Width"));

            int changes = 0;
            a.add_namedValueChanged((sender, args) => changes += args.Name == Grid.MarginLeft ? 1 : 0);
            // Setting the same value twice raises namedValueChanged only once, and a moves to 9.
            a.SetNamedValue(Grid.MarginLeft, 9.0);
            a.SetNamedValue(Grid.MarginLeft, 9.0);
            Assert.Equal(9.0, site.Value("a", "Canvas.Left"));
            Assert.Equal(1, changes);

            // While suspended, neither the margin nor the width change moves anything;
            // ResumeLayout applies both: a to 20, b to 400-40-10 = 350.
            grid.SuspendLayout();
            a.SetNamedValue(Grid.MarginLeft, 20);
            grid.Width = 400;
            Assert.Equal(9.0, site.Value("a", "Canvas.Left"));
            Assert.Equal(250.0, site.Value("b", "Canvas.Left"));
            grid.ResumeLayout();
            Assert.Equal(20.0, site.Value("a", "Canvas.Left"));
            Assert.Equal(350.0, site.Value("b", "Canvas.Left"));
        }

        [Fact]
        public void StackPanelStacksBothWaysSkipsCollapsedAndSizesToContent()
        {
            var site = new Site(PagePath);
            site.AddCanvas("<Canvas x:Name='v' Width='50'><Rectangle x:Name='v0' Height='20' /><Rectangle x:Name='v1' Height='5' Visibility='Collapsed' /><Rectangle x:Name='v2' Height='30' /></Canvas>");
            site.AddCanvas("<Canvas x:Name='h' Height='40'><Rectangle x:Name='h0' Width='30' /><Rectangle x:Name='h1' Width='50' /></Canvas>");
            // v, 50 wide, skips the collapsed v1: v0 at 0, v2 at 20, height 20+30 = 50, and v2
            // stretched to 50 wide. h lays 30+50 = 80 across and stretches its children to its
            // height 40.
            Panel<StackPanel>(site, "v");
            var horizontal = new StackPanel { Plugin = site.Plugin, Element = (UIElement)site.Find("h"), Orientation = Orientation.Horizontal };
            horizontal.Initialize();

            Assert.Equal((0.0, 20.0, 50.0), (Number(site, "v0", "Canvas.Top"), Number(site, "v2", "Canvas.Top"), Number(site, "v", "Height")));
            Assert.Equal(50.0, site.Value("v2", "Width"));
            Assert.Null(site.Value("v1", "Width"));
            Assert.Equal((0.0, 30.0, 80.0), (Number(site, "h0", "Canvas.Left"), Number(site, "h1", "Canvas.Left"), Number(site, "h", "Width")));
            Assert.Equal(40.0, site.Value("h1", "Height"));

            // With SizeToContent off, Width keeps the set 10 instead of the content's 80, while a
            // new Height still stretches the children.
            horizontal.SizeToContent = false;
            horizontal.Width = 10;
            horizontal.Height = 60;
            Assert.Equal(10.0, site.Value("h", "Width"));
            Assert.Equal(60.0, site.Value("h0", "Height"));
        }

        [Fact]
        public void LayoutManagersLayOutAgainWhenChildrenComeAndGo()
        {
            var site = new Site(PagePath);
            site.AddCanvas("<Canvas x:Name='s' Width='50'><Rectangle x:Name='a' Height='20' /><Rectangle x:Name='b' Height='30' /></Canvas>");
            var stack = Panel<StackPanel>(site, "s");
            UIElement New(string xaml) => (UIElement)site.Content.CreateFromXaml(xaml);

            // c goes under a and b at 20+30 = 50, takes the panel's width of 50, and the panel
            // grows to 60.
            stack.AddUIElement(New("<Rectangle Name='c' Height='10' />"));
            Assert.Equal((50.0, 50.0, 60.0), (Number(site, "c", "Canvas.Top"), Number(site, "c", "Width"), Number(site, "s", "Height")));

            // d inserted first pushes a down to 5 and the height to 65.
            stack.InsertUIElementAt(New("<Rectangle Name='d' Height='5' />"), 0);
            Assert.Equal((0.0, 5.0, 65.0), (Number(site, "d", "Canvas.Top"), Number(site, "a", "Canvas.Top"), Number(site, "s", "Height")));

            // Without a, d(5), b(30) and c(10) stack to 45; RemoveAt(0) then drops d, leaving b at
            // 0 and 40 in all.
            stack.RemoveUIElement((UIElement)site.Find("a"));
            Assert.Equal((5.0, 45.0), (Number(site, "b", "Canvas.Top"), Number(site, "s", "Height")));

            stack.RemoveAt(0);
            Assert.Equal((0.0, 40.0), (Number(site, "b", "Canvas.Top"), Number(site, "s", "Height")));

            // A child's own size change lays the panel out again.
            ((AgBehavior)AgBehavior.FindBehaviorByUIElement((UIElement)site.Find("b"))).Height = 35;
            // b at 35 moves c to 35 and the panel to 35+10 = 45.
            Assert.Equal((35.0, 45.0), (Number(site, "c", "Canvas.Top"), Number(site, "s", "Height")));
        }

        [Fact]
        public void FlowPanelWrapsRowsAndShrinksWideChildren()
        {
            var site = new Site(PagePath);
            site.AddCanvas("<Canvas x:Name='f' Width='100'><Rectangle x:Name='f0' Width='40' Height='10' /><Rectangle x:Name='f1' Width='40' Height='20' />"
                + "<Rectangle x:Name='f2' Width='40' Height='10' /><Rectangle x:Name='f3' Width='150' Height='10' /></Canvas>");
            // With width 100, f0 and f1 fill row one (40+40, 20 high); f2 would end at 120, so it
            // wraps to (0, 20).
            Panel<FlowPanel>(site, "f");

            Assert.Equal((40.0, 0.0), (Number(site, "f1", "Canvas.Left"), Number(site, "f1", "Canvas.Top")));
            Assert.Equal((0.0, 20.0), (Number(site, "f2", "Canvas.Left"), Number(site, "f2", "Canvas.Top")));
            // f2 starts the second row, 10 high, so f3 wraps below it; the last row counts in the height.
            Assert.Equal((0.0, 30.0, 100.0), (Number(site, "f3", "Canvas.Left"), Number(site, "f3", "Canvas.Top"), Number(site, "f3", "Width")));
            Assert.Equal(40.0, site.Value("f", "Height"));
        }

        [Fact]
        public void TwoBehaviorsOnOneElementBothGetItsSizeEvents()
        {
            var site = new Site(PagePath);
            site.AddCanvas("<Canvas x:Name='m' Width='10' Height='10' />");
            // Both behaviours sit on m and share one MultiBehavior, so a width change made through
            // first still reaches second's widthChanged handler, each handler firing once.
            var first = Child(site, "m");
            var second = Child(site, "m");
            int firstEvents = 0, secondEvents = 0;
            first.add_heightChanged((sender, args) => firstEvents++);
            second.add_widthChanged((sender, args) => secondEvents++);

            first.Height = 50;
            first.Width = 20;
            Assert.Equal((1, 1), (firstEvents, secondEvents));
            Assert.Same(first.MultiBehavior, second.MultiBehavior);
        }

        [Fact]
        public void BehaviorMistakesFailWithTheCodesOwnMessages()
        {
            var site = new Site(PagePath);
            // A StackPanel on stackItem0, a behaviour with no element and one with no plugin each
            // make Initialize throw InvalidOperationException with these messages.
            var notCanvas = new StackPanel { Plugin = site.Plugin, Element = (UIElement)site.Find("stackItem0") };
            Assert.Equal("Xaml element attached to this behavior must be a Canvas", Assert.Throws<InvalidOperationException>(notCanvas.Initialize).Message);

            var noElement = new AgBehavior { Plugin = site.Plugin };
            Assert.Equal("The behavior host element is null", Assert.Throws<InvalidOperationException>(noElement.Initialize).Message);

            var noPlugin = new AgBehavior { Element = (UIElement)site.Find("stackItem1") };
            Assert.Equal("AgComponent Plugin property not set.", Assert.Throws<InvalidOperationException>(noPlugin.Initialize).Message);
        }
    }
}
