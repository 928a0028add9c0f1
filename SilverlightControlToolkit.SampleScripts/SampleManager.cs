/*
 * Builds a sample page that wires Silverlight scene elements to toolkit components and reports
 * their events in a debug text block. OnSilverlightLoaded first composes XAML Storyboard strings
 * for hover, press and selection effects, then creates three Buttons, a ToggleButton, two
 * ToggleButtonLists of four items each, a StackPanel, a Grid and six AgBehaviors, and registers
 * each with Sys.Application. The event handlers share the fields set during loading: m_debugBox
 * receives every status message, and the five layout behaviors plus grid are reused by onBtnClick.
 * Every handler assumes OnSilverlightLoaded has already run, since the fields it reads are
 * assigned only there.
 */
using System;
using System.DHTML;
using System.Html;
using System.Silverlight;
using System.Silverlight.Presentation;


namespace SilverlightControlToolkit.SampleScripts
{
	/// <summary>
	/// SLManager subclass whose work starts when the plugin reports it has loaded; the constructor
	/// only hands the host element to the base class.
	/// </summary>
	public class SampleManager : SLManager
	{
		/// <summary>
		/// The three push buttons share the same four animation templates and the same click
		/// handler, so clicking any of them triggers the same layout rotation.
		/// </summary>
		Button m_myBtn;
        Button m_myBtn1;
        Button m_myBtn2;
        /// <summary>
        /// Single toggle button that, besides clicks, reports pushed and unpushed state changes to
        /// the debug box.
        /// </summary>
        ToggleButton m_toggle;
        /// <summary>
        /// Radio-style list over the Radio0..Radio3 toggle buttons; only its selectionChanged event
        /// is used after setup.
        /// </summary>
        ToggleButtonList m_radioList;
        /// <summary>
        /// Checkbox-style list over the Check0..Check3 toggle buttons, sharing onSelectionChanged
        /// with m_radioList.
        /// </summary>
        ToggleButtonList m_checkList;
		/// <summary>
		/// Scene TextBlock named txtDebug; every handler overwrites its Text, so it shows only the
		/// latest event.
		/// </summary>
		TextBlock m_debugBox;

		/// <summary>
		/// Component over the StackPanelTest element; a click sets its Width to 200.
		/// </summary>
		StackPanel m_stackPanel;
        /// <summary>
        /// The five region behaviors are not tied to a fixed position: onBtnClick swaps which
        /// element each field holds and then reapplies the alignment and margins for that field's
        /// role.
        /// </summary>
        AgBehavior center;
        AgBehavior top;
        AgBehavior bottom;
        AgBehavior left;
        AgBehavior right;
        /// <summary>
        /// Component over GridSample, used to bracket the batch of alignment changes in onBtnClick.
        /// </summary>
        Grid grid;

		public SampleManager(DOMElement host)
            : base(host)
		{
		}

