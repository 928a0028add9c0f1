/*
 * Attaches script behaviors to named elements of a Silverlight plugin's content and finishes setup
 * when a downloader's XAML templates arrive. CreateLayoutedButtons wraps the OK and Cancel
 * elements as buttons and grids and centres their text. OnDownloaderComplete records the download
 * and, if m_initialized is already set, calls ApplyAnimTemplates. That method gives the same mouse
 * animations to every toggle button in both lists and then hides the loading panel. The public
 * methods resize the cancel button and the stack panel, and randomize the tag cloud's font sizes.
 */
using System.DHTML;
using System.Silverlight;
using GARRITRO;

namespace Scripts03
{
    public partial class LayoutMgr : SLManager
    {
        public LayoutMgr(DOMElement host) : base(host)
        {
        }

        /// <summary>
        /// Each element gets Plugin and Element set before Initialize. Only the cancel button is
        /// kept in a field, and ChangeCancelBtnSize relies on it.
        /// </summary>
        private void CreateLayoutedButtons(SilverlightControl plugin, ControlContent pluginContent)
        {
            System.Silverlight.Presentation.UIElement buttonOk =
                (System.Silverlight.Presentation.UIElement)pluginContent.FindName("buttonOk");
            System.Silverlight.Presentation.UIElement buttonCancel =
                (System.Silverlight.Presentation.UIElement)pluginContent.FindName("buttonCancel");

            Button okButton = new Button();
            okButton.Plugin = plugin;
            okButton.Element = buttonOk;
            okButton.Initialize();

            m_btnCancel = new Button();
            m_btnCancel.Plugin = plugin;
            m_btnCancel.Element = buttonCancel;
            m_btnCancel.Initialize();

            AgBehavior buttonOkText = new AgBehavior();
            buttonOkText.Plugin = plugin;
            buttonOkText.Element = 
                (System.Silverlight.Presentation.UIElement)pluginContent.FindName("buttonOk_text");
            // The text elements receive alignment values keyed by Grid before they are
            // initialized, so they are centred within their parent button's grid.
            buttonOkText.SetNamedValue(Grid.HorizontalAlignment, GARRITRO.HorizontalAlignment.Center);
            buttonOkText.SetNamedValue(Grid.VerticalAlignment, GARRITRO.VerticalAlignment.Center);
            buttonOkText.Initialize();

            AgBehavior buttonCancelText = new AgBehavior();
            buttonCancelText.Plugin = plugin;
            buttonCancelText.Element =
                (System.Silverlight.Presentation.UIElement)pluginContent.FindName("buttonCancel_text");
            buttonCancelText.SetNamedValue(Grid.HorizontalAlignment, GARRITRO.HorizontalAlignment.Center);
            buttonCancelText.SetNamedValue(Grid.VerticalAlignment, GARRITRO.VerticalAlignment.Center);
            buttonCancelText.Initialize();

            // The same buttonOk element that backs the Button behavior is also wrapped as a Grid,
            // so it can lay out its centred text child.
            Grid okGrid = new Grid();
            okGrid.Plugin = plugin;
            okGrid.Element = buttonOk;
            okGrid.Initialize();

            Grid cancelGrid = new Grid();
            cancelGrid.Plugin = plugin;
            cancelGrid.Element = buttonCancel;
            cancelGrid.Initialize();
        }

        private void OnDownloaderComplete(object sender, Sys.EventArgs args)
        {
            m_downloaded = true;

            // The templates are applied here only if initialization has already happened.
            // Otherwise this handler only sets m_downloaded.
            if (m_initialized)
            {
                ApplyAnimTemplates();
            }
        }

        /// <summary>
        /// Each of the four downloaded XAML strings is shared by every item in both lists. Any list
        /// entry that is not a ToggleButton makes the cast throw. The loading panel is collapsed
        /// only after both loops finish.
        /// </summary>
        private void ApplyAnimTemplates()
        {
            string downTemplate = m_downloader.GetResponseText("AlignmentButtonDown.xaml");
            string upTemplate = m_downloader.GetResponseText("AlignmentButtonUp.xaml");
            string enterTemplate = m_downloader.GetResponseText("AlignmentButtonEnter.xaml");
            string leaveTemplate = m_downloader.GetResponseText("AlignmentButtonLeave.xaml");

            System.ArrayList items = m_horizontalList.Items;
            for(int i = 0; i < items.Length; ++i)
            {
                ToggleButton item = (ToggleButton)items[i];
                item.MouseDownTemplate = downTemplate;
                item.MouseEnterTemplate = enterTemplate;
                item.MouseLeaveTemplate = leaveTemplate;
                item.MouseUpTemplate = upTemplate;
            }

            items = m_verticalList.Items;
            for (int i = 0; i < items.Length; ++i)
            {
                ToggleButton item = (ToggleButton)items[i];
                item.MouseDownTemplate = downTemplate;
                item.MouseEnterTemplate = enterTemplate;
                item.MouseLeaveTemplate = leaveTemplate;
                item.MouseUpTemplate = upTemplate;
            }

            ((System.Silverlight.Presentation.UIElement)Plugin.Content.FindName("loadingPanel")).Visibility =
                    System.Silverlight.Presentation.Visibility.Collapsed;
        }

        /// <summary>
        /// m_btnCancel is assigned in CreateLayoutedButtons, so that method must run first.
        /// </summary>
        public void ChangeCancelBtnSize(double newSize)
        {
            m_btnCancel.Height = newSize;
        }

        public void ChangeStackPanelSize(double newSize)
        {
            m_stackPanel.Width = newSize;
        }

        /// <summary>
        /// Every child of the tag cloud's canvas is cast to TextBlock.
        /// </summary>
        public void RandomTagSizes()
        {
            System.Silverlight.Presentation.UIElementCollection tags =
                ((System.Silverlight.Presentation.Canvas)m_tagCloud.Element).Children;
            for (int i = 0; i < tags.Count; ++i)
            {
                System.Silverlight.Presentation.TextBlock tag =
                    (System.Silverlight.Presentation.TextBlock)tags.GetItem(i);
                // Gives sizes from 6 to 15. For example, a random value of 0.73 gives 7, and 7 + 6
                // = 13.
                tag.FontSize = (int)(System.Math.Random() * 10) % 15 + 6;
            }
            // Children are resized directly, so the cloud has to be told to recompute its layout.
            m_tagCloud.InvalidateLayout();
        }
    }
}
