/*
 * Checks the scrolling toolkit on the scrolling sample page and on containers built inside the
 * tests. The page test drives arrow buttons, a draggable bar and page-flip buttons with timed
 * mouse commands, reading the scroll from the translate transform on the content's parent. The
 * other tests assemble a ScrollContainer from a 100 by 100 viewport canvas and a square content
 * canvas, attach scrollers through a ComposedScroller, and read ScrollX, ScrollY and the MaxScroll
 * limits directly. Elements are bound through Element instead of a name, and Initialize comes
 * after Plugin and Element are set.
 */
using System;
using System.Silverlight.Presentation;
using GARRITRO;
using Xunit;

namespace Tests
{
    public class ScrollingTests
    {
        private const string PagePath = "_04_Scrolling/Default.aspx";

        /// <summary>The scroll on one axis: the negated translation of the box that the container made around the content.</summary>
        private static double Scroll(Site site, string axis) =>
            -(axis == "X" ? Transform(site).X : Transform(site).Y);

        private static TranslateTransform Transform(Site site) => (TranslateTransform)((UIElement)site.Find("scrollContent").GetParent()).RenderTransform;

        [Fact]
        public void ScrollingPageScrollsByArrowsBarDragAndPageFlips()
        {
            var site = new Site(PagePath);
            // The bottom bar's 50 is the 200 track divided by the 800 / 200 ratio used below.
            Assert.Equal((50.0, 50.0), ((double)site.Value("bottomBar", "Width"), (double)site.Value("rightBar", "Height")));

            // Pressing left at zero leaves the scroll at 0, so scrolling stops at the start.
            site.Run("enter btnLeft", "down btnLeft", "wait 100", "up btnLeft");
            Assert.Equal(0.0, Scroll(site, "X"));

            // A press steps 5 at once; holding it for 100 ms and releasing brings the total to 25.
            site.Run("enter btnRight", "down btnRight");
            Assert.Equal(5.0, Scroll(site, "X"));
            site.Run("wait 100", "up btnRight", "wait 100");
            Assert.Equal(25.0, Scroll(site, "X"));
            // The bar's margins follow: 25 over the content-to-track ratio 800 / 200.
            Assert.Equal((6.25, 50.0), ((double)site.Value("bottomBar", "Canvas.Left"), (double)site.Value("bottomBar", "Width")));

            // Only the move made while pressed drags the bar: 10 of bar travel times the ratio 4
            // adds 40, so 25 + 40 = 65; the move after the release adds nothing.
            site.Run("move bottomBar 50 200", "down bottomBar", "move bottomBar 60 200", "up bottomBar", "move bottomBar 70 200");
            Assert.Equal(65.0, Scroll(site, "X"));

            site.Run("enter btnDown", "down btnDown", "wait 50", "up btnDown");
            // On the vertical axis 15 of scroll shows as 5 on the right bar, a ratio of 3.
            Assert.Equal(15.0, Scroll(site, "Y"));
            Assert.Equal(5.0, site.Value("rightBar", "Canvas.Top"));

            site.Run("click pageRight", "click pageDown");
            // Flips land on whole pages: from 65 the next page on X is 200, and from 15 the next
            // on Y is 150.
            Assert.Equal((200.0, 150.0), (Scroll(site, "X"), Scroll(site, "Y")));

            site.Run("enter btnRight", "down btnRight", "wait 5000", "up btnRight");
            // Holding right for 5 s runs into the limit, 800 of content less the 200 viewport.
            Assert.Equal(600.0, Scroll(site, "X"));
        }

        private static Button NewButton(Site site, string name)
        {
            site.AddCanvas("<Canvas x:Name='" + name + "' />");
            var button = new Button { Plugin = site.Plugin, Element = (UIElement)site.Find(name) };
            button.Initialize();
            return button;
        }

