/*
 * A ScrollBarBase that scrolls a ScrollContainer along X, either by fixed steps from the tick
 * overrides or by dragging the bar. The Get overrides feed the base class horizontal values: left
 * and right margins, the bar container's width, ScrollX, MaxScrollX and the content width.
 */
using Sys;
using System.DHTML;
using System.DHTML.Timers;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Shapes;

namespace GARRITRO
{
public class HorizontalScrollBar : ScrollBarBase
{
    
    private double m_barRatio = 1;
    private bool m_ratioComputed;
    
    private double m_lastMouseX;

    protected override void ApplyMinusTick()
    {
        // Steps are 5 units, clamped here to 0 and in ApplyPlusTick to MaxScrollX.
        double newScroll = ScrollContainer.ScrollX - 5;
        
        ScrollContainer.ScrollX = newScroll > 0 ? newScroll : 0;
    }
    
    protected override void ApplyPlusTick()
    {
        double newScroll = ScrollContainer.ScrollX + 5;
        ScrollContainer.ScrollX = newScroll > ScrollContainer.MaxScrollX ? ScrollContainer.MaxScrollX : newScroll;
    }
    
    protected override string GetMinusSideMarginProperty()
    {
        return Grid.MarginLeft;
    }

    protected override string GetPlusSideMarginProperty()
    {
        return Grid.MarginRight;
    }

    protected override double GetBarContainerReferenceSize()
    {
        return BarContainer.Width;
    }

    protected override double GetCurrentScroll()
    {
        return ScrollContainer.ScrollX;
    }

    protected override double GetMaxScroll()
    {
        return ScrollContainer.MaxScrollX;
    }

    protected override double GetContentSize()
    {
        return ScrollContainer.Content.Width;
    }

    protected override void OnBarContainerSet()
    {
        base.OnBarContainerSet();
        BarContainer.Element.AddEventListener(InputEvent.MouseMove, new MouseEventHandler(OnMouseMove));
    }

    private void OnMouseMove(object sender, MouseEventArgs args)
    {
        if (Bar == null)
        {
            return;
        }
        
        double mouseX = args.GetPosition(BarContainer.Element).X;
        
        // m_lastMouseX is updated on every move, whether the bar is pressed or not, so each drag
        // delta is measured from the previous pointer position.
        if (m_lastMouseX != mouseX)
        {
            if (Bar.IsMouseDown)
            {
                // Pointer movement is scaled from bar space to content space. With content 1000
                // wide and a bar container 200 wide the ratio is 5, so a 10 unit drag scrolls by
                // 50, and the result is then clamped to [0, MaxScrollX].
                double newScroll = m_barRatio * (mouseX - m_lastMouseX) + ScrollContainer.ScrollX;
                if (newScroll < 0)
                {
                    newScroll = 0;
                } 
                else if (newScroll > ScrollContainer.MaxScrollX)
                {
                    newScroll = ScrollContainer.MaxScrollX;
                }
                ScrollContainer.ScrollX = newScroll;
            }
            
            m_lastMouseX = mouseX;
        }
        
    }

    private void ComputeBarRatio()
    {
        m_barRatio = ScrollContainer.Content.Width/BarContainer.Width;
        m_ratioComputed = true;
    }
    
    protected override double GetBarRatio()
    {
        // The ratio is computed on the first request and cached from then on.
        if (! m_ratioComputed)
        {
            ComputeBarRatio();
        }
        return m_barRatio;
    }
}
}
