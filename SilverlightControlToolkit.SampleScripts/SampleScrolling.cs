/*
 * Sets up a two-axis page-flip scrolling sample once the plugin has loaded. Four initialized
 * Buttons drive a horizontal and a vertical page-flip scroller, which a ComposedScroller combines.
 * The composed scroller, the Content behavior and the Container element meet in a ScrollContainer.
 * None of these objects is registered with Sys.Application.
 */
using System.DHTML;
using System.Html;
using System.Silverlight;


namespace SilverlightControlToolkit.SampleScripts
{
	public class SampleScrolling : SLManager
	{
		public SampleScrolling(DOMElement host)
            : base(host)
		{
		}

        public override void OnSilverlightLoaded(SilverlightControl slControl, object args)
		{
		    // The base handler runs first so Plugin is available to every component created after
		    // it.
		    base.OnSilverlightLoaded(slControl, args);

            var left = new Button();
		    left.ElementName = "Left";
		    left.Plugin = Plugin;
		    left.Initialize();

            var right = new Button();
            right.ElementName = "Right";
            right.Plugin = Plugin;
            right.Initialize();

		    var top = new Button();
            top.ElementName = "Top";
            top.Plugin = Plugin;
            top.Initialize();

            var bottom = new Button();
            bottom.ElementName = "Bottom";
            bottom.Plugin = Plugin;
            bottom.Initialize();

		    // Each scroller only receives its pair of buttons and never gets a Plugin or
		    // Initialize call here.
		    var horizScroller = new HorizontalPageFlipScroller();
            horizScroller.LeftButton = left;
            horizScroller.RightButton = right;

            var vertScroller = new VerticalPageFlipScroller();
            vertScroller.TopButton = top;
            vertScroller.BottomButton = bottom;
            
            // The array holds both scrollers, horizontal first, so one container can serve both
            // axes.
            var bothScroller = new ComposedScroller();
            bothScroller.Scrollers = new IScroller[] {horizScroller, vertScroller};

            var content = new AgBehavior();
            content.ElementName = "Content";
            content.Plugin = Plugin;
            content.Initialize();

	        // The container gets its content, plugin and scroller before Initialize, which is
	        // called last.
	        var container = new ScrollContainer();
	        container.ElementName = "Container";
            container.Content = content;
            container.Plugin = Plugin;
	        container.Scroller = bothScroller;
            container.Initialize();
		}

    }
}
