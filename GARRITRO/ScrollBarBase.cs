/*
 * Drives a scroll bar for a ScrollContainer: minus and plus buttons scroll in repeated steps while
 * held, and a bar inside a container grid is placed through its margins to mirror the current
 * scroll. ScrollBarBase wires the button mouse events, repeats steps through the global
 * setInterval and clearInterval, and calls UpdateBar whenever the container, bar or bar container
 * is set or the container reports a scroll or maximum-scroll change. Subclasses supply the axis
 * through abstract members that name the margin properties and read scroll values.
 * VerticalScrollBar steps ScrollY by 5 and turns mouse movement over the bar container into scroll
 * distance while the bar is pressed.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using Sys;

namespace GARRITRO
{
    public abstract class ScrollBarBase: IScroller
    {
        /// <summary>
        /// Id returned by setInterval for the button repeat; one id is shared by both buttons.
        /// </summary>
        Object m_intervalID;
        MouseEventHandler m_onMinusDown;
        MouseEventHandler m_onMinusUp;
        MouseEventHandler m_onPlusDown;
        MouseEventHandler m_onPlusUp;
        
        
        #region Standard Markup 
    
        Button m_minusBtn;
        Button m_plusBtn;
        Button m_bar;
        Grid m_barContainer;
        ScrollContainer m_scrollContainer;
        #endregion
    
        /// <summary>
        /// Repeat period in milliseconds for a held button; it is read when a press starts, so a
        /// change takes effect on the next press.
        /// </summary>
        int m_timeSpan = 25;
        
        protected abstract String GetMinusSideMarginProperty();
        protected abstract String GetPlusSideMarginProperty();
        protected abstract Double GetBarContainerReferenceSize();
        protected abstract Double GetCurrentScroll();
        protected abstract Double GetMaxScroll();
        protected abstract Double GetContentSize();
        protected abstract Double GetBarRatio();

        public ScrollBarBase() : base()
        {
            // Delegates are created once, so the same references can later be passed to
            // RemoveEventListener when a button is replaced.
            m_onMinusDown = OnMinusMouseDown;
            m_onMinusUp = OnMinusMouseUp;
            m_onPlusDown = OnPlusMouseDown;
            m_onPlusUp = OnPlusMouseUp;
        }
    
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
    
        public Button MinusBtn 
        {
            get 
            {
                return m_minusBtn;
            }
            set
            {
                // Listeners move from the previous button, if any, to the new one.
                if (m_minusBtn) 
                {
                    m_minusBtn.Element.RemoveEventListener(InputEvent.MouseLeftButtonDown, m_onMinusDown);
                    m_minusBtn.Element.RemoveEventListener(InputEvent.MouseLeftButtonUp, m_onMinusUp);
                }
                m_minusBtn = value;
                if (m_minusBtn) 
                {
                    m_minusBtn.Element.AddEventListener(InputEvent.MouseLeftButtonDown, m_onMinusDown);
                    m_minusBtn.Element.AddEventListener(InputEvent.MouseLeftButtonUp, m_onMinusUp);
                }
            }
        }
    
        public Button Bar 
        {
            get 
            {
                return m_bar;
            }
            set
            {
                // UpdateBar runs before the subclass hook and does nothing until container, bar
                // and bar container are all set.
                m_bar = value;
                UpdateBar();
                OnBarSet();
            }
        }
    
        protected virtual void OnBarSet()
        {
        }
    
        public Grid BarContainer 
        {
            get 
            {
                return m_barContainer;
            }
            set
            {
                m_barContainer = value;
                UpdateBar();
                OnBarContainerSet();
            }
        }

        protected virtual void OnBarContainerSet()
        {
        }
    
        public Button PlusBtn 
        {
            get 
            {
                return m_plusBtn;
            }
            set
            {
                if (m_plusBtn)
                {
                    m_plusBtn.Element.RemoveEventListener(InputEvent.MouseLeftButtonDown, m_onPlusDown);
                    m_plusBtn.Element.RemoveEventListener(InputEvent.MouseLeftButtonUp, m_onPlusUp);
                }
                m_plusBtn = value;
                if (m_plusBtn)
                {
                    m_plusBtn.Element.AddEventListener(InputEvent.MouseLeftButtonDown, m_onPlusDown);
                    m_plusBtn.Element.AddEventListener(InputEvent.MouseLeftButtonUp, m_onPlusUp);
                }
            }
        }
    
        void UpdateBar()
        {
            ScrollContainer container = ScrollContainer;
            if (container != null && m_bar != null && m_barContainer != null)
            {
                // Before the container is ready, the update is put off to its ready event, which
                // calls UpdateBar again.
                if (!container.IsReady)
                {
                    container.add_ready(delegate(Object sender, EventArgs args)
                    {
                            UpdateBar();
                    }
                    );
                    return;
                }
                // Margins turn scroll offsets into bar-container pixels; e.g. ratio 5, ScrollY 100
                // and MaxScrollY 800 give MarginTop 20 and MarginBottom 140 on a vertical bar.
                Double barRatio = GetBarRatio();
                m_bar.SetNamedValue(GetMinusSideMarginProperty(), GetCurrentScroll() / barRatio);
                m_bar.SetNamedValue(GetPlusSideMarginProperty(), (GetMaxScroll() - GetCurrentScroll()) / barRatio);
            }
        }
    
        /// <summary>
        /// One step runs at once, then repeats every TimeSpan ms until mouse up. An interval left
        /// running by a press whose release never arrived is cleared first.
        /// </summary>
        protected virtual void OnMinusMouseDown(Object sender, MouseEventArgs args)
        {
            OnMinusTick(null, null);
            Type.InvokeMethod(null, "clearInterval", m_intervalID);
            m_intervalID = Type.InvokeMethod(null, "setInterval", new EventHandler(OnMinusTick), m_timeSpan);
        }
    
        protected virtual void OnPlusMouseDown(Object sender, MouseEventArgs args)
        {
            OnPlusTick(null, null);
            Type.InvokeMethod(null, "clearInterval", m_intervalID);
            m_intervalID = Type.InvokeMethod(null, "setInterval", new EventHandler(OnPlusTick), m_timeSpan);
        }
    
        protected virtual void OnMinusMouseUp(Object sender, MouseEventArgs args)
        {
            // Ends the repeat started by either button's mouse down.
            m_intervalID = Type.InvokeMethod(null, "clearInterval", m_intervalID);
        }
    
        protected virtual void OnPlusMouseUp(Object sender, MouseEventArgs args)
        {
            m_intervalID = Type.InvokeMethod(null, "clearInterval", m_intervalID);
        }

        void OnPlusTick(Object sender, EventArgs args) 
        { 
            // A step runs only while the plus button reports the mouse inside it, so leaving the
            // button pauses stepping while the interval keeps running until mouse up.
            if (ScrollContainer != null && m_plusBtn.IsMouseInner) 
            { 
                ApplyPlusTick(); 
            } 
        }
    
        /// <summary>
        /// The base step only refreshes the bar; subclasses change the scroll offset.
        /// </summary>
        protected virtual void ApplyPlusTick()
        {
            UpdateBar();
        }
    
        protected virtual void ApplyMinusTick()
        {
            UpdateBar();
        }
    
        void OnMinusTick(Object sender, EventArgs args)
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
                // A new container must be non-null, since its change events are hooked at once;
                // each scroll or maximum-scroll change then repositions the bar.
                if (m_scrollContainer != value)
                {
                    m_scrollContainer = value;
                    m_scrollContainer.add_scrollXChanged(delegate(Object sender, EventArgs args)
                    {
                            UpdateBar();
                    }
                    );
                    m_scrollContainer.add_scrollYChanged(delegate(Object sender, EventArgs args)
                    {
                            UpdateBar();
                    }
                    );
                    m_scrollContainer.add_maxScrollYChanged(delegate(Object sender, EventArgs args)
                    {
                            UpdateBar();
                    }
                    );
                    m_scrollContainer.add_maxScrollXChanged(delegate(Object sender, EventArgs args)
                    {
                            UpdateBar();
                    }
                    );
                    UpdateBar();
                }
            }
        }
    }

    
    public class VerticalScrollBar: ScrollBarBase
    {
        /// <summary>
        /// Content pixels per bar-container pixel; stays 1 until GetBarRatio first computes it.
        /// </summary>
        Double m_barRatio = 1;
        Boolean m_ratioComputed;
        Double m_lastMouseY;
 
        protected override void ApplyMinusTick()
        {
            // Steps 5 pixels, clamped at 0 here and at MaxScrollY in ApplyPlusTick; unlike the
            // base step, UpdateBar is not called directly.
            Double newScrollY = ScrollContainer.ScrollY - 5;
            ScrollContainer.ScrollY = newScrollY > 0 ? newScrollY : 0;
        }
    
        protected override void ApplyPlusTick()
        {
            Double newScrollY = ScrollContainer.ScrollY + 5;
            ScrollContainer.ScrollY = newScrollY > ScrollContainer.MaxScrollY ? ScrollContainer.MaxScrollY : newScrollY;
        }

        protected override String GetMinusSideMarginProperty()
        {
            return Grid.MarginTop;
        }
    
        protected override String GetPlusSideMarginProperty()
        {
            return Grid.MarginBottom;
        }
    
        protected override Double GetBarContainerReferenceSize()
        {
            return BarContainer.Height;
        }
    
        protected override Double GetCurrentScroll()
        {
            return ScrollContainer.ScrollY;
        }
    
        protected override Double GetMaxScroll()
        {
            return ScrollContainer.MaxScrollY;
        }
    
        protected override Double GetContentSize()
        {
            return ScrollContainer.Content.Height;
        }
    
        protected override void OnBarContainerSet()
        {
            base.OnBarContainerSet();
            // Listening on the whole bar container keeps the drag tracked while the pointer is
            // anywhere over the container, not just over the bar.
            BarContainer.Element.AddEventListener(InputEvent.MouseMove, new MouseEventHandler(OnMouseMove));
        }
    
        void OnMouseMove(Object sender, MouseEventArgs args)
        {
            if (Bar != null)
            {
                Double newMouseY = args.GetPosition(BarContainer.Element).Y;
                // The last position is stored on every move, pressed or not, so a drag measures
                // from the previous hover position; with ratio 5, moving 4 pixels down while the
                // bar is pressed adds 20 to ScrollY, clamped to 0..MaxScrollY.
                if (m_lastMouseY != newMouseY)
                {
                    if (Bar.IsMouseDown)
                    {
                        Double newScroll = m_barRatio * (newMouseY - m_lastMouseY) + ScrollContainer.ScrollY;
                        if (newScroll < 0)
                        {
                            newScroll = 0;
                        }
                        else if (newScroll > ScrollContainer.MaxScrollY)
                        {
                            newScroll = ScrollContainer.MaxScrollY;
                        }
                        ScrollContainer.ScrollY = newScroll;
                    }
                    m_lastMouseY = newMouseY;
                }
            }
        }

        void ComputeBarRatio()
        {
            // E.g. content height 1000 over bar container height 200 gives 5; the ratio is
            // computed once and kept, so later size changes leave it unchanged.
            m_barRatio = ScrollContainer.Content.Height / BarContainer.Height;
            m_ratioComputed = true;
        }
    
        protected override Double GetBarRatio()
        {
            if (!m_ratioComputed)
            {
                ComputeBarRatio();
            }
            return m_barRatio;
        }
    }
}
