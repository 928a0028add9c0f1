/*
 * Scrolls a container's content a page at a time by animating the X or Y of the TranslateTransform
 * on its content box. The base class builds, on first use, a Storyboard with one spline key frame
 * lasting 0.3 seconds, adds it to the root element's resources and keeps references to the
 * storyboard and its key. HorizontalPageFlipScroller hooks click handlers on a left and a right
 * button; each click works out a target page from the container's width and scroll offsets, writes
 * the negated target offset into the key frame and starts the storyboard.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Animation;
using Sys;

namespace GARRITRO
{
    public abstract class PageFlipScrollerBase: IScroller
    {
        Storyboard m_pageFlipperAnim;
        SplineDoubleKeyFrame m_doubleKey;
    
        ScrollContainer m_scrollContainer;
    
        protected abstract String TranslateAxis
        {
            get;
        }
    
        protected Storyboard PageFlipperAnim
        {
            get
            {
                return m_pageFlipperAnim;
            }
        }
    
        protected SplineDoubleKeyFrame DoubleKey
        {
            get
            {
                return m_doubleKey;
            }
        }
    
        protected void InitAnim()
        {
            // Two separate generated names let the storyboard and its key frame be found again
            // with FindName after the XAML is loaded.
            String generatedAnimationName = AgBehavior.GenerateName(m_scrollContainer.Plugin);
            String generatedKeyName = AgBehavior.GenerateName(m_scrollContainer.Plugin);
            // TranslateAxis completes the target path, so a subclass returning "X" animates
            // TranslateTransform.X of the element named ContentBoxName; the key's value of 0 is
            // overwritten before each Begin.
            String anim = "<Storyboard xmlns:x=\'http://schemas.microsoft.com/winfx/2006/xaml\' x:Name=\'" + 
                generatedAnimationName + "\'><DoubleAnimationUsingKeyFrames BeginTime=\'00:00:00\' Storyboard.TargetName=\'" + 
                m_scrollContainer.ContentBoxName + "\' Storyboard.TargetProperty=\'(UIElement.RenderTransform).(TranslateTransform." + 
                TranslateAxis + ")\'><SplineDoubleKeyFrame x:Name=\'" + 
                generatedKeyName + "\' KeyTime=\'00:00:00.3000000\' Value=\'0\'/></DoubleAnimationUsingKeyFrames></Storyboard>";
		    // The storyboard must be in the resources before FindName can resolve the names it
		    // carries.
		    m_scrollContainer.Plugin.Content.Root.Resources.Add(m_scrollContainer.Plugin.Content.CreateFromXaml(anim));
		    m_pageFlipperAnim = (Storyboard) m_scrollContainer.Plugin.Content.FindName(generatedAnimationName);
		    m_doubleKey = (SplineDoubleKeyFrame) m_scrollContainer.Plugin.Content.FindName(generatedKeyName);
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
    }

    public class HorizontalPageFlipScroller: PageFlipScrollerBase
    {
        Button m_leftButton;
        Button m_rightButton;
        /// <summary>
        /// Handler delegates are created once in the constructor, so the same references can be
        /// removed when a button is replaced.
        /// </summary>
        EventHandler m_onLeftClick;
        EventHandler m_onRightClick;

        protected override String TranslateAxis
        {
            get 
            {
                return "X";
            }
        }
    
        public Button LeftButton 
        {
            get 
            {
                return m_leftButton;
            }
            set
            {
                if (m_leftButton != value)
                {
                    // The click handler moves from the button set before to the new one, if any.
                    if (m_leftButton)
                    {
                        m_leftButton.remove_click(m_onLeftClick);
                    }
                    m_leftButton = value;
                    if (m_leftButton)
                    {
                        m_leftButton.add_click(m_onLeftClick);
                    }
                }
            }
        }
      
        public Button RightButton 
        {
            get 
            {
                return m_rightButton;
            }
            set
            {
                if (m_rightButton != value)
                {
                    if (m_rightButton)
                    {
                        m_rightButton.remove_click(m_onRightClick);
                    }
                    m_rightButton = value;
                    if (m_rightButton)
                    {
                        m_rightButton.add_click(m_onRightClick);
                    }
                }
            }
        }
    
        void OnLeftClick(Object sender, EventArgs args)
        {
            if (ScrollContainer)
            {
                Double width = ScrollContainer.Width;
                Double maxScrollX = ScrollContainer.MaxScrollX;
                // Page numbers are offsets divided by the page width, with halves rounded away
                // from zero; e.g. width 100 and MaxScrollX 250 give maxPage 3 and a rounded
                // maxScrollX of 300.
                Double maxPage = Math.Round((maxScrollX / width), MidpointRounding.AwayFromZero);
                maxScrollX = maxPage * width;
                Double curPage = Math.Round((ScrollContainer.ScrollX / width), MidpointRounding.AwayFromZero);
                Double toMove = 0;
                // With those numbers, ScrollX 140 is page 1 and moves to 0, ScrollX 300 is page 3
                // and moves to 300 - 100 = 200, and page 0 stays at 0.
                if (curPage <= 0)
                {
                    toMove = 0;
                }
                else if (curPage >= maxPage)
                {
                    toMove = maxScrollX - width;
                }
                else
                {
                    toMove = width * (curPage - 1);
                }
                // The storyboard is built on the first click, once ScrollContainer is known.
                if (!PageFlipperAnim)
                {
                    InitAnim();
                }
                // Content scrolls by translating it by a negative offset, hence the negated
                // target.
                DoubleKey.Value = - toMove;
                PageFlipperAnim.Begin();
            }
        }
    
        void OnRightClick(Object sender, EventArgs args)
        {
            if (ScrollContainer)
            {
                Double width = ScrollContainer.Width;
                Double maxScrollX = ScrollContainer.MaxScrollX;
                Double maxPage = Math.Round((maxScrollX / width), MidpointRounding.AwayFromZero);
                maxScrollX = maxPage * width;
                Double curPage = Math.Round((ScrollContainer.ScrollX / width), MidpointRounding.AwayFromZero);
                Double toMove = 0;
                // Page 0 goes to the second page only if there are pages to scroll.
                if (curPage <= 0 && maxPage > 0)
                {
                    toMove = width;
                }
                else if (curPage >= maxPage)
                {
                    // From page maxPage onward the target is the rounded maxScrollX; e.g. width
                    // 100 and maxPage 3: page 1 goes to 200 and page 3 stays at 300. With maxPage
                    // 0, page 0 lands here and the target is 0.
                    toMove = maxScrollX;
                }
                else
                {
                    toMove = width * (curPage + 1);
                }
                if (!PageFlipperAnim)
                {
                    InitAnim();
                }
                DoubleKey.Value= - toMove;
                PageFlipperAnim.Begin();
            }
        }
    
        public HorizontalPageFlipScroller() : base()
        {
            m_onLeftClick = OnLeftClick;
            m_onRightClick = OnRightClick;
        }
    }
}
