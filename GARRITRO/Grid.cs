/*
 * Positions each child of the underlying canvas from per-child named values: four margins plus a
 * horizontal and a vertical alignment. Initialize builds the three handlers and finds or creates
 * an AgBehavior for every existing child. It subscribes to each child's named-value and size
 * changes, then to the grid's own size changes. After initialization, added and removed children
 * are subscribed and unsubscribed the same way. A margin or alignment change, or a child size
 * change, lays out that one child again; a grid resize lays out all of them through
 * InvalidateLayout.
 */
using System.Silverlight.Presentation;

namespace GARRITRO
{
	public class Grid : AgLayoutManager
	{
		/// <summary>
		/// Keys of the per-child named values read by UpdateLayout; margins are read as doubles and
		/// alignments as the GARRITRO alignment enums.
		/// </summary>
		public static readonly string MarginLeft = "Grid.MarginLeft";
		public static readonly string MarginRight = "Grid.MarginRight";
		public static readonly string MarginTop = "Grid.MarginTop";
		public static readonly string MarginBottom = "Grid.MarginBottom";
		public static readonly string HorizontalAlignment = "Grid.HorizontalAlignment";
		public static readonly string VerticalAlignment = "Grid.VerticalAlignment";
		/// <summary>
		/// Per-child flag marking a layout pass in progress; OnChildNamedValueChanged does not
		/// check this name, so setting it never starts a layout.
		/// </summary>
		public static readonly string UpdatingLayout = "Grid.UpdatingLayout";

		/// <summary>
		/// Created once in Initialize and reused, so the same delegate instances that were added
		/// can later be removed.
		/// </summary>
		private NamedValueChangedEventHandler m_childNamedValueChangedHandler;
		private Sys.EventHandler m_childSizeChangedHandler;
		private Sys.EventHandler m_sizeChangedHandler;

		protected override void OnUIElementAdded(System.Silverlight.Presentation.UIElement item)
		{
			base.OnUIElementAdded(item);

			// Before Initialize the handler fields are still null and nothing is subscribed;
			// Initialize's loop picks up children added earlier.
			if (IsInitialized)
			{
				// Reuses the child's registered behavior when one exists, otherwise wraps the
				// element in a new initialized one.
				var behavior = AgBehavior.FindBehaviorByUIElement(item);

				if (behavior == null)
				{
					behavior = new AgBehavior();
                    behavior.Plugin = Plugin;
					behavior.Element = item;

					behavior.Initialize();
				}

				behavior.add_namedValueChanged(m_childNamedValueChangedHandler);
				behavior.add_widthChanged(m_childSizeChangedHandler);
				behavior.add_heightChanged(m_childSizeChangedHandler);
			}
		}
        
		protected override void OnUIElementRemoved(System.Silverlight.Presentation.UIElement item)
		{
			// Mirror of OnUIElementAdded: detaches the same three handlers so the removed child no
			// longer triggers layout.
			base.OnUIElementRemoved(item);

			if (IsInitialized)
			{
				var behavior = AgBehavior.FindBehaviorByUIElement(item);

				if (behavior == null)
				{
					behavior = new AgBehavior();
					behavior.Element = item;
                    behavior.Plugin = Plugin;

					behavior.Initialize();
				}

				behavior.remove_namedValueChanged(m_childNamedValueChangedHandler);
				behavior.remove_widthChanged(m_childSizeChangedHandler);
				behavior.remove_heightChanged(m_childSizeChangedHandler);
			}
		}
        
		private void OnChildNamedValueChanged(object sender, NamedValueChangedEventArgs args)
		{
			// Only layout-relevant names pass; changes to any other named value are ignored.
			if ((args.Name == Grid.MarginBottom) || (args.Name == Grid.MarginLeft) || (args.Name == Grid.MarginRight) || (args.Name == Grid.MarginTop) || (args.Name == Grid.HorizontalAlignment) || (args.Name == Grid.VerticalAlignment))
			{
				this.UpdateLayout((AgBehavior) sender);
			}
		}
        
		/// <summary>
		/// A child's width or height change lays it out again, since Center, Right and Bottom
		/// placement depend on the child's own size.
		/// </summary>
		private void OnChildSizeChanged(object sender, Sys.EventArgs args)
		{
			this.UpdateLayout((AgBehavior) sender);
		}

		public override void Initialize()
		{
			base.Initialize();

			// The handlers must exist before the child loop below subscribes them.
			m_childNamedValueChangedHandler = new NamedValueChangedEventHandler(this.OnChildNamedValueChanged);
			m_childSizeChangedHandler = new Sys.EventHandler(this.OnChildSizeChanged);
			m_sizeChangedHandler = new Sys.EventHandler(this.OnSizeChanged);

			var underlyingCanvas = this.UnderlyingCanvas;
			for (var i = 0; i < underlyingCanvas.Children.Count; i++)
			{
				var element = underlyingCanvas.Children.GetItem(i);
				var behavior = AgBehavior.FindBehaviorByUIElement(element);

				if (behavior == null)
				{
					behavior = new AgBehavior();
					behavior.Element = element;
                    behavior.Plugin = Plugin;

					behavior.Initialize();
				}

				behavior.add_namedValueChanged(m_childNamedValueChangedHandler);
				behavior.add_widthChanged(m_childSizeChangedHandler);
				behavior.add_heightChanged(m_childSizeChangedHandler);
			}

			// Grid resizes reach OnSizeChanged, which calls InvalidateLayout for every child.
			this.add_widthChanged(m_sizeChangedHandler);
			this.add_heightChanged(m_sizeChangedHandler);
		}
        
