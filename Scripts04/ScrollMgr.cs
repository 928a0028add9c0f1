/*
 * When the Silverlight plugin finishes loading, the manager downloads a zip of XAML templates and,
 * once it arrives, wires named elements of the plugin's content into a scrolling control. Each
 * named element is wrapped in a Button or Grid object that gets the plugin, its element and, for
 * buttons, four mouse-state templates read from the zip, and is then initialized. The buttons and
 * grids are grouped into two scroll bars and two page-flip scrollers. These are combined into one
 * ComposedScroller and handed, with the wrapped content element, to a ScrollContainer. All of this
 * setup runs inside the download's Completed handler, so nothing is built until the archive has
 * arrived.
 */
using System;
using GARRITRO;
using System.DHTML;
using Sys;
using System.Silverlight.Presentation;
using System.Silverlight;

namespace Scripts04
{
    /// <summary>
    /// A manager for one plugin host that overrides only the plugin-loaded hook and keeps no fields
    /// of its own.
    /// </summary>
    public class ScrollMgr : SLManager
    {
        /// <summary>
        /// Passes the host DOM element straight to the base class.
        /// </summary>
        public ScrollMgr(DOMElement host) : base(host) { }

        /// <summary>
        /// Creates a downloader through the plugin and registers the completion handler before
        /// calling Open and Send, so the handler is in place before any completion can be raised.
        /// </summary>
        public override void OnSilverlightLoaded(SilverlightControl slControl, object args)
        {
            // The anonymous handler below captures both downloader and slControl, which is how it
            // can later read files from the zip and look up elements by name.
            Downloader downloader = (Downloader)slControl.CreateObject("downloader");

            downloader.AddEventListener(DownloaderEvent.Completed,
                new Sys.EventHandler(delegate(object sender, Sys.EventArgs e)
                {
                    // Every FindName call below searches this content tree, so the names used must
                    // match names in the loaded XAML.
                    ControlContent content = slControl.Content;

                    ComposedScroller scroller = new ComposedScroller();

                    // Read button templates.
                    string btnDownXaml = downloader.GetResponseText("ButtonDown.xaml");
                    // GetResponseText with a part name reads one file out of the downloaded zip,
                    // so all four template files must be present in Templates.zip.
                    string btnUpXaml = downloader.GetResponseText("ButtonUp.xaml");
                    string btnEnterXaml = downloader.GetResponseText("ButtonEnter.xaml");
                    string btnLeaveXaml = downloader.GetResponseText("ButtonLeave.xaml");

                    // Create buttons.
                    Button btnLeft = new Button();
                    // Every button follows the same order: plugin, element and all four templates
                    // are set first, and Initialize is called last.
                    btnLeft.Plugin = slControl;
                    btnLeft.Element = (UIElement)content.FindName("btnLeft");
                    btnLeft.MouseDownTemplate = btnDownXaml;
                    btnLeft.MouseEnterTemplate = btnEnterXaml;
                    btnLeft.MouseLeaveTemplate = btnLeaveXaml;
                    btnLeft.MouseUpTemplate = btnUpXaml;
                    btnLeft.Initialize();

                    // The page buttons share the same four template strings as the arrow buttons,
                    // so every button here gets the same look for each mouse state.
                    Button pageLeft = new Button();
                    pageLeft.Plugin = slControl;
                    pageLeft.Element = (UIElement)content.FindName("pageLeft");
                    pageLeft.MouseDownTemplate = btnDownXaml;
                    pageLeft.MouseEnterTemplate = btnEnterXaml;
                    pageLeft.MouseLeaveTemplate = btnLeaveXaml;
                    pageLeft.MouseUpTemplate = btnUpXaml;
                    pageLeft.Initialize();

                    Button btnRight = new Button();
                    btnRight.Plugin = slControl;
                    btnRight.Element = (UIElement)content.FindName("btnRight");
                    btnRight.MouseDownTemplate = btnDownXaml;
                    btnRight.MouseEnterTemplate = btnEnterXaml;
                    btnRight.MouseLeaveTemplate = btnLeaveXaml;
                    btnRight.MouseUpTemplate = btnUpXaml;
                    btnRight.Initialize();

                    Button pageRight = new Button();
                    pageRight.Plugin = slControl;
                    pageRight.Element = (UIElement)content.FindName("pageRight");
                    pageRight.MouseDownTemplate = btnDownXaml;
                    pageRight.MouseEnterTemplate = btnEnterXaml;
                    pageRight.MouseLeaveTemplate = btnLeaveXaml;
                    pageRight.MouseUpTemplate = btnUpXaml;
                    pageRight.Initialize();

                    Button btnUp = new Button();
                    btnUp.Plugin = slControl;
                    btnUp.Element = (UIElement)content.FindName("btnUp");
                    btnUp.MouseDownTemplate = btnDownXaml;
                    btnUp.MouseEnterTemplate = btnEnterXaml;
                    btnUp.MouseLeaveTemplate = btnLeaveXaml;
                    btnUp.MouseUpTemplate = btnUpXaml;
                    btnUp.Initialize();

                    Button pageUp = new Button();
                    pageUp.Plugin = slControl;
                    pageUp.Element = (UIElement)content.FindName("pageUp");
                    pageUp.MouseDownTemplate = btnDownXaml;
                    pageUp.MouseEnterTemplate = btnEnterXaml;
                    pageUp.MouseLeaveTemplate = btnLeaveXaml;
                    pageUp.MouseUpTemplate = btnUpXaml;
                    pageUp.Initialize();

                    Button btnDown = new Button();
                    btnDown.Plugin = slControl;
                    btnDown.Element = (UIElement)content.FindName("btnDown");
                    btnDown.MouseDownTemplate = btnDownXaml;
                    btnDown.MouseEnterTemplate = btnEnterXaml;
                    btnDown.MouseLeaveTemplate = btnLeaveXaml;
                    btnDown.MouseUpTemplate = btnUpXaml;
                    btnDown.Initialize();

                    Button pageDown = new Button();
                    pageDown.Plugin = slControl;
                    pageDown.Element = (UIElement)content.FindName("pageDown");
                    pageDown.MouseDownTemplate = btnDownXaml;
                    pageDown.MouseEnterTemplate = btnEnterXaml;
                    pageDown.MouseLeaveTemplate = btnLeaveXaml;
                    pageDown.MouseUpTemplate = btnUpXaml;
                    pageDown.Initialize();

                    // This button wraps the horizontal bar element and is later assigned as the
                    // horizontal scroll bar's Bar, so it receives the same mouse templates as the
                    // arrow buttons.
                    Button bottomBar = new Button();
                    bottomBar.Plugin = slControl;
                    bottomBar.Element = (UIElement)content.FindName("bottomBar");
                    bottomBar.MouseDownTemplate = btnDownXaml;
                    bottomBar.MouseEnterTemplate = btnEnterXaml;
                    bottomBar.MouseLeaveTemplate = btnLeaveXaml;
                    bottomBar.MouseUpTemplate = btnUpXaml;
                    bottomBar.Initialize();

                    Grid bottomGridBar = new Grid();
                    bottomGridBar.Plugin = slControl;
                    bottomGridBar.Element = (UIElement)content.FindName("bottomBar");
                    bottomGridBar.Initialize();

                    // As a Grid, this wrapper takes no templates; it becomes the horizontal scroll
                    // bar's BarContainer.
                    Grid bottomGrid = new Grid();
                    bottomGrid.Plugin = slControl;
                    bottomGrid.Element = (UIElement)content.FindName("bottomGrid");
                    bottomGrid.Initialize();

                    // The vertical counterpart of bottomBar; it is later assigned as the vertical
                    // scroll bar's Bar.
                    Button rightBar = new Button();
                    rightBar.Plugin = slControl;
                    rightBar.Element = (UIElement)content.FindName("rightBar");
                    rightBar.MouseDownTemplate = btnDownXaml;
                    rightBar.MouseEnterTemplate = btnEnterXaml;
                    rightBar.MouseLeaveTemplate = btnLeaveXaml;
                    rightBar.MouseUpTemplate = btnUpXaml;
                    rightBar.Initialize();

                    Grid rightGridBar = new Grid();
                    rightGridBar.Plugin = slControl;
                    // Like bottomGridBar, this wraps the same element the rightBar button already
                    // uses.
                    rightGridBar.Element = (UIElement)content.FindName("rightBar");
                    rightGridBar.Initialize();

                    Grid rightGrid = new Grid();
                    rightGrid.Plugin = slControl;
                    rightGrid.Element = (UIElement)content.FindName("rightGrid");
                    rightGrid.Initialize();

                    // Create scrollbars.
                    HorizontalScrollBar horzScrollBar = new HorizontalScrollBar();
                    // Left and up are wired as MinusBtn, and right and down as PlusBtn. Each bar
                    // uses the Button and Grid wrappers that were already initialized above.
                    horzScrollBar.MinusBtn = btnLeft;
                    horzScrollBar.PlusBtn = btnRight;
                    horzScrollBar.Bar = bottomBar;
                    horzScrollBar.BarContainer = bottomGrid;

                    VerticalScrollBar vertScrollBar = new VerticalScrollBar();
                    vertScrollBar.MinusBtn = btnUp;
                    vertScrollBar.PlusBtn = btnDown;
                    vertScrollBar.Bar = rightBar;
                    vertScrollBar.BarContainer = rightGrid;

                    // Unlike the scroll bars, the page-flip scrollers are given only their two
                    // page buttons and no bar or container.
                    HorizontalPageFlipScroller pageFlipHorzScroller = new HorizontalPageFlipScroller();
                    pageFlipHorzScroller.LeftButton = pageLeft;
                    pageFlipHorzScroller.RightButton = pageRight;

                    VerticalPageFlipScroller pageFlipVertScroller = new VerticalPageFlipScroller();
                    pageFlipVertScroller.TopButton = pageUp;
                    pageFlipVertScroller.BottomButton = pageDown;

                    // The four scrollers are set as an array in this order: horizontal bar,
                    // vertical bar, horizontal page flip, vertical page flip.
                    scroller.Scrollers = new IScroller[] { horzScrollBar, vertScrollBar, pageFlipHorzScroller, pageFlipVertScroller };

                    // Get content object.
                    AgBehavior contentObject = new AgBehavior();
                    contentObject.Plugin = slControl;
                    contentObject.Element = (UIElement)content.FindName("scrollContent");
                    contentObject.Initialize();

                    // Create scroll container.
                    ScrollContainer container = new ScrollContainer();
                    container.Plugin = slControl;
                    container.Element = (UIElement)content.FindName("scrollContainer");
                    container.Content = contentObject;
                    container.Scroller = scroller;
                    container.Initialize();
                }));

            // The request fetches Templates.zip by a relative path with GET. Send starts the
            // download, and when it completes the handler above reads the templates and builds the
            // controls.
            downloader.Open("GET", "Templates.zip");
            downloader.Send();
        }
    }
}