        /// <summary>
        /// The content canvas sits inside an unnamed wrapper canvas; scroller may be null, as the
        /// limits test shows.
        /// </summary>
        private static ScrollContainer NewContainer(Site site, string name, int contentSize, IScroller scroller)
        {
            site.AddCanvas("<Canvas x:Name='" + name + "' Width='100' Height='100' />");
            site.AddCanvas("<Canvas><Canvas x:Name='" + name + "Content' Width='" + contentSize + "' Height='" + contentSize + "' /></Canvas>");
            var content = new AgBehavior { Plugin = site.Plugin, Element = (UIElement)site.Find(name + "Content") };
            content.Initialize();
            var container = new ScrollContainer { Plugin = site.Plugin, Element = (UIElement)site.Find(name), Content = content, Scroller = scroller };
            container.Initialize();
            return container;
        }

        [Fact]
        public void PageFlipsTargetWholePagesRoundingHalvesUp()
        {
            var site = new Site(PagePath);
            var horizontal = new HorizontalPageFlipScroller { LeftButton = NewButton(site, "l"), RightButton = NewButton(site, "r") };
            var vertical = new VerticalPageFlipScroller { TopButton = NewButton(site, "t"), BottomButton = NewButton(site, "b") };
            // Content 350 in a 100 viewport: MaxScroll 250, which is 2.5 pages, rounded up to 3.
            var container = NewContainer(site, "pf", 350, new ComposedScroller { Scrollers = new IScroller[] { horizontal, vertical } });

            // 50 is half a page, which rounds up to page 1, so the next page is 2, at 200; then
            // page 3 at 300, where further right clicks stop.
            container.ScrollX = 50;
            site.Run("click r");
            Assert.Equal(200.0, container.ScrollX);
            site.Run("click r");
            Assert.Equal(300.0, container.ScrollX);
            site.Run("click r");
            Assert.Equal(300.0, container.ScrollX);
            site.Run("click l");
            Assert.Equal(200.0, container.ScrollX);
            container.ScrollX = 0;
            site.Run("click l");
            Assert.Equal(0.0, container.ScrollX);
            site.Run("click r");
            Assert.Equal(100.0, container.ScrollX);

            // The same rule holds vertically, and from 250 (2.5 pages, rounded to 3) the top flip
            // goes back to page 2, at 200.
            container.ScrollY = 50;
            site.Run("click b");
            Assert.Equal(200.0, container.ScrollY);
            container.ScrollY = 250;
            site.Run("click t");
            Assert.Equal(200.0, container.ScrollY);
            site.Run("click b", "click b");
            Assert.Equal(300.0, container.ScrollY);

            // Content 140 in a 100 viewport: under half a page to scroll, so no page to flip to.
            var fit = NewContainer(site, "fit", 140, new ComposedScroller { Scrollers = new IScroller[] {
                new HorizontalPageFlipScroller { RightButton = NewButton(site, "r2") }, new VerticalPageFlipScroller { BottomButton = NewButton(site, "b2") } } });
            site.Run("click r2", "click b2");
            Assert.Equal((0.0, 0.0), (fit.ScrollX, fit.ScrollY));
        }

        [Fact]
        public void ScrollContainerLimitsAndContentRule()
        {
            var site = new Site(PagePath);
            // Content smaller than the viewport gives zero, never a negative limit; a null
            // scroller is accepted.
            var small = NewContainer(site, "small", 60, null);
            Assert.Equal((0.0, 0.0), (small.MaxScrollX, small.MaxScrollY));

            var large = NewContainer(site, "large", 180, null);
            Assert.Equal((80.0, 80.0), (large.MaxScrollX, large.MaxScrollY));
            // The limit follows a later content resize: 400 - 100 = 300.
            large.Content.Width = 400;
            Assert.Equal(300.0, large.MaxScrollX);

            // Content is fixed once the container is initialized, even when the new value is
            // another container's initialized content.
            var error = Assert.Throws<InvalidOperationException>(() => large.Content = small.Content);
            Assert.Equal("Content property cannot be set after initialization", error.Message);
        }
    }
}
