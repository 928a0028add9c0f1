/*
 * A button that flips IsPushed on each completed click, meaning a press followed by a release
 * while the pointer is still over it. A change to IsPushed first raises the "isPushed" property
 * change. It then raises "pushed" or "unpushed" and starts the mouse-down or mouse-up animation,
 * so a pushed button keeps its pressed look. Assigning the current value does nothing.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Controls;
using System.Silverlight.Presentation.Shapes;
using System.Silverlight.Presentation.Media;
using System.Silverlight.Presentation.Media.Animation;
using System.Silverlight.Presentation.Animation;
using System.Silverlight.Presentation.Documents;
using Sys;
using Sys.Net;
using Sys.Preview;
using Sys.UI;
using Sys.Preview.UI;

namespace SilverlightControlToolkit
{
	public class ToggleButton : Button
	{
		private bool m_isPushed;

		public ToggleButton()
		{
		}
		
		public bool IsPushed {
			get { return m_isPushed; }
			
			set {
				if (m_isPushed != value) {
					bool oldValue = m_isPushed;
					m_isPushed = value;
					OnIsPushedChanged(oldValue, value);
				}
			}
		}

		public void add_pushed(EventHandler handler) {
			Events.AddHandler("pushed", handler);
		}

		public void add_unpushed(EventHandler handler) {
			Events.AddHandler("unpushed", handler);
		}

		public void remove_pushed(EventHandler handler) {
			Events.RemoveHandler("pushed", handler);
		}

		public void remove_unpushed(EventHandler handler) {
			Events.RemoveHandler("unpushed", handler);
		}
		
		/// <summary>
		/// The field already holds newValue here, so handlers that read IsPushed see the new state.
		/// </summary>
		protected virtual void OnIsPushedChanged(bool oldValue, bool newValue) {
			RaisePropertyChanged("isPushed");
			if (newValue) {
				EventHandler onPushed = (EventHandler)Events.GetHandler("pushed");
				if (onPushed != null) {
					onPushed(this, EventArgs.Empty);
				}
				
				if (MouseDownAnim != null) {
					MouseDownAnim.Begin();
				}
			}
			else {
				EventHandler onUnPushed = (EventHandler)Events.GetHandler("unpushed");
				if (onUnPushed != null) {
					onUnPushed(this, EventArgs.Empty);
				}
				
				if (MouseUpAnim != null) {
					MouseUpAnim.Begin();
				}
			}
		}
		
		protected override void OnMouseUp(object sender, MouseEventArgs args) 
		{
			Debug.Trace("Up");
			// A release without a press on the button is no click
			if (!IsMouseDown) {
				return;
			}
			// Always release the mouse
			Element.ReleaseMouseCapture();
			// If the mouse is still above the control
			if (IsMouseInner) {
				// Trigger the click event
				EventHandler onClick = (EventHandler)Events.GetHandler("click");
				// Click handlers run before the toggle, so they still see the previous IsPushed
				// value.
				if (onClick != null) {
					onClick(this, EventArgs.Empty);
				}	
				
				if (IsPushed) {
					IsPushed = false;
				}
				else {
					IsPushed = true;
				}					
			}
			else {				
				// A release outside the button neither clicks nor toggles, and only plays the
				// leave animation.
				if (MouseLeaveAnim) {
					MouseLeaveAnim.Begin();
				}			
			}
			IsMouseDown = false;
		}
	}
}