        /// <summary>
        /// Runs once the plugin content is available; every field the handlers read is assigned
        /// here, so no handler can run meaningfully before this completes.
        /// </summary>
        public override void OnSilverlightLoaded(SilverlightControl slControl, object args)
		{	
            // The debug box is looked up by name in the plugin content; a missing txtDebug element
            // would surface later when a handler sets Text.
            m_debugBox = (TextBlock)Plugin.Content.FindName("txtDebug");

            // Each template is a complete Storyboard document with the x namespace declared so
            // x:Name parses; the $name$ and $targetname$ tokens stay literal here, and animated
            // targets are the token plus a suffix such as _textBlock, so scene elements must
            // follow that naming.
            string btnEnterTemplate = "";
            btnEnterTemplate += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            btnEnterTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_textBlock\" Storyboard.TargetProperty=\"(TextBlock.Foreground).(SolidColorBrush.Color)\">";
            // The text colour animates to the ARGB value over 0.6 seconds on hover; the leave
            // template animates back to opaque black over the same time.
            btnEnterTemplate += "<SplineColorKeyFrame KeyTime=\"00:00:00.6000000\" Value=\"#FF00FF00\"/>";
            btnEnterTemplate += "</ColorAnimationUsingKeyFrames>";
            btnEnterTemplate += "</Storyboard>";

            string btnLeaveTemplate = "";
            btnLeaveTemplate += "<Storyboard  xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            btnLeaveTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_textBlock\" Storyboard.TargetProperty=\"(TextBlock.Foreground).(SolidColorBrush.Color)\">";
            btnLeaveTemplate += "\t<SplineColorKeyFrame KeyTime=\"00:00:00.6000000\" Value=\"#FF000000\"/>";
            btnLeaveTemplate += "</ColorAnimationUsingKeyFrames>";
            btnLeaveTemplate += "</Storyboard>";

            // Press and release templates animate the _rectangle fill and take only 0.1 seconds,
            // so press feedback is quicker than the hover colour change.
            string btnDownTemplate = "";
            btnDownTemplate += "<Storyboard  xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"  x:Name=\"$name$\">";
            btnDownTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangle\" Storyboard.TargetProperty=\"(Shape.Fill).(SolidColorBrush.Color)\">";
            btnDownTemplate += "<SplineColorKeyFrame KeyTime=\"00:00:00.1000000\" Value=\"#FFF2FF00\"/>";
            btnDownTemplate += "</ColorAnimationUsingKeyFrames>";
            btnDownTemplate += "</Storyboard>";


            string btnUpTemplate = "";
            btnUpTemplate += "<Storyboard  xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"  x:Name=\"$name$\">";
            btnUpTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangle\" Storyboard.TargetProperty=\"(Shape.Fill).(SolidColorBrush.Color)\">";
            btnUpTemplate += "<SplineColorKeyFrame KeyTime=\"00:00:00.1000000\" Value=\"#FFFF0000\"/>";
            btnUpTemplate += "</ColorAnimationUsingKeyFrames>";
            btnUpTemplate += "</Storyboard>";

            // Hover-in template for radio items: it changes three things over 0.3 seconds, the
            // outer ellipse stroke, the inner ellipse stroke and the first gradient stop of the
            // inner fill; grayUnSel reverses the same three targets.
            string blueSel = "";
            blueSel += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            blueSel += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellipseOuter\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            blueSel += "\t<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF4E6D78\"/>";
            blueSel += "</ColorAnimationUsingKeyFrames>";

            blueSel += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellispeInner\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            blueSel += "\t<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF6F9EAF\"/>";
            blueSel += "</ColorAnimationUsingKeyFrames>";

            // The [0] index addresses only the first GradientStop, so the inner fill must use a
            // gradient brush with at least one stop.
            blueSel += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellispeInner\" Storyboard.TargetProperty=\"(Shape.Fill).(GradientBrush.GradientStops)[0].(GradientStop.Color)\">";
            blueSel += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF8E9DC7\"/>";
            blueSel += "</ColorAnimationUsingKeyFrames>";
            blueSel += "</Storyboard>";

            string grayUnSel = "";
            grayUnSel += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            grayUnSel += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellipseOuter\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            grayUnSel += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF767676\"/>";
            grayUnSel += "</ColorAnimationUsingKeyFrames>";

            grayUnSel += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellispeInner\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            grayUnSel += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FFADADAD\"/>";
            grayUnSel += "</ColorAnimationUsingKeyFrames>";

            grayUnSel += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellispeInner\" Storyboard.TargetProperty=\"(Shape.Fill).(GradientBrush.GradientStops)[0].(GradientStop.Color)\">";
            grayUnSel += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FFC8C8C8\"/>";
            grayUnSel += "</ColorAnimationUsingKeyFrames>";
            grayUnSel += "</Storyboard>";

            // Opacity storyboards for the _ellispeSelector element: pressing fades it to 1 and
            // releasing fades it to 0, each over 0.2 seconds.
            string ellipseSelOpEnter = "";
            ellipseSelOpEnter += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            ellipseSelOpEnter += "<DoubleAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellispeSelector\" Storyboard.TargetProperty=\"(UIElement.Opacity)\">";
            ellipseSelOpEnter += "<SplineDoubleKeyFrame KeyTime=\"00:00:00.2000000\" Value=\"1\"/>";
            ellipseSelOpEnter += "</DoubleAnimationUsingKeyFrames>";
            ellipseSelOpEnter += "</Storyboard>";

            string ellipseSelOpLeave = "";
            ellipseSelOpLeave += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            ellipseSelOpLeave += "<DoubleAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_ellispeSelector\" Storyboard.TargetProperty=\"(UIElement.Opacity)\">";
            ellipseSelOpLeave += "<SplineDoubleKeyFrame KeyTime=\"00:00:00.2000000\" Value=\"0\"/>";
            ellipseSelOpLeave += "</DoubleAnimationUsingKeyFrames>";
            ellipseSelOpLeave += "</Storyboard>";

            // Same three-part colour change as blueSel and grayUnSel, but aimed at _rectangleOuter
            // and _rectangleInner for the check items.
            string toggleButtonSelEnterTemplate = "";
            toggleButtonSelEnterTemplate += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            toggleButtonSelEnterTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangleOuter\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            toggleButtonSelEnterTemplate += "\t<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF4E6D78\"/>";
            toggleButtonSelEnterTemplate += "</ColorAnimationUsingKeyFrames>";

            toggleButtonSelEnterTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangleInner\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            toggleButtonSelEnterTemplate += "\t<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF6F9EAF\"/>";
            toggleButtonSelEnterTemplate += "</ColorAnimationUsingKeyFrames>";

            toggleButtonSelEnterTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangleInner\" Storyboard.TargetProperty=\"(Shape.Fill).(GradientBrush.GradientStops)[0].(GradientStop.Color)\">";
            toggleButtonSelEnterTemplate += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF8E9DC7\"/>";
            toggleButtonSelEnterTemplate += "</ColorAnimationUsingKeyFrames>";
            toggleButtonSelEnterTemplate += "</Storyboard>";

            string toggleButtonUnSelLeaveTemplate = "";
            toggleButtonUnSelLeaveTemplate += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            toggleButtonUnSelLeaveTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangleOuter\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            toggleButtonUnSelLeaveTemplate += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FF767676\"/>";
            toggleButtonUnSelLeaveTemplate += "</ColorAnimationUsingKeyFrames>";

            toggleButtonUnSelLeaveTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangleInner\" Storyboard.TargetProperty=\"(Shape.Stroke).(SolidColorBrush.Color)\">";
            toggleButtonUnSelLeaveTemplate += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FFADADAD\"/>";
            toggleButtonUnSelLeaveTemplate += "</ColorAnimationUsingKeyFrames>";

            toggleButtonUnSelLeaveTemplate += "<ColorAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_rectangleInner\" Storyboard.TargetProperty=\"(Shape.Fill).(GradientBrush.GradientStops)[0].(GradientStop.Color)\">";
            toggleButtonUnSelLeaveTemplate += "<SplineColorKeyFrame KeyTime=\"00:00:00.3000000\" Value=\"#FFC8C8C8\"/>";
            toggleButtonUnSelLeaveTemplate += "</ColorAnimationUsingKeyFrames>";
            toggleButtonUnSelLeaveTemplate += "</Storyboard>";

            // Press and release fade _pathSelector in and out, the checkbox counterpart of the
            // ellipse selector fades.
            string pathSelOpEnter = "";
            pathSelOpEnter += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            pathSelOpEnter += "<DoubleAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_pathSelector\" Storyboard.TargetProperty=\"(UIElement.Opacity)\">";
            pathSelOpEnter += "<SplineDoubleKeyFrame KeyTime=\"00:00:00.2000000\" Value=\"1\"/>";
            pathSelOpEnter += "</DoubleAnimationUsingKeyFrames>";
            pathSelOpEnter += "</Storyboard>";

            string pathSelOpLeave = "";
            pathSelOpLeave += "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"$name$\">";
            pathSelOpLeave += "<DoubleAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"$targetname$_pathSelector\" Storyboard.TargetProperty=\"(UIElement.Opacity)\">";
            pathSelOpLeave += "<SplineDoubleKeyFrame KeyTime=\"00:00:00.2000000\" Value=\"0\"/>";
            pathSelOpLeave += "</DoubleAnimationUsingKeyFrames>";
            pathSelOpLeave += "</Storyboard>";

            // The base handler runs only after the template strings are built and before any
            // component is created; each component below copies Plugin from this manager.
            base.OnSilverlightLoaded(slControl, args);

            // Each button gets its plugin, element name, click handler and templates before
            // Initialize, so everything it needs is assigned when initialization runs.
            m_myBtn = new Button();
            m_myBtn.Plugin = Plugin;
            m_myBtn.ElementName = "MyButton";
            m_myBtn.add_click(new Sys.EventHandler(onBtnClick));
            m_myBtn.MouseEnterTemplate = btnEnterTemplate;
            m_myBtn.MouseLeaveTemplate = btnLeaveTemplate;
            m_myBtn.MouseDownTemplate = btnDownTemplate;
            m_myBtn.MouseUpTemplate = btnUpTemplate;
            m_myBtn.Initialize();
            // Registering with Sys.Application adds the component to the application's component
            // collection.
            Sys.Application.AddComponent(m_myBtn);

            m_myBtn1 = new Button();
            m_myBtn1.Plugin = Plugin;
            m_myBtn1.ElementName = "MyButton1";
            m_myBtn1.add_click(new Sys.EventHandler(onBtnClick));
            m_myBtn1.MouseEnterTemplate = btnEnterTemplate;
            m_myBtn1.MouseLeaveTemplate = btnLeaveTemplate;
            m_myBtn1.MouseDownTemplate = btnDownTemplate;
            m_myBtn1.MouseUpTemplate = btnUpTemplate;
            m_myBtn1.Initialize();
            Sys.Application.AddComponent(m_myBtn1);


            m_myBtn2 = new Button();
            m_myBtn2.Plugin = Plugin;
            m_myBtn2.ElementName = "MyButton2";
            m_myBtn2.add_click(new Sys.EventHandler(onBtnClick));
            m_myBtn2.MouseEnterTemplate = btnEnterTemplate;
            m_myBtn2.MouseLeaveTemplate = btnLeaveTemplate;
            m_myBtn2.MouseDownTemplate = btnDownTemplate;
            m_myBtn2.MouseUpTemplate = btnUpTemplate;
            m_myBtn2.Initialize();
            Sys.Application.AddComponent(m_myBtn2);


            
            // The toggle shares the push buttons' templates and click handler, so clicking it both
            // rotates the layout and raises pushed or unpushed.
            m_toggle = new ToggleButton();
            m_toggle.Plugin = Plugin;
            m_toggle.ElementName = "ToggleButton";
            m_toggle.add_click(new Sys.EventHandler(onBtnClick));
            // onPushed and onUnPushed write their own messages; the debug text then depends on
            // whether click or pushed fires last.
            m_toggle.add_pushed(new Sys.EventHandler(onPushed));
            m_toggle.add_unpushed(new Sys.EventHandler(onUnPushed));
            m_toggle.MouseEnterTemplate = btnEnterTemplate;
            m_toggle.MouseLeaveTemplate = btnLeaveTemplate;
            m_toggle.MouseDownTemplate = btnDownTemplate;
            m_toggle.MouseUpTemplate = btnUpTemplate;
            m_toggle.Initialize();
            Sys.Application.AddComponent(m_toggle);


            // Four toggle buttons, Radio0 to Radio3, each initialized and registered on its own
            // before being gathered for the list.
            ArrayList radioItems = new ArrayList();
            for (int i = 0; i < 4; ++i)
            {
                ToggleButton item = new ToggleButton();
                item.Plugin = Plugin;
                // For example, i = 2 yields the element name "Radio2"; the scene needs four
                // elements named this way.
                item.ElementName = "Radio" + i.ToString();
                item.MouseEnterTemplate = blueSel;
                item.MouseLeaveTemplate = grayUnSel;
                item.MouseDownTemplate = ellipseSelOpEnter;
                item.MouseUpTemplate = ellipseSelOpLeave;
                item.Initialize();
                Sys.Application.AddComponent(item);

                ArrayList.Add(radioItems, item);
            }
            // The list receives the already-initialized items and the RadioButtonList behavior
            // before its own Initialize.
            m_radioList = new ToggleButtonList();
            m_radioList.Plugin = Plugin;
            m_radioList.Items = radioItems;
            m_radioList.Behavior = ToggleButtonListBehavior.RadioButtonList;
            m_radioList.ID = "ToggleButtonList0";


           // The selectionChanged handler is attached after Initialize, so a selectionChanged
           // raised during Initialize would not reach onSelectionChanged.
           m_radioList.Initialize();
           m_radioList.add_selectionChanged(new Sys.EventHandler(onSelectionChanged));
            Sys.Application.AddComponent(m_radioList);


            // Same construction as the radio items, with Check0..Check3 names and the rectangle
            // and path templates.
            ArrayList checkItems = new ArrayList();
            for (int i = 0; i < 4; ++i)
            {
                ToggleButton item = new ToggleButton();
                item.Plugin = Plugin;
                item.ElementName = "Check" + i.ToString();
                item.MouseEnterTemplate = toggleButtonSelEnterTemplate;
                item.MouseLeaveTemplate = toggleButtonUnSelLeaveTemplate;
                item.MouseDownTemplate = pathSelOpEnter;
                item.MouseUpTemplate = pathSelOpLeave;
                item.Initialize();
                Sys.Application.AddComponent(item);

                ArrayList.Add(checkItems, item);
            }
            m_checkList = new ToggleButtonList();
            m_checkList.Plugin = Plugin;
            m_checkList.Items = checkItems;
            // CheckboxButtonList behavior is the only setting that separates this list from the
            // radio list apart from its items and ID.
            m_checkList.Behavior = ToggleButtonListBehavior.CheckboxButtonList;
            m_checkList.ID = "ToggleButtonList1";


            m_checkList.Initialize();
            m_checkList.add_selectionChanged(new Sys.EventHandler(onSelectionChanged));
            Sys.Application.AddComponent(m_checkList);

            // The StackPanel and the background behavior get no extra settings before Initialize.
            m_stackPanel = new StackPanel();

            m_stackPanel.Plugin = Plugin;
            m_stackPanel.ElementName = "StackPanelTest";
            m_stackPanel.Initialize();
            Sys.Application.AddComponent(m_stackPanel);

            // The background behavior stays in a local variable and is never reassigned, so it is
            // the one grid child left out of the click rotation.
            var bg = new AgBehavior();
            bg.ElementName = "GdBg";
            bg.Plugin = Plugin;
            bg.Initialize();
            Sys.Application.AddComponent(bg);
		
            // Initial layout: GdCenter fills the grid, while GdTop, GdBottom, GdLeft and GdRight
            // stretch along one edge with a margin of 3 on that side only; onBtnClick reproduces
            // exactly these settings for each role.
            center = new AgBehavior();
            center.ElementName = "GdCenter";
            center.Plugin = Plugin;
            center.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Stretch);
            center.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Stretch);
            center.Initialize();
            Sys.Application.AddComponent(center);
		 
