/*
 * Turns a button into a two-state toggle in which each completed click inside the button flips
 * IsPushed. A real change of IsPushed raises a property change for isPushed, then a pushed or
 * unpushed event. It then plays MouseDownAnim or MouseUpAnim if set. Releases outside the button
 * leave the state alone and play only the leave animation.
 */
using Sys;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Animation;

namespace GARRITRO
{
    public class ToggleButton : Button
    {
        private bool m_isPushed;

        public ToggleButton(){}

        public bool IsPushed {
            get {
                return m_isPushed;
            }
            set {
                // Equal values are ignored, so assigning the current state raises no events.
                if (m_isPushed != value) {
                    var oldValue = m_isPushed;
                    m_isPushed = value;
                    this.OnIsPushedChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Handlers are stored under the pushed and unpushed event names, which OnIsPushedChanged
        /// raises.
        /// </summary>
        public void add_pushed(Sys.EventHandler handler) {
            Events.AddHandler("pushed", handler);
        }

        public void add_unpushed(Sys.EventHandler handler) {
            Events.AddHandler("unpushed", handler);
        }

        public void remove_pushed(Sys.EventHandler handler) {
            Events.RemoveHandler("pushed", handler);
        }

        public void remove_unpushed(Sys.EventHandler handler) {
            Events.RemoveHandler("unpushed", handler);
        }

        /// <summary>
        /// Runs only on a real change, in the order property change, event, then animation.
        /// </summary>
        protected virtual void OnIsPushedChanged(bool oldValue, bool newValue) {
            this.RaisePropertyChanged("isPushed");

            if (newValue) {
                this.RaiseEvent("pushed");
                if (MouseDownAnim != null) {
                    MouseDownAnim.Begin();
                }
            }
            else {
                this.RaiseEvent("unpushed");
                if (MouseUpAnim != null) {
                    MouseUpAnim.Begin();
                }
            }
        }

        protected override void OnMouseUp(object sender, System.Silverlight.Presentation.MouseEventArgs args) {
            Sys.Debug.Trace("Up");
            // A release without a press on the button is no click.
            if (!IsMouseDown) {
                return;
            }
            Element.ReleaseMouseCapture();

            // Inside the button, click is raised before the toggle, so click handlers still see
            // the old IsPushed.
            if (IsMouseInner) {
                RaiseEvent("click");

                if (IsPushed) {
                    IsPushed = false;

                } else {
                    IsPushed = true;
                }

            }
            else {
                if (MouseLeaveAnim != null) {
                    MouseLeaveAnim.Begin();
                }
            }
            // Reset on both paths so the next release needs a fresh press.
            IsMouseDown = false;
        }
    }
}
