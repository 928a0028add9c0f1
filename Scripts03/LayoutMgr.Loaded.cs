/*
 * Builds the page's interactive layer once the Silverlight plug-in has loaded. It starts
 * downloading Templates.zip, then wraps named elements of the loaded XAML in button, panel and
 * toggle objects. The three horizontal and the three vertical alignment buttons each become a
 * ToggleButtonList with radio-button behavior. m_initialized and m_downloaded together decide when
 * ApplyAnimTemplates runs: this method calls it only if the download has already finished.
 */
using System.Silverlight;
using System.Silverlight.Presentation;
using GARRITRO;

namespace Scripts03
{
    public partial class LayoutMgr
    {
        private Button m_btnCancel;
        private StackPanel m_stackPanel;
        private FlowPanel m_tagCloud;
        private Downloader m_downloader;
        private bool m_downloaded;
        private bool m_initialized;
        private ToggleButtonList m_horizontalList;
        private ToggleButtonList m_verticalList;

        /// <summary>
        /// Starts the template download, then lays out the buttons, the stack panel, the tag cloud
        /// and the two alignment lists; the templates are applied by whichever of this and the
        /// download's completion comes last.
        /// </summary>
        public override void OnSilverlightLoaded(SilverlightControl slControl, object args)
        {
            ControlContent content = slControl.Content;

            // Send is issued before any layout work, so the download runs while the wrappers are
            // built. The Completed listener is attached before Send, so it is in place whenever
            // Completed fires.
            m_downloader = (Downloader)slControl.CreateObject("downloader");
            m_downloader.AddEventListener(DownloaderEvent.Completed, new Sys.EventHandler(OnDownloaderComplete));
            m_downloader.Open("GET", "Templates.zip");
            m_downloader.Send();

            CreateLayoutedButtons(slControl, content);

            m_stackPanel = new StackPanel();
            m_stackPanel.Plugin = slControl;
            // FindName looks the element up by name in the loaded content. Plugin and Element are
            // set before Initialize here, as for every wrapper built in this method.
            m_stackPanel.Element = (UIElement)content.FindName("stackPanel");
            m_stackPanel.Initialize();

            m_tagCloud = new FlowPanel();
            m_tagCloud.Plugin = slControl;
            m_tagCloud.Element = (UIElement)content.FindName("tagCloud");
            m_tagCloud.Initialize();

            m_horizontalList = CreateAlignmentList(slControl, content, "alignLeft", "alignCenter", "alignRight");
            m_verticalList = CreateAlignmentList(slControl, content, "alignTop", "alignMiddle", "alignBottom");

            m_initialized = true;
            if (m_downloaded)
            {
                ApplyAnimTemplates();
            }
        }

        /// <summary>
        /// Buttons are wrapped in the order of names and added to the list in that order; with no
        /// names the list gets no items.
        /// </summary>
        private static ToggleButtonList CreateAlignmentList(SilverlightControl plugin, ControlContent content, params string[] names)
        {
            System.ArrayList buttons = new System.ArrayList();
            for (int i = 0; i < names.Length; ++i)
            {
                ToggleButton button = new ToggleButton();
                button.Plugin = plugin;
                button.Element = (UIElement)content.FindName(names[i]);
                button.Initialize();
                System.ArrayList.Add(buttons, button);
            }

            ToggleButtonList list = new ToggleButtonList();
            list.Behavior = ToggleButtonListBehavior.RadioButtonList;
            list.Plugin = plugin;
            list.Items = buttons;
            list.Initialize();
            return list;
        }
    }
}