                // Unlike the later reassignments in onBtnClick, the first placement sets only the
                // margin for its own side and leaves the other sides unset.
                top = new AgBehavior();
                top.ElementName = "GdTop";
                top.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Stretch);
                top.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Top);
                top.SetNamedValue(Grid.MarginTop, 3);
                top.Plugin = Plugin;
                top.Initialize();
                Sys.Application.AddComponent(top);
		 
            
                bottom = new AgBehavior();
                bottom.ElementName = "GdBottom";
                bottom.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Stretch);
                bottom.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Bottom);
                bottom.SetNamedValue(Grid.MarginBottom, 3);
                bottom.Plugin = Plugin;
                bottom.Initialize();
                Sys.Application.AddComponent(bottom);
		 
            
                left = new AgBehavior();
                left.ElementName = "GdLeft";
                left.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Left);
                left.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Stretch);
                left.SetNamedValue(Grid.MarginLeft, 3);
                left.Plugin = Plugin;
                left.Initialize();
                Sys.Application.AddComponent(left);
		 
            
                right = new AgBehavior();
                right.ElementName = "GdRight";
                right.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Right);
                right.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Stretch);
                right.SetNamedValue(Grid.MarginRight, 3);
                right.Plugin = Plugin;
                right.Initialize();
                Sys.Application.AddComponent(right);

                 // The grid component is created last, after its child behaviors have their
                 // alignment values.
                 grid = new Grid();
                grid.Plugin = Plugin;
                grid.ElementName = "GridSample";
                grid.Initialize();
                Sys.Application.AddComponent(grid);	
        }

        /// <summary>
        /// Shared by both lists; the sender tells which list changed, so the text always reflects
        /// only that list's selection.
        /// </summary>
        private void onSelectionChanged(object sender, Sys.EventArgs args)
            {
          
                ArrayList selected = ((ToggleButtonList)sender).SelectedItems;
                Sys.StringBuilder res = new Sys.StringBuilder();
                // Each selected item's ID is followed by ";"; for two items with IDs a and b the
                // text becomes "a;b;", and an empty selection writes an empty string.
                for (int i = 0; i < selected.Length; ++i)
                {
                   
                    res.Append( ((ToggleButton)selected[i]).ID + ";" );
                }

                m_debugBox.Text = res.ToString();
            }
        /// <summary>
        /// Shared by the three buttons and the toggle; it reports the sender, widens the stack
        /// panel and rotates the grid regions one step.
        /// </summary>
        private void onBtnClick(object sender, Sys.EventArgs args)
		{
            m_debugBox.Text = "Click ! " + ((Button)sender).ID;
            // Setting the same width each time means only the first click changes the panel's
            // size.
            m_stackPanel.Width = 200;

            // Each field takes the element of the next role in the cycle: starting from GdCenter,
            // GdLeft, GdBottom, GdRight, GdTop, one click makes center GdLeft, left GdBottom,
            // bottom GdRight, right GdTop and top GdCenter; five clicks return to the start.
            AgBehavior temp;
            temp = center;
            center = left;
            left = bottom;
            bottom = right;
            right = top;
            top = temp;
            // All twenty-four SetNamedValue calls sit between SuspendLayout and ResumeLayout so
            // the grid receives the full set of new roles as one batch.
            grid.SuspendLayout();
            center.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Stretch);
            center.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Stretch);
            // Every role writes all four margins, because an element arriving from another role
            // still carries that role's 3-unit margin; resetting the unused sides to 0 stops old
            // margins from accumulating.
            center.SetNamedValue(Grid.MarginBottom,0);
            center.SetNamedValue(Grid.MarginTop, 0);
            center.SetNamedValue(Grid.MarginLeft, 0);
            center.SetNamedValue(Grid.MarginRight, 0);
          
                // Top role: full width, top-aligned, 3 units from the top edge only.
                top.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Stretch);
                top.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Top);
                top.SetNamedValue(Grid.MarginTop, 3);
                top.SetNamedValue(Grid.MarginBottom, 0);
                top.SetNamedValue(Grid.MarginLeft, 0);
                top.SetNamedValue(Grid.MarginRight, 0);
        
            
                bottom.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Stretch);
                bottom.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Bottom);
                bottom.SetNamedValue(Grid.MarginBottom, 3);
                bottom.SetNamedValue(Grid.MarginTop, 0);
                bottom.SetNamedValue(Grid.MarginLeft, 0);
                bottom.SetNamedValue(Grid.MarginRight, 0);
        
            
                // Left and right roles stretch vertically and keep a 3-unit gap from their own
                // edge.
                left.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Left);
                left.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Stretch);
                left.SetNamedValue(Grid.MarginLeft, 3);
                left.SetNamedValue(Grid.MarginBottom, 0);
                left.SetNamedValue(Grid.MarginTop, 0);
                left.SetNamedValue(Grid.MarginRight, 0);
        
            
                right.SetNamedValue(Grid.HorizontalAlignment, HorizontalAlignment.Right);
                right.SetNamedValue(Grid.VerticalAlignment, VerticalAlignment.Stretch);
                right.SetNamedValue(Grid.MarginRight, 3);
                right.SetNamedValue(Grid.MarginBottom, 0);
                right.SetNamedValue(Grid.MarginTop, 0);
                right.SetNamedValue(Grid.MarginLeft, 0);
        
            // Resume is reached only if no SetNamedValue call throws, since there is no
            // try/finally around the batch.
            grid.ResumeLayout();

		}

        /// <summary>
        /// Raised by m_toggle when it becomes pushed; the message overwrites whatever the click
        /// handler wrote.
        /// </summary>
        private void onPushed(object sender, Sys.EventArgs args)
        {
            m_debugBox.Text = "Pushed !";
        }


        private void onUnPushed(object sender, Sys.EventArgs args)
        {
            m_debugBox.Text = "UnPushed !";
        }
}
}
