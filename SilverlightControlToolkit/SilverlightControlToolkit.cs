/*
 * Binds script components to named elements inside a Silverlight plugin's XAML tree, and builds
 * scrolling and layout on top of them. AgComponent keeps a per-instance dictionary of named values
 * with change events. AgBehavior attaches to one element found by name and exposes its size, its
 * Canvas position and its size-change events. ScrollContainer moves a content behavior into a
 * generated canvas and scrolls it by translating that canvas, while scrollers linked through its
 * Scroller property drive the scroll by an animated page flip or by press-and-hold buttons. Grid,
 * built on AgLayoutManager, positions and sizes child behaviors from margin and alignment named
 * values, and Plugin, ElementName and, for ScrollContainer, Content must be set before Initialize.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Animation;
using Sys;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// Base for every component here. It holds the plugin reference and a dictionary of named
    /// values that other components, such as Grid, read as attached settings and watch through
    /// namedValueChanged.
    /// </summary>
    public class AgComponent : Sys.Component
    {
        /// <summary>
        /// Keyed by setting name, with values of any type. Grid stores margins as doubles and
        /// alignments as enum values under its static key strings.
        /// </summary>
        private System.Dictionary m_namedValues = new System.Dictionary();
        private System.Silverlight.SilverlightControl m_plugin;

        /// <summary>
        /// Looks up the handlers registered under the given event name and invokes them with empty
        /// arguments. Nothing happens when no handler was added. ScrollContainer raises its scroll
        /// and max-scroll events through this.
        /// </summary>
        protected void RaiseEvent(string name)
        {
            Sys.EventHandler handler = (Sys.EventHandler)Events.GetHandler(name);
            if (handler != null)
            {
                handler.Invoke(this, Sys.EventArgs.Empty);
            }
        }

        public object GetNamedValue(string name)
        {
            return m_namedValues[name];
        }

        /// <summary>
        /// Stores a value and raises namedValueChanged with the old and new values, but only when
        /// Equals reports a difference, so setting the same value twice raises one event. Example:
        /// setting Grid.MarginLeft to 10 on a grid child makes the grid re-lay out that child.
        /// </summary>
        public void SetNamedValue(string name, object value)
        {
            if (!Equals(m_namedValues[name], value))
            {
                // The old value is read before it is overwritten so that handlers receive both.
                object oldValue = m_namedValues[name];
                m_namedValues[name] = value;
                OnNamedValueChanged(name, oldValue, value);
            }
        }

        /// <summary>
        /// Virtual so that subclasses can react alongside or instead of handlers. The argument
        /// object is built only when a handler exists.
        /// </summary>
        protected virtual void OnNamedValueChanged(string name, object oldValue, object newValue)
        {
            NamedValueChangedEventHandler handler = (NamedValueChangedEventHandler)Events.GetHandler("namedValueChanged");
            if (handler != null)
            {
                NamedValueChangedEventArgs args = new NamedValueChangedEventArgs();
                args.Name = name;
                args.OldValue = oldValue;
                args.NewValue = newValue;
                handler.Invoke(this, args);
            }
        }

        public void add_namedValueChanged(NamedValueChangedEventHandler handler)
        {
            Events.AddHandler("namedValueChanged", handler);
        }

        public void remove_namedValueChanged(NamedValueChangedEventHandler handler)
        {
            Events.RemoveHandler("namedValueChanged", handler);
        }

        /// <summary>
        /// The Silverlight control hosting the XAML. Behaviors use its Content to find elements and
        /// to check generated names.
        /// </summary>
        public System.Silverlight.SilverlightControl Plugin
        {
            get
            {
                return m_plugin;
            }
            set
            {
                m_plugin = value;
            }
        }

        public AgComponent()
        {
        }

        /// <summary>
        /// Requires Plugin to be set before initialization. Base component initialization runs
        /// first, and then the check throws InvalidOperation if Plugin is missing.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (m_plugin == null)
            {
                throw System.Exception.InvalidOperation("AgComponent Plugin property not set.");
            }
        }
    }

    /// <summary>
    /// Attaches a component to one XAML element, which Initialize locates by ElementName in the
    /// plugin content. The component ID is set to the same name, so Grid and AgLayoutManager can go
    /// from an element's Name to its behavior through Sys.Application.FindComponent.
    /// </summary>
    public class AgBehavior : AgComponent
    {
        /// <summary>
        /// Shared by all instances, so generated names stay distinct across plugins on the page.
        /// </summary>
        private static int s_lastGenerated;
        private string m_elementName;
        private System.Silverlight.Presentation.UIElement m_element;

        /// <summary>
        /// The getter reads the rendered width for text blocks and the declared width otherwise.
        /// The setter writes the element's declared width and raises widthChanged only on a real
        /// change.
        /// </summary>
        public double Width
        {
            get
            {
                // If reading ActualWidth through the TextBlock cast fails, the exception is
                // swallowed and the declared Width is returned instead.
                try
                {
                    System.Silverlight.Presentation.TextBlock textBlock = (System.Silverlight.Presentation.TextBlock)Element;
                    return textBlock.ActualWidth;
                }
                catch
                {
                }
                return m_element.Width;
            }
            set
            {
                // This equality test ends feedback loops. Grid sets a stretched child's width, the
                // child's widthChanged calls back into Grid, and the second identical assignment
                // stops here.
                if (m_element.Width != value)
                {
                    m_element.Width = value;
                    OnWidthChanged();
                }
            }
        }

        protected virtual void OnWidthChanged()
        {
            Sys.EventHandler handler = (Sys.EventHandler)Events.GetHandler("widthChanged");
            if (handler != null)
            {
                handler.Invoke(this, Sys.EventArgs.Empty);
            }
        }

        public void add_widthChanged(Sys.EventHandler handler)
        {
            Events.AddHandler("widthChanged", handler);
        }

        public void remove_widthChanged(Sys.EventHandler handler)
        {
            Events.RemoveHandler("widthChanged", handler);
        }

        /// <summary>
        /// Canvas.Left attached property of the element. The getter assumes the stored value is a
        /// double. Reading or writing it raises no event, so a position change never triggers a
        /// Grid re-layout.
        /// </summary>
        public double Left
        {
            get
            {
                return (double)Element.GetValue("Canvas.Left");
            }
            set
            {
                Element.SetValue("Canvas.Left", value);
            }
        }

        public double Top
        {
            get
            {
                return (double)Element.GetValue("Canvas.Top");
            }
            set
            {
                Element.SetValue("Canvas.Top", value);
            }
        }

        /// <summary>
        /// Same scheme as Width: rendered height for a text block, declared height otherwise, and
        /// heightChanged raised only when the assigned value differs.
        /// </summary>
        public double Height
        {
            get
            {
                try
                {
                    System.Silverlight.Presentation.TextBlock textBlock = (System.Silverlight.Presentation.TextBlock)Element;
                    return textBlock.ActualHeight;
                }
                catch
                {
                }
                return m_element.Height;
            }
            set
            {
                if (m_element.Height != value)
                {
                    m_element.Height = value;
                    OnHeightChanged();
                }
            }
        }

        protected virtual void OnHeightChanged()
        {
            Sys.EventHandler handler = (Sys.EventHandler)Events.GetHandler("heightChanged");
            if (handler != null)
            {
                handler.Invoke(this, Sys.EventArgs.Empty);
            }
        }

        public void add_heightChanged(Sys.EventHandler handler)
        {
            Events.AddHandler("heightChanged", handler);
        }

        public void remove_heightChanged(Sys.EventHandler handler)
        {
            Events.RemoveHandler("heightChanged", handler);
        }

        /// <summary>
        /// Setting the name also sets the component ID, so FindComponent given this element's Name
        /// returns this behavior. It must be set before Initialize.
        /// </summary>
        public string ElementName
        {
            get
            {
                return m_elementName;
            }
            set
            {
                m_elementName = value;
                ID = value;
            }
        }

        /// <summary>
        /// Null until Initialize has found the element. The Width, Height, Left and Top accessors
        /// all dereference it.
        /// </summary>
        public System.Silverlight.Presentation.UIElement Element
        {
            get
            {
                return m_element;
            }
        }

        /// <summary>
        /// Returns a name not yet used in the plugin's content. FindName throwing or returning null
        /// is taken to mean the name is free. If a name is found, the method recurses with the next
        /// counter value.
        /// The counter is static, so names never repeat within the page even across different
        /// plugins.
        /// </summary>
        public static string GenerateName(System.Silverlight.SilverlightControl plugin)
        {
            // The counter is incremented before use, so the first name ends in 1, and a number
            // consumed by a taken name is skipped for good.
            string generatedName = "__sct_generated_" + (++s_lastGenerated);
            try
            {
                return (plugin.Content.FindName(generatedName) == null) ? generatedName : GenerateName(plugin);
            }
            catch
            {
                return generatedName;
            }
        }

        public AgBehavior()
        {
        }

        /// <summary>
        /// Needs ElementName, and Plugin for the lookup. Base initialization, including
        /// AgComponent's Plugin check, runs only after the element has been found.
        /// </summary>
        public override void Initialize()
        {
            if (string.IsNullOrEmpty(m_elementName))
            {
                throw System.Exception.InvalidOperation("ElementName property not set");
            }
            // Lookup exceptions are swallowed, so a failed lookup and a missing name both reach
            // the single null check below.
            try
            {
                m_element = (System.Silverlight.Presentation.UIElement)Plugin.Content.FindName(m_elementName);
            }
            catch
            {
            }
            // When Plugin is unset, Plugin.Content throws inside the try above, so this
            // element-name error is also what surfaces in that case.
            if (m_element == null)
            {
                throw System.Exception.Argument("elementName", "Element name does not exist in xaml file");
            }
            base.Initialize();
        }
    }

    /// <summary>
    /// Scrolls a content behavior inside a Canvas element. Initialize moves the content's element
    /// into a generated canvas inside this one, and ScrollX and ScrollY are the negated translation
    /// of that canvas. MaxScrollX and MaxScrollY track how far the content overhangs the container
    /// and are recomputed when either one changes size.
    /// </summary>
    public class ScrollContainer : AgBehavior
    {
        /// <summary>
        /// Generated name of the inner canvas, valid only after Initialize. Page-flip scrollers use
        /// it as their storyboard target.
        /// </summary>
        public string ContentBoxName
        {
            get
            {
                return m_contentBox.ID;
            }
        }

        /// <summary>
        /// Keeps a two-way link. The old scroller's ScrollContainer is cleared before the new
        /// scroller is pointed at this container.
        /// </summary>
        public IScroller Scroller
        {
            get
            {
                return m_scroller;
            }
            set
            {
                if (m_scroller != null)
                {
                    m_scroller.ScrollContainer = null;
                }
                m_scroller = value;
                if (m_scroller != null)
                {
                    m_scroller.ScrollContainer = this;
                }
            }
        }

        /// <summary>
        /// Must be set before Initialize, which moves its element. After initialization the setter
        /// throws.
        /// </summary>
        public AgBehavior Content
        {
            get
            {
                return m_content;
            }
            set
            {
                if (IsInitialized)
                {
                    throw System.Exception.InvalidOperation("Content property cannot be set after initialization");
                }
                m_content = value;
            }
        }

        /// <summary>
        /// The element viewed as a Canvas. Initialize has already checked that its Children can be
        /// read.
        /// </summary>
        public System.Silverlight.Presentation.Canvas Container
        {
            get
            {
                return (System.Silverlight.Presentation.Canvas)Element;
            }
        }

        /// <summary>
        /// Overhang of the content over the container on each axis, floored at zero. Example:
        /// content 500 wide in a container 200 wide gives MaxScrollX 300, and content 150 wide
        /// gives 0.
        /// </summary>
        private void ComputeMaxScrolls()
        {
            double tmp = Content.Width - Width;
            MaxScrollX = (tmp > 0d) ? tmp : 0d;

            tmp = (Content.Height - Height);
            MaxScrollY = (tmp > 0d) ? tmp : 0d;
        }

        /// <summary>
        /// The container's own size also changes the overhang, so both overrides recompute after
        /// raising the base event.
        /// </summary>
        protected override void OnWidthChanged()
        {
            base.OnWidthChanged();
            ComputeMaxScrolls();
        }

        protected override void OnHeightChanged()
        {
            base.OnHeightChanged();
            ComputeMaxScrolls();
        }

        /// <summary>
        /// A positive scroll moves the content left or up: setting ScrollX to 30 sets the inner
        /// canvas TranslateX to -30. No clamping is done here; the scroll bar clamps its own steps.
        /// </summary>
        public double ScrollX
        {
            get
            {
                return -m_contentBox.TranslateX;
            }
            set
            {
                m_contentBox.TranslateX = -value;
            }
        }

        public double ScrollY
        {
            get
            {
                return -m_contentBox.TranslateY;
            }
            set
            {
                m_contentBox.TranslateY = -value;
            }
        }

        /// <summary>
        /// The private setter raises maxScrollXChanged only when the computed value differs.
        /// </summary>
        public double MaxScrollX
        {
            get
            {
                return m_maxScrollX;
            }
            private set
            {
                if (m_maxScrollX != value)
                {
                    m_maxScrollX = value;
                    RaiseEvent("maxScrollXChanged");
                }
            }
        }

        public double MaxScrollY
        {
            get
            {
                return m_maxScrollY;
            }
            private set
            {
                if (m_maxScrollY != value)
                {
                    m_maxScrollY = value;
                    RaiseEvent("maxScrollYChanged");
                }
            }
        }

        /// <summary>
        /// Shared by the content's width and height events, and recomputes both axes.
        /// </summary>
        private void OnContentSizeChanged(object sender, Sys.EventArgs args)
        {
            ComputeMaxScrolls();
        }

        /// <summary>
        /// Runs whenever the inner canvas raises TranslateXChanged and re-exposes that change as
        /// scrollXChanged.
        /// </summary>
        private void OnContentBoxTranslateXChanged(object sender, Sys.EventArgs args)
        {
            RaiseEvent("scrollXChanged");
            Sys.Debug.Trace("ScrollX: " + ScrollX.ToString());
        }

        private void OnContentBoxTranslateYChanged(object sender, Sys.EventArgs args)
        {
            RaiseEvent("scrollYChanged");
            Sys.Debug.Trace("ScrollY: " + ScrollY.ToString());
        }

        public void add_scrollXChanged(Sys.EventHandler handler)
        {
            Events.AddHandler("scrollXChanged", handler);
        }

        public void add_scrollYChanged(Sys.EventHandler handler)
        {
            Events.AddHandler("scrollYChanged", handler);
        }

        public void add_maxScrollXChanged(Sys.EventHandler handler)
        {
            Events.AddHandler("maxScrollXChanged", handler);
        }

        public void add_maxScrollYChanged(Sys.EventHandler handler)
        {
            Events.AddHandler("maxScrollYChanged", handler);
        }

        public void remove_scrollXChanged(Sys.EventHandler handler)
        {
            Events.RemoveHandler("scrollXChanged", handler);
        }

        public void remove_scrollYChanged(Sys.EventHandler handler)
        {
            Events.RemoveHandler("scrollYChanged", handler);
        }

        public void remove_maxScrollXChanged(Sys.EventHandler handler)
        {
            Events.RemoveHandler("maxScrollXChanged", handler);
        }

        public void remove_maxScrollYChanged(Sys.EventHandler handler)
        {
            Events.RemoveHandler("maxScrollYChanged", handler);
        }

        /// <summary>
        /// Order matters here. Base initialization finds the element, the Canvas test follows, and
        /// then the content element is detached from its current parent and re-added inside a new
        /// named canvas placed in this container.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            System.Silverlight.Presentation.Canvas container = Element as System.Silverlight.Presentation.Canvas;

            // A non-Canvas element gives a null container, so the Children access is used as the
            // Canvas test: it throws for such an element.
            try
            {
                object children = container.Children;
            }
            catch
            {
                throw System.Exception.InvalidOperation("Xaml element attached to this behavior must be a Canvas");
            }

            ((System.Silverlight.Presentation.Canvas)m_content.Element.GetParent()).Children.Remove(m_content.Element);

            // A fresh name keeps the inner canvas from colliding with existing elements. It also
            // lets the Translatable and later storyboards refer to it.
            string contentBoxName = GenerateName(Plugin);

            // Created against the plugin root. It joins the visible tree through the Add calls
            // below.
            System.Silverlight.Presentation.Canvas contentBox = System.Silverlight.Presentation.UIFactory.CreateCanvas(Plugin.Content.Root, contentBoxName, false);

            // The inner canvas becomes a child of this container, and the content element becomes
            // the inner canvas's only child.
            Container.Children.Add(contentBox);
            contentBox.Children.Add(m_content.Element);

            // The wrapper is bound to the inner canvas through its generated name and shares this
            // container's plugin. Its translation is what scrolling changes.
            m_contentBox = new Translatable();
            m_contentBox.ElementName = contentBoxName;
            m_contentBox.Plugin = Plugin;
            m_contentBox.Initialize();

            // Starts unscrolled, then computes the first overhang before any size event arrives.
            m_contentBox.TranslateX = 0.0;
            m_contentBox.TranslateY = 0.0;
            ComputeMaxScrolls();

            // The delegates are kept in fields so the same instances remain available after
            // subscription.
            m_onContentSizeChangedHandler = new Sys.EventHandler(OnContentSizeChanged);
            m_onContentBoxTranslateXChangedHandler = new Sys.EventHandler(OnContentBoxTranslateXChanged);
            m_onContentBoxTranslateYChangedHandler = new Sys.EventHandler(OnContentBoxTranslateYChanged);

            // Content size changes recompute the overhang, and translate changes of the inner
            // canvas become scroll events.
            m_content.add_heightChanged(m_onContentSizeChangedHandler);
            m_content.add_widthChanged(m_onContentSizeChangedHandler);
            m_contentBox.TranslateXChanged += m_onContentBoxTranslateXChangedHandler;
            m_contentBox.TranslateYChanged += m_onContentBoxTranslateYChangedHandler;
        }

        private Sys.EventHandler m_onContentSizeChangedHandler;
        private Sys.EventHandler m_onContentBoxTranslateXChangedHandler;
        private Sys.EventHandler m_onContentBoxTranslateYChangedHandler;
        private Translatable m_contentBox;
        private IScroller m_scroller;
        private AgBehavior m_content;
        private double m_maxScrollX;
        private double m_maxScrollY;
    }

    /// <summary>
    /// Base for layouts over a Canvas element. Child changes go through the add and remove methods,
    /// which call overridable hooks and then InvalidateLayout. This class lays nothing out itself:
    /// InvalidateLayout is empty, and subclasses decide whether to honour LayoutSuspended.
    /// </summary>
    public class AgLayoutManager : AgBehavior
    {
        private bool m_layoutSuspended;
        private System.Silverlight.Presentation.Canvas m_underlyingCanvas;

        protected bool LayoutSuspended
        {
            get
            {
                return m_layoutSuspended;
            }
        }

        /// <summary>
        /// Only sets a flag. Subclasses check it in their layout methods, so a batch of child
        /// changes can be made without a layout after each one.
        /// </summary>
        public void SuspendLayout()
        {
            m_layoutSuspended = true;
        }

        /// <summary>
        /// Clears the flag first, then lays out once to catch up with the changes made while
        /// suspended.
        /// </summary>
        public void ResumeLayout()
        {
            m_layoutSuspended = false;
            InvalidateLayout();
        }

        protected System.Silverlight.Presentation.Canvas UnderlyingCanvas
        {
            get
            {
                return m_underlyingCanvas;
            }
        }

        /// <summary>
        /// Adds to the canvas, lets the subclass hook the new child, then requests a layout. This
        /// order lets Grid subscribe to the child before the layout runs.
        /// </summary>
        public void AddUIElement(System.Silverlight.Presentation.UIElement item)
        {
            m_underlyingCanvas.Children.Add(item);
            OnUIElementAdded(item);
            InvalidateLayout();
        }

        public void RemoveUIElement(System.Silverlight.Presentation.UIElement item)
        {
            m_underlyingCanvas.Children.Remove(item);
            OnUIElementRemoved(item);
            InvalidateLayout();
        }

        public void InsertUIElementAt(System.Silverlight.Presentation.UIElement item, int index)
        {
            m_underlyingCanvas.Children.Insert(index, item);
            OnUIElementAdded(item);
            InvalidateLayout();
        }

        /// <summary>
        /// The child is read before removal so that the hook still receives it.
        /// </summary>
        public void RemoveAt(int index)
        {
            System.Silverlight.Presentation.UIElement item = m_underlyingCanvas.Children.GetItem(index);
            m_underlyingCanvas.Children.RemoveAt(index);
            OnUIElementRemoved(item);
            InvalidateLayout();
        }

        protected virtual void OnUIElementAdded(System.Silverlight.Presentation.UIElement item)
        {
        }

        protected virtual void OnUIElementRemoved(System.Silverlight.Presentation.UIElement item)
        {
        }

        public virtual void InvalidateLayout()
        {
        }

        /// <summary>
        /// Resolves the underlying canvas, rejects a non-Canvas element the same way
        /// ScrollContainer does, then runs a first layout. In Grid, that first layout runs before
        /// Grid creates its child handlers.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_underlyingCanvas = Element as System.Silverlight.Presentation.Canvas;

            try
            {
                object children = m_underlyingCanvas.Children;
            }
            catch
            {
                throw System.Exception.InvalidOperation("Xaml element attached to this behavior must be a Canvas");
            }

            InvalidateLayout();
        }

        /// <summary>
        /// Returns the bounds of the child at index. They come from the child's behavior when
        /// FindComponent finds one under the element's Name. Otherwise they come from the element:
        /// rendered size for text blocks, declared size when the TextBlock read fails, and position
        /// from the Canvas.Left and Canvas.Top attached properties.
        /// </summary>
        protected DBounds GetItemBounds(int index)
        {
            System.Silverlight.Presentation.UIElement uEl = m_underlyingCanvas.Children.GetItem(index);
            AgBehavior behavior = (AgBehavior)Sys.Application.FindComponent(uEl.Name);
            DBounds r = new DBounds();
            if (behavior != null)
            {
                r.Width = behavior.Width;
                r.Height = behavior.Height;
                r.Left = behavior.Left;
                r.Top = behavior.Top;
            }
            else
            {
                try
                {
                    System.Silverlight.Presentation.TextBlock textBlock = (System.Silverlight.Presentation.TextBlock)uEl;
                    r.Width = textBlock.ActualWidth;
                    r.Height = textBlock.ActualHeight;
                }
                catch
                {
                    r.Width = uEl.Width;
                    r.Height = uEl.Height;
                }
                r.Left = (double)uEl.GetValue("Canvas.Left");
                r.Top = (double)uEl.GetValue("Canvas.Top");
            }
            return r;
        }
    }

    /// <summary>
    /// Lays out every child of its canvas relative to the grid's own size, using margin and
    /// alignment named values stored on the child's AgBehavior. Every child element needs a
    /// behavior findable by its Name, or the grid throws. A change to a child's layout values or
    /// size, or to the grid's own size, triggers a re-layout.
    /// </summary>
    public class Grid : AgLayoutManager
    {
        private NamedValueChangedEventHandler m_childNamedValueChangedHandler;
        private Sys.EventHandler m_childSizeChangedHandler;

        /// <summary>
        /// Keys under which children store their layout settings through SetNamedValue. Margins are
        /// doubles and alignments are enum values.
        /// </summary>
        public static readonly string MarginLeft = "Grid.MarginLeft";
        public static readonly string MarginRight = "Grid.MarginRight";
        public static readonly string MarginTop = "Grid.MarginTop";
        public static readonly string MarginBottom = "Grid.MarginBottom";
        public static readonly string HorizontalAlignment = "Grid.HorizontalAlignment";
        public static readonly string VerticalAlignment = "Grid.VerticalAlignment";

        /// <summary>
        /// Before initialization nothing is subscribed here; Initialize subscribes to every child
        /// present at that point.
        /// </summary>
        protected override void OnUIElementAdded(System.Silverlight.Presentation.UIElement item)
        {
            base.OnUIElementAdded(item);
            if (IsInitialized)
            {
                AgBehavior behavior = (AgBehavior)Sys.Application.FindComponent(item.Name);

                if (behavior == null)
                {
                    throw System.Exception.InvalidOperation("A grid cannot contains UIElements without attached AgBehavior");
                }

                behavior.add_namedValueChanged(m_childNamedValueChangedHandler);
                behavior.add_widthChanged(m_childSizeChangedHandler);
                behavior.add_heightChanged(m_childSizeChangedHandler);
            }
        }

        /// <summary>
        /// Mirrors the add hook and removes the same handler instances that were added.
        /// </summary>
        protected override void OnUIElementRemoved(System.Silverlight.Presentation.UIElement item)
        {
            base.OnUIElementRemoved(item);
            if (IsInitialized)
            {
                AgBehavior behavior = (AgBehavior)Sys.Application.FindComponent(item.Name);

                if (behavior == null)
                {
                    throw System.Exception.InvalidOperation("A grid cannot contains UIElements without attached AgBehavior");
                }

                behavior.remove_namedValueChanged(m_childNamedValueChangedHandler);
                behavior.remove_widthChanged(m_childSizeChangedHandler);
                behavior.remove_heightChanged(m_childSizeChangedHandler);
            }
        }

        /// <summary>
        /// Only the six layout keys cause a re-layout, and only the sending child is laid out
        /// again. Other named values on a child are ignored.
        /// </summary>
        private void OnChildNamedValueChanged(object sender, NamedValueChangedEventArgs args)
        {
            if (args.Name == MarginBottom || args.Name == MarginLeft || args.Name == MarginRight || args.Name == MarginTop || args.Name == HorizontalAlignment || args.Name == VerticalAlignment)
            {
                UpdateLayout((AgBehavior)sender);
            }
        }

        private void OnChildSizeChanged(object sender, Sys.EventArgs args)
        {
            UpdateLayout((AgBehavior)sender);
        }

        /// <summary>
        /// After base initialization, which has already run one layout, creates the handlers once
        /// and subscribes to each existing child. A child without a behavior throws
        /// InvalidOperation.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_childNamedValueChangedHandler = new NamedValueChangedEventHandler(OnChildNamedValueChanged);
            m_childSizeChangedHandler = new Sys.EventHandler(OnChildSizeChanged);

            for (int i = 0; i < UnderlyingCanvas.Children.Count; i++)
            {
                AgBehavior behavior = (AgBehavior)Sys.Application.FindComponent(UnderlyingCanvas.Children.GetItem(i).Name);

                if (behavior == null)
                {
                    throw System.Exception.InvalidOperation("A grid cannot contains UIElements without attached AgBehavior");
                }

                behavior.add_namedValueChanged(m_childNamedValueChangedHandler);
                behavior.add_widthChanged(m_childSizeChangedHandler);
                behavior.add_heightChanged(m_childSizeChangedHandler);
            }
        }

        /// <summary>
        /// The grid's size drives every child's position, so once the grid is initialized a change
        /// re-lays out all children.
        /// </summary>
        protected override void OnHeightChanged()
        {
            base.OnHeightChanged();
            if (IsInitialized)
            {
                InvalidateLayout();
            }
        }

        protected override void OnWidthChanged()
        {
            base.OnWidthChanged();
            if (IsInitialized)
            {
                InvalidateLayout();
            }
        }

        /// <summary>
        /// Walks every child in canvas order and lays each one out. Does nothing while layout is
        /// suspended.
        /// </summary>
        public override void InvalidateLayout()
        {
            if (!LayoutSuspended)
            {
                base.InvalidateLayout();

                for (int i = 0; i < UnderlyingCanvas.Children.Count; i++)
                {
                    System.Silverlight.Presentation.UIElement uEl = UnderlyingCanvas.Children.GetItem(i);
                    AgBehavior child = (AgBehavior)Sys.Application.FindComponent(uEl.Name);

                    if (child == null)
                    {
                        throw System.Exception.InvalidOperation("A grid cannot contains UIElements without attached AgBehavior");
                    }

                    UpdateLayout(child);
                }
            }
        }

        /// <summary>
        /// Computes one child's position, and under Stretch its size, from the grid's current Width
        /// and Height. Missing named values default to Stretch and to margins of 0. An alignment
        /// value that matches no case leaves that axis untouched.
        /// </summary>
        public void UpdateLayout(AgBehavior child)
        {
            if (!LayoutSuspended)
            {
                object vAlign = child.GetNamedValue(VerticalAlignment);
                object hAlign = child.GetNamedValue(HorizontalAlignment);
                object mLeft = child.GetNamedValue(MarginLeft);
                object mRight = child.GetNamedValue(MarginRight);
                object mTop = child.GetNamedValue(MarginTop);
                object mBottom = child.GetNamedValue(MarginBottom);
                double left = 0.0, right = 0.0, top = 0.0, bottom = 0.0;

                // The enum members are qualified with the namespace because, inside Grid, the bare
                // names HorizontalAlignment and VerticalAlignment refer to the key strings.
                VerticalAlignment vAlignEnum = SilverlightControlToolkit.VerticalAlignment.Stretch;
                HorizontalAlignment hAlignEnum = SilverlightControlToolkit.HorizontalAlignment.Stretch;

                if (vAlign != null)
                {
                    vAlignEnum = (VerticalAlignment)vAlign;
                }

                if (hAlign != null)
                {
                    hAlignEnum = (HorizontalAlignment)hAlign;
                }

                if (mLeft != null)
                {
                    left = (double)mLeft;
                }

                if (mRight != null)
                {
                    right = (double)mRight;
                }

                if (mTop != null)
                {
                    top = (double)mTop;
                }

                if (mBottom != null)
                {
                    bottom = (double)mBottom;
                }

                // Horizontal examples for a grid 300 wide, a child 100 wide, and margins of 10
                // left and 20 right. Stretch gives Left 10 and Width 270. Center gives (300 - 100)
                // / 2 + (10 - 20) = 90. Left gives 10. Right gives 300 - (100 + 20) = 180.
                switch (hAlignEnum)
                {
                    case SilverlightControlToolkit.HorizontalAlignment.Stretch:
                        child.Left = left;
                        // Assigning Width raises the child's widthChanged, which calls
                        // UpdateLayout for this child again. The repeated assignment of the same
                        // width raises nothing, so the recursion ends there.
                        child.Width = Width - (left + right);
                        break;
                    case SilverlightControlToolkit.HorizontalAlignment.Center:
                        child.Left = ((Width - child.Width) / 2) + (left - right);
                        break;
                    case SilverlightControlToolkit.HorizontalAlignment.Left:
                        child.Left = left;
                        break;
                    case SilverlightControlToolkit.HorizontalAlignment.Right:
                        child.Left = Width - (child.Width + right);
                        break;
                }

                // The vertical cases use the same formulas with Height and the top and bottom
                // margins, with the bottom margin subtracted from the centred position.
                switch (vAlignEnum)
                {
                    case SilverlightControlToolkit.VerticalAlignment.Stretch:
                        child.Top = top;
                        child.Height = Height - (top + bottom);
                        break;
                    case SilverlightControlToolkit.VerticalAlignment.Center:
                        child.Top = ((Height - child.Height) / 2) + (top - bottom);
                        break;
                    case SilverlightControlToolkit.VerticalAlignment.Top:
                        child.Top = top;
                        break;
                    case SilverlightControlToolkit.VerticalAlignment.Bottom:
                        child.Top = Height - (child.Height + bottom);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Scrolls a ScrollContainer by animating its inner canvas with a storyboard built on first
    /// use. The storyboard targets the TranslateTransform of the content box on the axis named by
    /// TranslateAxis. Subclasses set the key frame value to the negated scroll target and begin the
    /// storyboard.
    /// </summary>
    public abstract class PageFlipScrollerBase : IScroller
    {
        /// <summary>
        /// A plain reference set through ScrollContainer.Scroller. The scroller does not subscribe
        /// to the container's events.
        /// </summary>
        public ScrollContainer ScrollContainer
        {
            get
            {
                return m_scrollContainer;
            }
            set
            {
                if (m_scrollContainer != value)
                {
                    m_scrollContainer = value;
                }
            }
        }

        protected System.Silverlight.Presentation.Animation.Storyboard PageFlipperAnim
        {
            get
            {
                return m_pageFlipperAnim;
            }
        }

        protected System.Silverlight.Presentation.Animation.SplineDoubleKeyFrame DoubleKey
        {
            get
            {
                return m_doubleKey;
            }
        }

        /// <summary>
        /// The axis letter inserted into the storyboard's target property path.
        /// </summary>
        protected abstract string TranslateAxis
        {
            get;
        }

        /// <summary>
        /// Needs ScrollContainer to be set and initialized, because ContentBoxName comes from its
        /// inner canvas. Two unique names are generated, the XAML is parsed and added to the root
        /// resources, and both objects are then fetched back by name.
        /// </summary>
        protected void InitAnim()
        {
            string storyboardName = AgBehavior.GenerateName(m_scrollContainer.Plugin);
            string doubleKeyName = AgBehavior.GenerateName(m_scrollContainer.Plugin);

            // A single key frame that reaches its value at 0.3 seconds. The value 0 is overwritten
            // before each Begin.
            string animXaml = "<Storyboard xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Name=\"" + storyboardName + "\"><DoubleAnimationUsingKeyFrames BeginTime=\"00:00:00\" Storyboard.TargetName=\"" + m_scrollContainer.ContentBoxName + "\" Storyboard.TargetProperty=\"(UIElement.RenderTransform).(TranslateTransform." + TranslateAxis + ")\"><SplineDoubleKeyFrame x:Name=\"" + doubleKeyName + "\" KeyTime=\"00:00:00.3000000\" Value=\"0\"/></DoubleAnimationUsingKeyFrames></Storyboard>";

            m_scrollContainer.Plugin.Content.Root.Resources.Add(m_scrollContainer.Plugin.Content.CreateFromXaml(animXaml));

            m_pageFlipperAnim = (System.Silverlight.Presentation.Animation.Storyboard)m_scrollContainer.Plugin.Content.FindName(storyboardName);
            m_doubleKey = (System.Silverlight.Presentation.Animation.SplineDoubleKeyFrame)m_scrollContainer.Plugin.Content.FindName(doubleKeyName);
        }

        private System.Silverlight.Presentation.Animation.Storyboard m_pageFlipperAnim;
        private System.Silverlight.Presentation.Animation.SplineDoubleKeyFrame m_doubleKey;
        private ScrollContainer m_scrollContainer;
    }

    /// <summary>
    /// Page-flips vertically: each click moves the content by one container height up or down,
    /// snapped to whole pages.
    /// </summary>
    public class VerticalPageFlipScroller : PageFlipScrollerBase
    {
        protected override string TranslateAxis
        {
            get
            {
                return "Y";
            }
        }

        /// <summary>
        /// The click handler moves from the previous button to the new one, if any.
        /// </summary>
        public Button TopButton
        {
            get
            {
                return m_topButton;
            }
            set
            {
                if (m_topButton != value)
                {
                    if (m_topButton != null)
                    {
                        m_topButton.remove_click(m_onTopClick);
                    }
                    m_topButton = value;
                    if (m_topButton != null)
                    {
                        m_topButton.add_click(m_onTopClick);
                    }
                }
            }
        }

        /// <summary>
        /// Same handler handoff as TopButton, for the downward click handler.
        /// </summary>
        public Button BottomButton
        {
            get
            {
                return m_bottomButton;
            }
            set
            {
                if (m_bottomButton != value)
                {
                    if (m_bottomButton != null)
                    {
                        m_bottomButton.remove_click(m_onBottomClick);
                    }
                    m_bottomButton = value;
                    if (m_bottomButton != null)
                    {
                        m_bottomButton.add_click(m_onBottomClick);
                    }
                }
            }
        }

        /// <summary>
        /// Positions are measured in pages of one container height, rounded half away from zero.
        /// Example: height 100 and MaxScrollY 250 give nPages 3 and a snapped maxScroll of 300. At
        /// ScrollY 150 the page is 2, so the target is 100. At page 3 or beyond the target is 200,
        /// and at page 0 or less it is 0.
        /// </summary>
        private void OnTopClick(object sender, Sys.EventArgs args)
        {
            if (ScrollContainer != null)
            {
                double pos = ScrollContainer.ScrollY;
                double h = ScrollContainer.Height;

                double maxScroll = ScrollContainer.MaxScrollY;
                // Rounded through an int, so nPages and page are whole numbers even though they
                // are stored as doubles.
                double nPages = (int)System.Math.Round(maxScroll / h, System.MidpointRounding.AwayFromZero);
                maxScroll = nPages * h;
                double page = (int)System.Math.Round(pos / h, System.MidpointRounding.AwayFromZero);
                double moveTo = 0.0;

                if (page <= 0.0)
                {
                    moveTo = 0.0;
                }
                else if (page >= nPages)
                {
                    moveTo = maxScroll - h;
                }
                else
                {
                    moveTo = h * (page - 1);
                }
                // The storyboard is created on the first click, when ScrollContainer is known to
                // be set.
                if (PageFlipperAnim == null)
                {
                    InitAnim();
                }
                // Negated because ScrollY is the negated TranslateY, so the animation ends with
                // ScrollY equal to moveTo.
                DoubleKey.Value = -moveTo;
                PageFlipperAnim.Begin();
            }
        }

        /// <summary>
        /// Uses the same page arithmetic as OnTopClick. Example: height 100, MaxScrollY 250 and
        /// ScrollY 150 give page 2 and a target of 300. From ScrollY 0 the target is 100.
        /// </summary>
        private void OnBottomClick(object sender, Sys.EventArgs args)
        {
            if (ScrollContainer != null)
            {
                double pos = ScrollContainer.ScrollY;
                double h = ScrollContainer.Height;

                double maxScroll = ScrollContainer.MaxScrollY;
                double nPages = (int)System.Math.Round(maxScroll / h, System.MidpointRounding.AwayFromZero);
                maxScroll = nPages * h;
                double page = (int)System.Math.Round(pos / h, System.MidpointRounding.AwayFromZero);
                double moveTo = 0.0;

                // From page 0 the target is the second page, if there are pages to scroll. From the
                // last page or beyond, it is the snapped maxScroll. Anywhere else, it is one page
                // down. The target is not clamped to MaxScrollY, so snapping can land up to half a
                // page past it.
                if (page <= 0.0 && nPages > 0.0)
                {
                    moveTo = h;
                }
                else if (page >= nPages)
                {
                    moveTo = maxScroll;
                }
                else
                {
                    moveTo = h * (page + 1);
                }
                if (PageFlipperAnim == null)
                {
                    InitAnim();
                }
                DoubleKey.Value = -moveTo;
                PageFlipperAnim.Begin();
            }
        }

        /// <summary>
        /// The delegates are created once, so the same instances can be removed from a button when
        /// TopButton or BottomButton is reassigned.
        /// </summary>
        public VerticalPageFlipScroller()
        {
            m_onTopClick = new Sys.EventHandler(OnTopClick);
            m_onBottomClick = new Sys.EventHandler(OnBottomClick);
        }

        private Button m_topButton;
        private Button m_bottomButton;
        private Sys.EventHandler m_onTopClick;
        private Sys.EventHandler m_onBottomClick;
    }

    /// <summary>
    /// Press-and-hold scrolling. Holding the minus or plus button calls ApplyMinusTick or
    /// ApplyPlusTick once on press, then every TimeSpan milliseconds until release. Subclasses
    /// supply the step in those two methods.
    /// </summary>
    public abstract class ScrollBarBase : IScroller
    {
        public ScrollBarBase()
        {
            m_onMinusDown = new System.Silverlight.Presentation.MouseEventHandler(OnMinusMouseDown);
            m_onMinusUp = new System.Silverlight.Presentation.MouseEventHandler(OnMinusMouseUp);
            m_onPlusDown = new System.Silverlight.Presentation.MouseEventHandler(OnPlusMouseDown);
            m_onPlusUp = new System.Silverlight.Presentation.MouseEventHandler(OnPlusMouseUp);
        }

        /// <summary>
        /// Repeat interval in milliseconds for setInterval, 25 by default. It is read at each
        /// press, so a change takes effect from the next press.
        /// </summary>
        public int TimeSpan
        {
            get
            {
                return m_timeSpan;
            }
            set
            {
                m_timeSpan = value;
            }
        }

        /// <summary>
        /// Moves the mouse-down and mouse-up listeners from the old button's element to the new
        /// one. PlusBtn does the same for the plus handlers.
        /// </summary>
        public Button MinusBtn
        {
            get
            {
                return m_minusBtn;
            }
            set
            {
                if (m_minusBtn != null)
                {
                    m_minusBtn.Element.RemoveEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonDown, m_onMinusDown);
                    m_minusBtn.Element.RemoveEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonUp, m_onMinusUp);
                }
                m_minusBtn = value;
                if (m_minusBtn != null)
                {
                    m_minusBtn.Element.AddEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonDown, m_onMinusDown);
                    m_minusBtn.Element.AddEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonUp, m_onMinusUp);
                }
            }
        }

        public Button PlusBtn
        {
            get
            {
                return m_plusBtn;
            }
            set
            {
                if (m_plusBtn != null)
                {
                    m_plusBtn.Element.RemoveEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonDown, m_onPlusDown);
                    m_plusBtn.Element.RemoveEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonUp, m_onPlusUp);
                }
                m_plusBtn = value;
                if (m_plusBtn != null)
                {
                    m_plusBtn.Element.AddEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonDown, m_onPlusDown);
                    m_plusBtn.Element.AddEventListener(System.Silverlight.Presentation.InputEvent.MouseLeftButtonUp, m_onPlusUp);
                }
            }
        }

        protected virtual void OnMinusMouseDown(object sender, System.Silverlight.Presentation.MouseEventArgs args)
        {
            // Scrolls one step immediately, then repeats every TimeSpan milliseconds through
            // window.setInterval until the button is released. An interval left running by a press
            // whose release never arrived is cleared first.
            OnMinusTick(null, null);
            System.Type.InvokeMethod(null, "clearInterval", m_intervalID);
            m_intervalID = System.Type.InvokeMethod(null, "setInterval", new Sys.EventHandler(OnMinusTick), m_timeSpan);
        }

        protected virtual void OnPlusMouseDown(object sender, System.Silverlight.Presentation.MouseEventArgs args)
        {
            OnPlusTick(null, null);
            System.Type.InvokeMethod(null, "clearInterval", m_intervalID);
            m_intervalID = System.Type.InvokeMethod(null, "setInterval", new Sys.EventHandler(OnPlusTick), m_timeSpan);
        }

        /// <summary>
        /// Stops the repeat and overwrites the stored id with the return value of clearInterval.
        /// </summary>
        protected virtual void OnMinusMouseUp(object sender, System.Silverlight.Presentation.MouseEventArgs args)
        {
            m_intervalID = System.Type.InvokeMethod(null, "clearInterval", m_intervalID);
        }

        protected virtual void OnPlusMouseUp(object sender, System.Silverlight.Presentation.MouseEventArgs args)
        {
            m_intervalID = System.Type.InvokeMethod(null, "clearInterval", m_intervalID);
        }

        /// <summary>
        /// Skips the step when no container is linked or the plus button's IsMouseInner is false.
        /// The interval keeps running in that case until mouse up.
        /// </summary>
        private void OnPlusTick(object sender, Sys.EventArgs args)
        {
            if (ScrollContainer != null && m_plusBtn.IsMouseInner)
            {
                ApplyPlusTick();
            }
        }

        /// <summary>
        /// Empty by default, so a subclass that overrides neither method scrolls nothing.
        /// </summary>
        protected virtual void ApplyPlusTick()
        {
        }

        protected virtual void ApplyMinusTick()
        {
        }

        private void OnMinusTick(object sender, Sys.EventArgs args)
        {
            if (ScrollContainer != null && m_minusBtn.IsMouseInner)
            {
                ApplyMinusTick();
            }
        }

        public ScrollContainer ScrollContainer
        {
            get
            {
                return m_scrollContainer;
            }
            set
            {
                if (m_scrollContainer != value)
                {
                    m_scrollContainer = value;
                }
            }
        }

        /// <summary>
        /// Id of the running repeat interval, shared by both buttons. A press on one button
        /// therefore clears an interval started by the other.
        /// </summary>
        private object m_intervalID;
        private System.Silverlight.Presentation.MouseEventHandler m_onMinusDown;
        private System.Silverlight.Presentation.MouseEventHandler m_onMinusUp;
        private System.Silverlight.Presentation.MouseEventHandler m_onPlusDown;
        private System.Silverlight.Presentation.MouseEventHandler m_onPlusUp;
        private Button m_minusBtn;
        private Button m_plusBtn;
        private ScrollContainer m_scrollContainer;
        private int m_timeSpan = 25;
    }

    /// <summary>
    /// Scrolls horizontally by 5 pixels per tick, clamped to the range 0 to MaxScrollX. At the
    /// default 25 millisecond interval that is 200 pixels per second while a button is held.
    /// </summary>
    public class HorizontalScrollBar : ScrollBarBase
    {
        protected override void ApplyMinusTick()
        {
            // Example: ScrollX 3 gives -2, which is clamped to 0.
            double pos = ScrollContainer.ScrollX - 5.0;
            ScrollContainer.ScrollX = (pos > 0.0) ? pos : 0.0;
        }

        protected override void ApplyPlusTick()
        {
            double pos = ScrollContainer.ScrollX + 5.0;
            // Example: MaxScrollX 300 and ScrollX 298 give 303, which is clamped to 300.
            ScrollContainer.ScrollX = (pos > ScrollContainer.MaxScrollX) ? ScrollContainer.MaxScrollX : pos;
        }
    }
}
