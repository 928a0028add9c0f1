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
        /// Runs once the plugin content exists; FindName can only resolve the named buttons after
        /// that point.
        /// </summary>
        public override void OnSilverlightLoaded(SilverlightControl slControl, object args)
        {
            var b0 = new Button()
            {
                Plugin = base.Plugin,
                Element = (UIElement)base.Plugin.Content.FindName("buttonOk"),
            };
            b0.add_click(delegate(object e, Sys.EventArgs f)
            {
                System.Script.Alert("Ok");
            });
            // Handlers are attached before Initialize, so a click arriving as soon as the button
            // is set up already reaches the alert.
            b0.Initialize();

            var b1 = new Button()
            {
                Plugin = base.Plugin,
                Element = (UIElement)base.Plugin.Content.FindName("buttonCancel"),
            };
            b1.add_click(delegate(object e, Sys.EventArgs f)
            {
                System.Script.Alert("Cancel");
            });
            b1.Initialize();
        }
    }
}
