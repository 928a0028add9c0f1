using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Controls;
using System.Silverlight.Presentation.Shapes;
using System.Silverlight.Presentation.Media;
using System.Silverlight.Presentation.Media.Animation;
using System.Silverlight.Presentation.Documents;
using Sys;
using Sys.Net;
using Sys.Serialization;
using Sys.Timers;
using Sys.Preview;
using Sys.UI;
using Sys.Preview.UI;


namespace SilverlightControlToolkit
{
	/// <summary>
	/// Flips whole pages along X by animating a translation to a multiple of the container width.
	/// </summary>
	public class HorizontalPageFlipScroller : PageFlipScrollerBase
	{
		private Button m_leftButton;
		private Button m_rightButton;
		private EventHandler m_onLeftClick;
		private EventHandler m_onRightClick;

		protected override string TranslateAxis {
			get { return "X"; }
		}
		
		public Button LeftButton {
			get { return m_leftButton; }
			
			// The handler is detached from the old button and attached to the new one, if any.
			set {
				if (m_leftButton != value) {
					if (m_leftButton) {
						m_leftButton.remove_click(m_onLeftClick);
					}
					m_leftButton = value;
					if (m_leftButton) {
						m_leftButton.add_click(m_onLeftClick);
					}
				}
			}
		}

		public Button RightButton {
			get { return m_rightButton; }
			
			set {
				if (m_rightButton != value) {
					if (m_rightButton) {
						m_rightButton.remove_click(m_onRightClick);
					}
					m_rightButton = value;
					if (m_rightButton) {
						m_rightButton.add_click(m_onRightClick);
					}
				}
			}
		}

		private void OnLeftClick(object sender, EventArgs args)
		{
			if (ScrollContainer) {
				double scroll = ScrollContainer.ScrollX;
				double width = ScrollContainer.Width;
				double maxScroll = ScrollContainer.MaxScrollX;
				// Page counts are rounded, so for example maxScroll 950 and width 300 give 3 pages
				// and maxScroll snaps to 900.
				double pageCount = Math.Round(maxScroll / width, MidpointRounding.AwayFromZero);
				maxScroll = pageCount * width;
					
				// Calculate where we would go in scrolling this direction
				double page = Math.Round(scroll / width, MidpointRounding.AwayFromZero);
				double newScroll;
				// Page 0 stays at 0; at or past the last page it goes to maxScroll minus one
				// width; otherwise it goes to the previous page.
				if (page <= 0) {
					newScroll = 0;
				}
				else if (page >= pageCount) {
					newScroll = (maxScroll-width);
				}
				else {
					newScroll = (width) * (page-1);
				}
				
				if (PageFlipperAnim == null) {
					InitAnim();
				}
				// Negate since we are translating, not scrolling
				DoubleKey.Value = -newScroll;
				PageFlipperAnim.Begin();
			}
		}
		
		private void OnRightClick(object sender, EventArgs args)
		{
			if (ScrollContainer) {
				double scroll = ScrollContainer.ScrollX;
				double width = ScrollContainer.Width;
				double maxScroll = ScrollContainer.MaxScrollX;
				double pageCount = Math.Round(maxScroll / width, MidpointRounding.AwayFromZero);
				maxScroll = pageCount * width;
				
				// Calculate where we would go in scrolling this direction
				double page = Math.Round(scroll / width, MidpointRounding.AwayFromZero);

				double newScroll;
				// Page 0 goes to one width if there is a page to go to, and the last page is clamped
				// to maxScroll.
				if (page <= 0 && pageCount > 0) {
					newScroll = width;
				}
				else if (page >= pageCount) {
					newScroll = maxScroll;
				}
				else {
					newScroll = (width) * (page+1);
				}
				
				if (PageFlipperAnim == null) {
					InitAnim();
				}
				// Negate since we are translating, not scrolling
				DoubleKey.Value = -newScroll;
				PageFlipperAnim.Begin();
			}
		}

		public HorizontalPageFlipScroller()
		{
			m_onLeftClick = OnLeftClick;
			m_onRightClick = OnRightClick;
		}
	}
}
