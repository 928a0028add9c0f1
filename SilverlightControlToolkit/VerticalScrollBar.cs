using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Controls;
using System.Silverlight.Presentation.Shapes;
using System.Silverlight.Presentation.Media;
using System.Silverlight.Presentation.Media.Animation;
using System.Silverlight.Presentation.Documents;
using Sys;
using Sys.Net;
using Sys.Preview;
using Sys.UI;
using Sys.Preview.UI;

namespace SilverlightControlToolkit
{
	/// <summary>
	/// Scrolls vertically in fixed steps of 5, clamped to the range 0 to MaxScrollY.
	/// </summary>
	public class VerticalScrollBar : ScrollBarBase
	{
		protected override void ApplyMinusTick()
		{
			// Needs to be direct property access since it is not provided as a
			// DP.
			double scroll = (ScrollContainer.ScrollY-5);
			// Example: ScrollY 3 minus 5 gives -2, which is clamped to 0.
			ScrollContainer.ScrollY = scroll > 0 ? scroll : 0;
		}

		protected override void ApplyPlusTick()
		{		
			// Needs to be direct property access since it is not provided as a
			// DP.
			double scroll = (ScrollContainer.ScrollY+5);
			// Example: ScrollY 98 with MaxScrollY 100 gives 103, which is clamped to 100.
			ScrollContainer.ScrollY = scroll > ScrollContainer.MaxScrollY ? ScrollContainer.MaxScrollY : scroll;
		}
		
		public VerticalScrollBar()
		{
		}
	}
}
