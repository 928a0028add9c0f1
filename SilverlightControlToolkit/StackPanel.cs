/*
 * Places the underlying canvas's children one after another, vertically by default or
 * horizontally. Each visible child is stretched to the panel's size across the stacking axis and
 * placed at a running offset. A child found as a component is moved through its behavior, and any
 * other child through Canvas properties. Layout runs again when Orientation changes after
 * initialization or when the cross-axis size changes. With SizeToContent, the panel's length along
 * the axis is set to the total offset.
 */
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
	public class StackPanel : AgLayoutManager
	{
		private Orientation m_orientation;
		private bool m_sizeToContent = true;
		
		public bool SizeToContent {
			get { return m_sizeToContent; }
			set { m_sizeToContent = value; }
		}

		public Orientation Orientation {
			get { return m_orientation; }
			
			set {
				if (m_orientation != value) {
					m_orientation = value;
					// Trigger updating
					if (IsInitialized) {
						InvalidateLayout();
					}
				}
			}
		}

		public StackPanel() 
		{
			m_orientation = Orientation.Vertical;
		}
				
		protected override void OnHeightChanged()
		{
			// In horizontal layout every child takes the panel's Height, so a height change needs
			// a new layout.
			if (Orientation == Orientation.Horizontal) {
				InvalidateLayout();
			}
			
			base.OnHeightChanged();
		}

		protected override void OnWidthChanged()
		{
			if (Orientation == Orientation.Vertical) {
				InvalidateLayout();
			}
			
			base.OnWidthChanged();
		}
		
		public override void InvalidateLayout()
		{
			base.InvalidateLayout();

			double offset = 0;
			for (int i = 0; i < UnderlyingCanvas.Children.Count; i++) {
				UIElement child = UnderlyingCanvas.Children.GetItem(i);
				AgBehavior childBehavior = (AgBehavior)Application.FindComponent(child.Name);
				
				// Collapsed children are neither positioned nor counted, so they take up no space.
				if (child.Visibility != Visibility.Collapsed) {
					// Need to access the item directly since the property does not exists on the client
					if (Orientation == Orientation.Horizontal) {
						if (childBehavior != null) {
							childBehavior.Height = Height;
							childBehavior.Left = offset;
						}
						else {
							child.Height = Height;
							child.SetValue("Canvas.Left", offset);
						}
					}
					else {
						if (childBehavior != null) {
							childBehavior.Width = Width;
							childBehavior.Top = offset;						
						}
						else {
							child.Width = Width;
							child.SetValue("Canvas.Top", offset);
						}
					}

					// Hack to update the content in case of scaling
					try {
						TextBlock textBlock = (TextBlock)child;
						textBlock.Text = textBlock.Text;
					}
					catch {
					}

					// Just use the size of the current child
					DBounds bounds = GetItemBounds(i);

					if (Orientation == Orientation.Horizontal) {
						offset += bounds.Width; 													
					}
					else {
						offset += bounds.Height;
					}
				}
			}
			
			if (SizeToContent) {
				if (Orientation == Orientation.Horizontal) {
					// For example, visible children 40, 60 and 30 wide are placed at 0, 40 and
					// 100, and Width becomes 130.
					Width = offset;
				}
				else {
					Height = offset; 
				}
			}
		}
	}
}
