/*
 * When the Silverlight control has loaded, this code downloads a package of XAML templates and
 * then sets up two groups of five toggle buttons that it finds by name in the loaded content. One
 * group is run as a radio list and the other as a checkbox list. Every button gets the template
 * text for its four mouse states from the package. All button setup runs only inside the
 * download's completion handler, so the buttons are not wired until the package arrives. Each
 * list's selection-changed event rewrites its own text block with the ElementName of every
 * selected button.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.DHTML;
using GARRITRO;

namespace Scripts02
{
    public class ButtonListsMgr : SLManager
    {
        public ButtonListsMgr(DOMElement host)
            : base(host)
        {
        }

        /// <summary>
        /// The content captured here is used later inside the completion closure to look up the
        /// button elements.
        /// </summary>
        public override void OnSilverlightLoaded(SilverlightControl slControl, Object args)
        {
            ControlContent content = slControl.Content;

            // The xaml templates are downloaded asynchronously from the server as a zip package.

            Downloader requestor = (Downloader)slControl.CreateObject("downloader");
            // The listener is attached here, before Open and Send at the end of the method start
            // the request.
            requestor.AddEventListener(DownloaderEvent.Completed, new Sys.EventHandler(delegate(Object sender, Sys.EventArgs e)
            {

                // Each template is read by its file name from the downloaded package, and all five
                // buttons of a group share the same four strings.
                string radioDownTemplate = requestor.GetResponseText("radioDown.xaml");
                string radioUpTemplate = requestor.GetResponseText("radioUp.xaml");
                string radioEnterTemplate = requestor.GetResponseText("radioEnter.xaml");
                string radioLeaveTemplate = requestor.GetResponseText("radioLeave.xaml");

                string checkDownTemplate = requestor.GetResponseText("checkDown.xaml");
                string checkUpTemplate = requestor.GetResponseText("checkUp.xaml");
                string checkEnterTemplate = requestor.GetResponseText("checkEnter.xaml");
                string checkLeaveTemplate = requestor.GetResponseText("checkLeave.xaml");
                    
                // Set up a collection to contain buttons that exhibit mutually exclusive behavior
                // such as radio buttons.
                                
                ArrayList radioButtons = new ArrayList();

                for (int i = 0; i < 5; i++)
                {
                    ToggleButton button = new ToggleButton();
                    button.Plugin = slControl;
                    // Element names are built from the loop index, so i = 3 gives "radio3",
                    // covering radio0 to radio4.
                    button.Element = (UIElement)content.FindName("radio" + i.ToString());
                    button.MouseDownTemplate = radioDownTemplate;
                    button.MouseEnterTemplate = radioEnterTemplate;
                    button.MouseLeaveTemplate = radioLeaveTemplate;
                    button.MouseUpTemplate = radioUpTemplate;
                    // Initialize is called only after Plugin, Element and all four templates have
                    // been assigned.
                    button.Initialize();

                    ArrayList.Add(radioButtons, button);
                }

                // Set up the radio button list
                ToggleButtonList radioButtonList = new ToggleButtonList();
                // With RadioButtonList, the list keeps at most one of its buttons chosen at a
                // time.
                radioButtonList.Behavior = ToggleButtonListBehavior.RadioButtonList;
                radioButtonList.Plugin = slControl;
                radioButtonList.Items = radioButtons;
                // The handler is attached before Initialize, and the list is passed back to it as
                // the sender.
                radioButtonList.add_selectionChanged(new Sys.EventHandler(OnRadioSelectionChanged));
                radioButtonList.Initialize();


                // Set up a collection to contain buttons that exhibit multiple selection behavior
                // such as checkboxes.

                ArrayList checkButtons = new ArrayList();

                for (int i = 0; i < 5; i++)
                {
                    ToggleButton button = new ToggleButton();
                    button.Plugin = slControl;
                    // The prefix here is capitalised, so the names looked up are Check0 to Check4,
                    // unlike the lowercase radio names.
                    button.Element = (UIElement)content.FindName("Check" + i.ToString());
                    button.MouseDownTemplate = checkDownTemplate;
                    button.MouseEnterTemplate = checkEnterTemplate;
                    button.MouseLeaveTemplate = checkLeaveTemplate;
                    button.MouseUpTemplate = checkUpTemplate;
                    button.Initialize();

                    ArrayList.Add(checkButtons, button);
                }

                // Set up the check button list
                ToggleButtonList checkButtonList = new ToggleButtonList();
                // With CheckboxButtonList, any number of the five buttons can be chosen together.
                checkButtonList.Behavior = ToggleButtonListBehavior.CheckboxButtonList;
                checkButtonList.Plugin = slControl;
                checkButtonList.Items = checkButtons;
                checkButtonList.add_selectionChanged(new Sys.EventHandler(OnCheckSelectionChanged));
                checkButtonList.Initialize();

            }));
            // The download starts only here, so the handler above runs after this method has set
            // up the request.
            requestor.Open("GET", "Templates.zip");
            requestor.Send();
        }


        private void OnRadioSelectionChanged(Object sender, Sys.EventArgs args)
        {
            // Plugin comes from the base manager, and the sender is cast back to the list that
            // raised the event.
            FillSelectionTxtBlock((TextBlock)Plugin.Content.FindName("txtSelectedRadio"), (ToggleButtonList)sender);
        }

        private void OnCheckSelectionChanged(Object sender, Sys.EventArgs args)
        {
            FillSelectionTxtBlock((TextBlock)Plugin.Content.FindName("txtSelectedCheck"), (ToggleButtonList)sender);
        }

        /// <summary>
        /// Builds the text from the fixed prefix followed by the ElementName of each selected item,
        /// for example "Selection: radio1, radio3" for two items; with nothing selected the block
        /// shows just "Selection: ".
        /// </summary>
        private static void FillSelectionTxtBlock(TextBlock txtBlock, ToggleButtonList list)
        {
            string s = "Selection: ";
            for (int i = 0; i < list.SelectedItems.Length; i++)
            {
                // A separator goes only before the second and later names, so the text has no
                // leading comma.
                if (i > 0)
                {
                    s += ", ";
                }
                s += ((ToggleButton)list.SelectedItems[i]).ElementName;
            }
            txtBlock.Text = s;
        }
    }
}
