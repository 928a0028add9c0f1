/*
 * Fans one ScrollContainer out to several IScroller instances so they all follow the same
 * container. Setting ScrollContainer pushes it to every current child, and setting Scrollers
 * pushes the stored container to each new child, so the two properties can be set in either order.
 */
using Sys;
using System.Silverlight;

namespace GARRITRO
{
public class ComposedScroller : IScroller
{
    private ScrollContainer m_scrollContainer;
    private IScroller[] m_scrollers;
    
    public ScrollContainer ScrollContainer
    {
        get
        {
            return m_scrollContainer; 
        }
        set
        {
            m_scrollContainer = value;
            // With no Scrollers array yet, the container is only stored and is handed out later
            // when an array is assigned.
            if (m_scrollers != null)
            {
                for (int i=0; i< m_scrollers.Length; i++)
                {
                    m_scrollers[i].ScrollContainer = value;
                }
            }
        }
    }
    
    public IScroller[] Scrollers
    {
        get
        {
            return m_scrollers; 
        }
        set
        {
            m_scrollers = value;
            if (m_scrollers != null)
            {
                for (int i=0; i< m_scrollers.Length; i++)
                {
                    m_scrollers[i].ScrollContainer = this.ScrollContainer;
                }
            }
        }
    }
    
}
}
