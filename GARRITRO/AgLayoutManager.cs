/*
 * Lays out the children of a Canvas through a behavior attached to it, and stacks those children
 * along one axis. Each add or remove edits the canvas, calls a hook, then runs the layout pass,
 * which the base class leaves empty and StackPanel overrides. StackPanel looks up each child's
 * behavior in the registry AgBehavior shares, creating a plain one if needed, and listens to its
 * size events so that any child resize runs the layout again. The canvas is only captured in
 * Initialize, so Element and Plugin must be set and Initialize called before children are added or
 * removed.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using Sys;

namespace GARRITRO
{
    /// <summary>
    /// Base for layout behaviors: it owns the child list of the attached Canvas and gives
    /// subclasses the add, remove and layout hooks.
    /// </summary>
    public class AgLayoutManager : AgBehavior
    {
        Boolean m_layoutSuspended;
        Canvas m_underlyingCanvas;
    
        protected bool LayoutSuspended
        {
            get
            {
                return m_layoutSuspended;
            }
        }

        /// <summary>
        /// Only records the flag; nothing in this class checks it before doing layout.
        /// </summary>
        public void SuspendLayout()
        {
            m_layoutSuspended = true;
	    }
    
        /// <summary>
        /// Clearing the flag always runs a layout pass, even when SuspendLayout was never called.
        /// </summary>
        public void ResumeLayout()
        {
            m_layoutSuspended = false;
            InvalidateLayout();
	    }
    
        protected Canvas UnderlyingCanvas
        {
            get
            {
                return m_underlyingCanvas;
            }
        }
    
        /// <summary>
        /// The child is on the canvas before the hook and layout run, so both see it at the end of
        /// the list.
        /// </summary>
        public void AddUIElement(UIElement item)
        {
            m_underlyingCanvas.Children.Add(item);
            OnUIElementAdded(item);
            InvalidateLayout();
        }
    
        public void RemoveUIElement(UIElement item)
        {
            m_underlyingCanvas.Children.Remove(item);
            OnUIElementRemoved(item);
            InvalidateLayout();
        }
    
        public void InsertUIElementAt(UIElement item, int index)
        {
            m_underlyingCanvas.Children.Insert(index, item);
            OnUIElementAdded(item);
            InvalidateLayout();
        }
    
        /// <summary>
        /// The item is read before RemoveAt, because afterwards the same index holds the next child
        /// or is out of range, and the hook needs the removed element.
        /// </summary>
        public void RemoveAt(int index)
        {
            UIElement item = m_underlyingCanvas.Children.GetItem(index);
            m_underlyingCanvas.Children.RemoveAt(index);
            OnUIElementRemoved(item);
            InvalidateLayout();
        }
           
        /// <summary>
        /// Empty here; StackPanel uses the add and remove hooks to attach and detach its size
        /// change listeners.
        /// </summary>
        protected virtual void OnUIElementAdded(UIElement item)
        {
        }
    
        protected virtual void OnUIElementRemoved(UIElement item)
        {
        }
    
        /// <summary>
        /// The base layout does nothing, so a plain AgLayoutManager never moves its children.
        /// </summary>
        public virtual void InvalidateLayout()
        {
        }
    
        public override void Initialize()
        {
            base.Initialize();
            // Accessing Children throws for a non-Canvas element, which is how the type check is
            // made.
            m_underlyingCanvas = Element as Canvas;
            try
            {
                UIElementCollection ch = m_underlyingCanvas.Children;
            }
            catch
            {
                throw Exception.InvalidOperation(@"Xaml element attached to this behavior must be a Canvas");
            }
            // The first layout runs only once the canvas is confirmed, and a subclass override
            // runs from here before its own Initialize continues.
            InvalidateLayout();
        }
    
         /// <summary>
         /// Uses the element's behavior when there is one, so TextBlock sizes come from their
         /// actual rendered size.
         /// </summary>
         protected DBounds GetItemBounds(int index)
        {
            UIElement item = m_underlyingCanvas.Children.GetItem(index);
            AgBehavior beh = AgBehavior.FindBehaviorByUIElement(item);
            DBounds ret = new DBounds();
            if (beh != null)
            {
                ret.Width = beh.Width;
                ret.Height = beh.Height;
                ret.Left = beh.Left;
                ret.Top = beh.Top;
            }
            else
            {
                // The cast throws for anything that is not a TextBlock, and the declared Width and
                // Height are used instead.
                try
                {
                    TextBlock asTextBlock = (TextBlock) item;
                    ret.Width = asTextBlock.ActualWidth;
                    ret.Height = asTextBlock.ActualHeight;
                }
                catch
                {
                    ret.Width = item.Width;
                    ret.Height = item.Height;
                }
                ret.Left = (Double) item.GetValue("Canvas.Left");
                ret.Top = (Double) item.GetValue("Canvas.Top");
            }
            return ret;
        } 
    }

    /// <summary>
    /// Stacks visible children vertically by default, or horizontally, and re-lays them out
    /// whenever a child or the panel changes size.
    /// </summary>
    public class StackPanel : AgLayoutManager
    {
        /// <summary>
        /// One shared delegate for all children, so the instance removed in OnUIElementRemoved is
        /// the same one that was added.
        /// </summary>
        EventHandler m_childSizeChangedHandler;
        EventHandler m_widthChangedHandler;
        EventHandler m_heightChangedHandler;
    
        protected override void OnUIElementAdded(UIElement item)
        {
            base.OnUIElementAdded(item);
            // Before initialization, children are wired up by the loop in Initialize instead.
            if (IsInitialized)
            {
                AgBehavior childBeh = AgBehavior.FindBehaviorByUIElement(item);
                // Children without a behavior get a plain AgBehavior, so their size change events
                // can reach the panel.
                if (!childBeh)
                {
                    childBeh = new AgBehavior();
                    childBeh.Element = item;
                    childBeh.Plugin = Plugin;
                    childBeh.Initialize();
                }
                childBeh.add_widthChanged(m_childSizeChangedHandler);
                childBeh.add_heightChanged(m_childSizeChangedHandler);
            }
        }
    
        protected override void OnUIElementRemoved(UIElement item)
        {
            base.OnUIElementRemoved(item);
            if (IsInitialized)
            {
                AgBehavior childBeh = AgBehavior.FindBehaviorByUIElement(item);
                if (!childBeh)
                {
                    childBeh = new AgBehavior();
                    childBeh.Element = item;
                    childBeh.Plugin = Plugin;
                    childBeh.Initialize();
                }
                childBeh.remove_widthChanged(m_childSizeChangedHandler);
                childBeh.remove_heightChanged(m_childSizeChangedHandler);
            }
        }
    
        /// <summary>
        /// Defaults to true, so the panel's own length along the stacking axis tracks its content
        /// after every layout pass.
        /// </summary>
        Boolean m_sizeToContent = true;
    
        public Boolean SizeToContent 
        {
            get 
            {
                return m_sizeToContent;
            }
            set
            {
                m_sizeToContent = value;
            }
        }
    
        /// <summary>
        /// base.Initialize already runs one layout pass through AgLayoutManager.Initialize, before
        /// any handler here is attached.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Handlers are created before being attached so the same instances can be detached
            // later.
            m_childSizeChangedHandler = OnChildSizeChanged;
            m_widthChangedHandler = OnWidthChanged;
            m_heightChangedHandler = OnHeightChanged;
            add_widthChanged(m_widthChangedHandler);
            add_heightChanged(m_heightChangedHandler);
            // Covers the children already in the markup; children added later are wired up through
            // OnUIElementAdded.
            for (int i = 0; i < UnderlyingCanvas.Children.Count; ++i)
            {
                UIElement item = UnderlyingCanvas.Children.GetItem(i);
                AgBehavior childBeh = AgBehavior.FindBehaviorByUIElement(item);
                if (!childBeh)
                {
                    childBeh = new AgBehavior();
                    childBeh.Element = item;
                    childBeh.Plugin = Plugin;
                    childBeh.Initialize();
                }
                childBeh.add_widthChanged(m_childSizeChangedHandler);
                childBeh.add_heightChanged(m_childSizeChangedHandler);
            }
        }
    
        Orientation m_orientation;
    
        public Orientation Orientation 
        {
            get 
            {
                return m_orientation;
            }
            set
            {
                if (m_orientation != value)
                {
                    m_orientation = value;
                    // Before initialization there is no canvas to lay out, so the change waits for
                    // the pass in Initialize.
                    if (IsInitialized)
                    {
                        InvalidateLayout();
                    }
                }
            }
        }
    
         public StackPanel() : base()
        {
            // Vertical unless set otherwise, so children are stacked top to bottom by default.
            m_orientation = Orientation.Vertical;
        }
    
        /// <summary>
        /// Only the cross-axis size is stretched onto children, so only a change on that axis needs
        /// a new layout.
        /// </summary>
        void OnHeightChanged(Object sender, EventArgs args)
        {
            if (Orientation == Orientation.Horizontal)
            {
                InvalidateLayout();
            }
        }
    
        void OnWidthChanged(Object sender, EventArgs args)
        {
            if (Orientation == Orientation.Vertical)
            {
                InvalidateLayout();
            }
        }
    
        /// <summary>
        /// Any child width or height change triggers a full pass, since every later child's offset
        /// depends on it.
        /// </summary>
        void OnChildSizeChanged(Object sender, EventArgs args)
        {
            InvalidateLayout();
        }

        /// <summary>
        /// Visible children are placed end to end along the stacking axis and stretched across the
        /// other axis. Collapsed children take no space. For heights 20 and 30 stacked vertically,
        /// tops are 0 and 20, and with SizeToContent the panel height becomes 50.
        /// </summary>
        public override void InvalidateLayout()
        {
            base.InvalidateLayout();
            Double moveBy = 0.0;
            int i = 0;
            for (i = 0; i < UnderlyingCanvas.Children.Count; ++i)
            {
                UIElement item = UnderlyingCanvas.Children.GetItem(i);
                // When a child has a behavior, its setters are used, which raise the child's
                // change events that this panel listens to. That can run a nested pass, and the
                // setters' equality checks stop it from repeating once sizes hold.
                AgBehavior beh = AgBehavior.FindBehaviorByUIElement(item);
                // Hidden children are neither positioned nor sized, and they add nothing to the
                // running offset.
                if (item.Visibility == Visibility.Visible)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        if (beh != null)
                        {
                            // The panel's Height comes from its own Canvas element, so each child
                            // is stretched to the panel's full height.
                            beh.Height = Height;
                            beh.Left = moveBy;
                        }
                        else
                        {
                            item.Height = Height;
                            item.SetValue("Canvas.Left", moveBy);
                        }
                    }
                    else
                    {
                        if (beh != null)
                        {
                            beh.Width = Width;
                            beh.Top = moveBy;
                        }
                        else
                        {
                            item.Width = Width;
                            item.SetValue("Canvas.Top", moveBy);
                        }
                    }
                    try
                    {
                        TextBlock asTextBlock = (TextBlock) item;
                        // Assigning Text to itself makes a TextBlock recompute its actual size
                        // before its bounds are read.
                        asTextBlock.Text = asTextBlock.Text;
                    }
                    catch
                    {
                    }
                    // Bounds are read after positioning and the text refresh. For horizontal
                    // widths 40 and 60, lefts are 0 and 40 and moveBy ends at 100.
                    DBounds bounds = GetItemBounds(i);
                    if (Orientation == Orientation.Horizontal)
                    {
                        moveBy += bounds.Width;
                    }
                    else
                    {
                        moveBy += bounds.Height;
                    }
                }
            }
            // Setting Width or Height raises the panel's own change events, which can run layout
            // again only on the cross axis handlers, not along the stacking axis.
            if (SizeToContent)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    Width = moveBy;
                }
                else
                {
                    Height = moveBy;
                }
            }
        }
    }
}
