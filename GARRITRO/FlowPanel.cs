/*
 * Lays out a canvas's children left to right, wraps to a new row when the next child would pass
 * the panel's width, and then sets the panel's height to fit all rows. Initialize hooks the
 * panel's own size changes and each existing child's size changes to InvalidateLayout. Children
 * added or removed after that gain or lose the same handler. Each child is reached through its
 * AgBehavior, which is created and initialized on the spot when none is found.
 */
using System;
using System.Silverlight.Presentation;
using Sys;

namespace GARRITRO
{
using Presentation = System.Silverlight.Presentation;
public class FlowPanel : AgLayoutManager {
    private bool m_layouting;
    /// <summary>
    /// One delegate instance is shared by every child, so the object passed to the remove_ calls
    /// matches the one passed to the add_ calls.
    /// </summary>
    private EventHandler m_childSizeChangedHandler;
    
    
    protected override void OnUIElementAdded(Presentation.UIElement item)
    {
        base.OnUIElementAdded(item);
        // Before Initialize nothing is hooked here, because Initialize itself walks the children
        // present at that time.
        if (IsInitialized)
        {
            var child = AgBehavior.FindBehaviorByUIElement(item);
            if (!child)
            {
                child = new AgBehavior();
                child.Element = item;
                child.Plugin = Plugin;
                child.Initialize();
            }
            child.add_widthChanged(m_childSizeChangedHandler);
            child.add_heightChanged(m_childSizeChangedHandler);
        }
    }
    
    protected override void OnUIElementRemoved(Presentation.UIElement item)
    {
        base.OnUIElementRemoved(item);
        if (IsInitialized)
        {
            var child = AgBehavior.FindBehaviorByUIElement(item);
            if (!child)
            {
                child = new AgBehavior();
                child.Element = item;
                child.Plugin = Plugin;
                child.Initialize();
            }
            child.remove_widthChanged(m_childSizeChangedHandler);
            child.remove_heightChanged(m_childSizeChangedHandler);
        }
    }
    
    
    public override void Initialize() {
        base.Initialize();
        m_childSizeChangedHandler = new EventHandler(OnChildSizeChanged);
        
        EventHandler resizeHandler = delegate(object sender, EventArgs args)
        {
            this.InvalidateLayout();
        };
        add_heightChanged(resizeHandler);
        add_widthChanged(resizeHandler);
        
        for (int i=0; i<UnderlyingCanvas.Children.Count; i++)
        {
            UIElement item = UnderlyingCanvas.Children.GetItem(i);
            var child = AgBehavior.FindBehaviorByUIElement(item);
            if (!child)
            {
                child = new AgBehavior();
                child.Element = item;
                child.Plugin = Plugin;
                child.Initialize();
            }
            child.add_widthChanged(m_childSizeChangedHandler);
            child.add_heightChanged(m_childSizeChangedHandler);
        }
    }

    public FlowPanel()
    {
    }
    
    public override void InvalidateLayout()
    {
        // Re-entry guard: moving or resizing children and setting Height during the pass can reach
        // InvalidateLayout again through the size handlers, and such calls return at once instead
        // of recursing.
        if (!m_layouting)
        {
            m_layouting = true;
            base.InvalidateLayout();
    
            // x is the next free position in the current row, y is the top of the current row, and
            // rowHeight is the tallest child placed in it so far.
            double x = 0, y = 0, rowHeight = 0;
            for (int i=0; i<UnderlyingCanvas.Children.Count; i++)
            {
                UIElement item = UnderlyingCanvas.Children.GetItem(i);
                var child = AgBehavior.FindBehaviorByUIElement(item);
                if (!child)
                {
                    child = new AgBehavior();
                    child.Element = item;
                    child.Plugin = Plugin;
                    child.Initialize();
                }
    
                // Collapsed children take no space and keep their previous position.
                if (item.Visibility == Visibility.Visible) {
                    if (child != null) {
                        child.Top = y;
                        child.Left = x;
                        // A child wider than the panel is shrunk to the panel width so that it
                        // fits on a row of its own.
                        if (child.Width > Width) {
                            child.Width = Width;
                        }
                        // On wrap the child starts the new row at x 0, and x becomes its width.
                        // Its height starts the new row's height.
                        if (x + child.Width > Width) {
                            // Example with Width 100 and visible widths 40, 50 and 30: the first
                            // two sit at x 0 and 40, leaving x at 90. The third gives 120 > 100,
                            // so it moves to x 0 on the next row, y grows by the first row's
                            // height, and x becomes 30.
                            y += rowHeight;
                            rowHeight = child.Height;
                            child.Left = 0;
                            child.Top = y;
                            x = child.Width;
                        } else {
                            rowHeight = Math.Max(child.Height, rowHeight);
                            x += child.Width;
                        }
                    } else {
                        item.SetValue("Canvas.Left", x);
                        item.SetValue("Canvas.Top", y);
                        double w = item.Width, h = item.Height;
                        TextBlock tb = null;
                        // For a TextBlock the cast succeeds, and its measured ActualWidth and
                        // ActualHeight replace the declared size. The height is reduced by two
                        // thirds of the font size and the top is raised by a third of it. For any
                        // other element the cast throws, the empty catch swallows the error, and
                        // the declared Width and Height stay.
                        try
                        {
                            tb = (TextBlock)item;
                            w = tb.ActualWidth;
                            h = tb.ActualHeight - ((tb.FontSize / 3) * 2);
                            item.SetValue("Canvas.Top", y - (tb.FontSize / 3));
                        } catch
                        {
                        }
    
                        if (w > Width)
                        {
                            w = Width;
                        }
    
                        if (x + w > Width)
                        {
                            y += rowHeight;
                            rowHeight = h;
                            item.SetValue("Canvas.Left", 0);
                            item.SetValue("Canvas.Top", y);
                            // The TextBlock's upward offset is applied again, because the wrap
                            // just reset its top to y.
                            if (tb != null)
                            {
                                item.SetValue("Canvas.Top", y - (tb.FontSize / 3));
                            }
                            x = w;
                        } else {
                            rowHeight = Math.Max(h, rowHeight);
                            x += w;
                        }
                    }
                }
                
            }
           
            // The total height is the top of the last row plus that row's height, so a panel with
            // no visible children gets 0.
            Height = rowHeight + y;
            m_layouting = false;
        }
    }

    private void OnChildSizeChanged(object sender, EventArgs args)
    {
        InvalidateLayout();
    }
}
}
