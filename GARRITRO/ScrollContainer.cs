/*
 * Scrolls a content element inside a canvas by moving it. Initialize lifts the Content element out
 * of its parent canvas, wraps it in a generated canvas driven by a Translatable, and adds that
 * wrapper to this canvas. ScrollX and ScrollY are the negated translations of the wrapper. The
 * maxima are recomputed when either this container or the content changes size. Changes to the
 * maxima and to the translation are re-raised as this behavior's own events.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Shapes;
using Sys;
using Sys.Net;

namespace GARRITRO
{
public class ScrollContainer : AgBehavior
{
    private EventHandler m_onContentSizeChangedHandler;
    private EventHandler m_onContentBoxTranslateXChangedHandler;
    private EventHandler m_onContentBoxTranslateYChangedHandler;
    
    private Translatable m_contentBox;
    private IScroller m_scroller;
    
    private AgBehavior m_content;
    private double m_maxScrollX;
    private double m_maxScrollY;

    public bool IsReady
    {
        get 
        {
            return IsInitialized;
        }
    }

    public string ContentBoxName
    {
        get
        {
            // Valid only after Initialize has created the content box.
            return m_contentBox.ElementName;
        }
    }
    
    public IScroller Scroller 
    {
        get
        {
            return m_scroller; 
        }
        set
        {
            // The previous scroller is unbound before the new one is bound, so a replaced scroller
            // stops pointing at this container.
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
    
    
    public AgBehavior Content
    {
        get
        {
             return m_content;
        }
        set
        {
            // Content is moved into the content box during Initialize, so it has to be set before
            // that.
            if (IsInitialized)
            {
                throw Exception.InvalidOperation("Content property cannot be set after initialization");
            }
            m_content = value;
        }
    }
    
    public Canvas Container
    {
        get
        {
            return (Canvas)Element;
        }
    }
    
    private void ComputeMaxScrolls()
    {
        // Maximum scroll is how far the content overhangs the viewport, floored at 0. Content 500
        // wide in a container 200 wide gives 300, and content narrower than the container gives 0.
        double maxScrollX = Content.Width - Width;
        if (maxScrollX < 0)
        {
            maxScrollX = 0;
        }
        MaxScrollX = maxScrollX;
        double maxScrollY = Content.Height - Height;
        if (maxScrollY < 0)
        {
            maxScrollY = 0;
        }
        MaxScrollY = maxScrollY;
    }
    
    public double ScrollX
    {
        get
        {
            // The content box moves opposite to the scroll: ScrollX 30 means TranslateX -30, which
            // shifts the content 30 units left. Values are stored as given; HorizontalScrollBar
            // clamps before assigning.
            return -m_contentBox.TranslateX;
        }
        set
        {
            m_contentBox.TranslateX = (-value);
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
            m_contentBox.TranslateY = (-value);
        }
    }
    
    public double MaxScrollX
    {
        get
        {
            return m_maxScrollX;
        }
        private set
        {
            // The event fires only when the value actually changes, so repeated size notifications
            // with the same result raise nothing.
            if( m_maxScrollX != value)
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
            if( m_maxScrollY != value)
            {
                m_maxScrollY = value;
                RaiseEvent("maxScrollYChanged");
            }
        }
    }
    
    private void OnContentSizeChanged(object sender, EventArgs args)
    {
        ComputeMaxScrolls();
    }
    
    private void OnContentBoxTranslateXChanged(object sender, EventArgs args)
    {
        
        // Forwards the content box's translation change as this container's scrollXChanged and
        // traces the new value.
        RaiseEvent("scrollXChanged");
        Debug.Trace("ScrollX: " + this.ScrollX.ToString());
    }

    private void OnContentBoxTranslateYChanged(object sender, EventArgs args)
    {
        RaiseEvent("scrollYChanged");
        Debug.Trace("ScrollY: " + this.ScrollY.ToString());
    }
    
    /// <summary>
    /// Handlers for "ready" must be added before Initialize, which raises the event at its end.
    /// </summary>
    public void add_ready(EventHandler handler)
    {
        Events.AddHandler("ready", handler);
    }
    
    /// <summary>
    /// Unregisters from the same "ready" key that add_ready uses.
    /// </summary>
    public void remove_readyChanged(EventHandler handler)
    {
        Events.RemoveHandler("ready", handler);
    }
    
    public void add_scrollXChanged(EventHandler handler)
    {
        Events.AddHandler("scrollXChanged", handler);
    }

    public void add_scrollYChanged(EventHandler handler)
    {
        Events.AddHandler("scrollYChanged", handler);
    }

    public void add_maxScrollXChanged(EventHandler handler)
    {
        Events.AddHandler("maxScrollXChanged", handler);
    }

    public void add_maxScrollYChanged(EventHandler handler)
    {
        Events.AddHandler("maxScrollYChanged", handler);
    }

    public void remove_scrollXChanged(EventHandler handler)
    {
        Events.RemoveHandler("scrollXChanged", handler);
    }

    public void remove_scrollYChanged(EventHandler handler)
    {
        Events.RemoveHandler("scrollYChanged", handler);
    }

    public void remove_maxScrollXChanged(EventHandler handler)
    {
        Events.RemoveHandler("maxScrollXChanged", handler);
    }

    public void remove_maxScrollYChanged(EventHandler handler)
    {
        Events.RemoveHandler("maxScrollYChanged", handler);
    }

    public override void Initialize()
    {
        EventHandler sizeChanged = delegate(object sender, EventArgs args)
        {
            ComputeMaxScrolls();
        };
        add_heightChanged(sizeChanged);
        add_widthChanged(sizeChanged);
        Canvas currentElement = Element as Canvas;
        
        // Reading Children serves as the Canvas check: for a non-Canvas element the access fails,
        // and the failure is rethrown as InvalidOperation.
        try
        {
            UIElementCollection children = currentElement.Children;
        }
        catch
        {
            throw Exception.InvalidOperation("Xaml element attached to this behavior must be a Canvas");
        }
                
        ((Canvas) m_content.Element.GetParent()).Children.Remove(m_content.Element);
        
        Canvas contentBox = UIFactory.CreateCanvas(Plugin.Content.Root, GenerateName(Plugin), false);
        Container.Children.Add(contentBox);
        contentBox.Children.Add(m_content.Element);
        
        m_contentBox = new Translatable();
        m_contentBox.Element = contentBox;
        m_contentBox.Plugin = Plugin;
        m_contentBox.Initialize();
        
        // Zero translation starts the view at the top-left. The maxima are computed once here,
        // before any size event arrives.
        m_contentBox.TranslateX = 0;
        m_contentBox.TranslateY = 0;
        ComputeMaxScrolls();
        
        
        m_onContentSizeChangedHandler = new EventHandler(OnContentSizeChanged);
        m_onContentBoxTranslateXChangedHandler = new EventHandler(OnContentBoxTranslateXChanged);
        m_onContentBoxTranslateYChangedHandler = new EventHandler(OnContentBoxTranslateYChanged);
        
        m_content.add_heightChanged(m_onContentSizeChangedHandler);
        m_content.add_widthChanged(m_onContentSizeChangedHandler);
        m_contentBox.add_translateXChanged(m_onContentBoxTranslateXChangedHandler);
        m_contentBox.add_translateYChanged(m_onContentBoxTranslateYChangedHandler);
        
        // base.Initialize runs only after the content box and the handlers exist, so handlers of
        // the "ready" event raised next find ScrollX, ScrollY and ContentBoxName usable.
        base.Initialize();
        RaiseEvent("ready");
        
    }
    
}
}
