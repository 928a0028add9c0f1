/*
 * Wraps the buttonOk and buttonCancel elements of the loaded Silverlight content in Button objects
 * whose click handlers each show a browser alert naming the button.
 */
using GARRITRO;
using System;
using System.DHTML;
using System.Silverlight;
using System.Silverlight.Presentation;

namespace Scripts01
{
    public class ButtonsMgr : GARRITRO.SLManager
    {
        public ButtonsMgr(DOMElement host)
            : base(host)
        {
        }

        /// <summary>
        /// Looks up the elements by name in the plugin's content only after loading, then registers
        /// each click handler before calling Initialize.
        /// </summary>
        public override void OnSilverlightLoaded(SilverlightControl slControl, object args)
        {
            var okButton = new Button()
            {
                Plugin = base.Plugin,
                Element = (UIElement)base.Plugin.Content.FindName("buttonOk"),
            };
            okButton.add_click(delegate(object sender, Sys.EventArgs e)
            {
                System.Script.Alert("Ok");
            });
            okButton.Initialize();

            // Same setup as the Ok button, bound to buttonCancel.
            var cancelButton = new Button()
            {
                Plugin = base.Plugin,
                Element = (UIElement)base.Plugin.Content.FindName("buttonCancel"),
            };
            cancelButton.add_click(delegate(object sender, Sys.EventArgs e)
            {
                System.Script.Alert("Cancel");
            });
            cancelButton.Initialize();
        }
    }
}