		private void OnSizeChanged(object sender, Sys.EventArgs args)
		{
			if (this.IsInitialized)
			{
				this.InvalidateLayout();
			}
		}

		/// <summary>
		/// Does nothing while layout is suspended; otherwise runs UpdateLayout on every canvas
		/// child, creating behaviors for children that have none.
		/// </summary>
		public override void InvalidateLayout()
		{
			if (!this.LayoutSuspended)
			{
				base.InvalidateLayout();

				var underlyingCanvas = this.UnderlyingCanvas;
				for (var i = 0; i < underlyingCanvas.Children.Count; i++)
				{
					var element = underlyingCanvas.Children.GetItem(i);
					var behavior = AgBehavior.FindBehaviorByUIElement(element);

					if (behavior == null)
					{
						behavior = new AgBehavior();
						behavior.Element = element;
                        behavior.Plugin = Plugin;

						behavior.Initialize();
					}

					this.UpdateLayout(behavior);
				}
			}
		}

		/// <summary>
		/// Sets the child's Left and Top, and for Stretch also its Width or Height, from its
		/// margins, its alignments and this grid's size.
		/// </summary>
		public void UpdateLayout(AgBehavior child)
		{
			// A flag never set reads as false.
			if (!this.LayoutSuspended && !((bool?)child.GetNamedValue(Grid.UpdatingLayout) ?? false))
			{
				// Set before any size writes: if writing Width or Height raises the child's size
				// events, the nested UpdateLayout call sees the flag and returns instead of
				// recursing.
				child.SetNamedValue(Grid.UpdatingLayout, true);
				var valVertical = child.GetNamedValue(Grid.VerticalAlignment);
				var valHorizontal = child.GetNamedValue(Grid.HorizontalAlignment);
				var valLeft = child.GetNamedValue(Grid.MarginLeft);
				var valRight = child.GetNamedValue(Grid.MarginRight);
				var valTop = child.GetNamedValue(Grid.MarginTop);
				var valBottom = child.GetNamedValue(Grid.MarginBottom);

				// A missing margin counts as 0, and a missing alignment counts as Stretch.
				var marginLeft = 0.0;
				var marginRight = 0.0;
				var marginTop = 0.0;
				var marginBottom = 0.0;
				var vertical = GARRITRO.VerticalAlignment.Stretch;
				var horizontal = GARRITRO.HorizontalAlignment.Stretch;

				if (valVertical != null)
				{
					vertical = (GARRITRO.VerticalAlignment)valVertical;
				}

				if (valHorizontal != null)
				{
					horizontal = (GARRITRO.HorizontalAlignment)valHorizontal;
				}

				if (valLeft != null)
				{
					marginLeft = (double)valLeft;
				}

				if (valRight != null)
				{
					marginRight = (double)valRight;
				}

				if (valTop != null)
				{
					marginTop = (double)valTop;
				}

				if (valBottom != null)
				{
					marginBottom = (double)valBottom;
				}

				switch (horizontal)
				{
					case GARRITRO.HorizontalAlignment.Stretch:
						{
							// Stretch example: grid Width 200, marginLeft 10 and marginRight 20
							// give Left 10 and Width 170.
							child.Left = marginLeft;
							child.Width = this.Width - (marginLeft + marginRight);
							break;
						}

					case GARRITRO.HorizontalAlignment.Center:
						{
							// Center shifts by the margin difference: grid Width 200, child Width
							// 50, marginLeft 10 and marginRight 0 give Left 75 + 10 = 85.
							child.Left = ((this.Width - child.Width) / 2) + (marginLeft - marginRight);
							break;
						}

					case GARRITRO.HorizontalAlignment.Left:
						{
							child.Left = marginLeft;
							break;
						}

					case GARRITRO.HorizontalAlignment.Right:
						{
							// Right alignment keeps the child's own width and places its right
							// edge marginRight in from the grid's right edge.
							child.Left = this.Width - (child.Width + marginRight);
							break;
						}
				}

				// Vertical placement follows the same rules as horizontal, using Height, Top and
				// the top and bottom margins.
				switch (vertical)
				{
					case GARRITRO.VerticalAlignment.Stretch:
						{
							child.Top = marginTop;
							child.Height = this.Height - (marginTop + marginBottom);
							break;
						}

					case GARRITRO.VerticalAlignment.Center:
						{
							child.Top = ((this.Height - child.Height) / 2) + (marginTop - marginBottom);
							break;
						}

					case GARRITRO.VerticalAlignment.Top:
						{
							child.Top = marginTop;
							break;
						}

					case GARRITRO.VerticalAlignment.Bottom:
						{
							// Bottom example: grid Height 300, child Height 40 and marginBottom 10
							// give Top 250.
							child.Top = this.Height - (child.Height + marginBottom);
							break;
						}
				}

				// Cleared at the end so later changes can lay out this child again.
				child.SetNamedValue(Grid.UpdatingLayout, false);
			}
		}
	}
}
