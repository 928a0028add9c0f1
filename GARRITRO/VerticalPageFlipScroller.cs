/*
 * Scrolls a container vertically by whole viewport pages when its top or bottom button is clicked.
 * The click handlers are built in the constructor, so either button can be assigned at any time.
 * The setters move the handler from the old button to the new one. Each click rounds the scroll
 * range and the current offset to whole pages and picks the previous or next page offset. It
 * stores that offset negated in DoubleKey and starts PageFlipperAnim, first creating the animation
 * through InitAnim if it does not exist yet.
 */
using System.Silverlight.Presentation.Animation.Core;

namespace GARRITRO {
    public class VerticalPageFlipScroller : PageFlipScrollerBase {
        private Button m_topButton;
        private Button m_bottomButton;
        private Sys.EventHandler m_onTopClick;
        private Sys.EventHandler m_onBottomClick;

        protected override string TranslateAxis {
            get {
                return "Y";
            }
        }

        public Button TopButton {
            get {
                return m_topButton;
            }

            // Moves the top-click handler from a previously assigned button to the new one, if any.
            set {
                if (m_topButton != value) {
                    if (m_topButton != null) {
                        m_topButton.remove_click(m_onTopClick);
                    }
                    m_topButton = value;
                    if (m_topButton != null) {
                        m_topButton.add_click(m_onTopClick);
                    }
                }
            }
        }

        public Button BottomButton {
            get {
                return m_bottomButton;
            }

            // Same rewiring as TopButton, with the bottom click handler.
            set {
                if (m_bottomButton != value) {
                    if (m_bottomButton != null) {
                        m_bottomButton.remove_click(m_onBottomClick);
                    }
                    m_bottomButton = value;
                    if (m_bottomButton != null) {
                        m_bottomButton.add_click(m_onBottomClick);
                    }
                }
            }
        }

        private void OnTopClick(object sender, Sys.EventArgs args) {
            if (ScrollContainer != null) {
                var viewportHeight = ScrollContainer.Height;
                var scrollableHeight = ScrollContainer.MaxScrollY;

                // Page count is the scroll range in viewport heights, rounded half away from zero:
                // Height 100 and MaxScrollY 250 give 2.5, so 3 pages and a range of 300.
                double pageCount = (int)System.Math.Round(scrollableHeight / viewportHeight, System.MidpointRounding.AwayFromZero);
                scrollableHeight = pageCount * viewportHeight;

                // Current page is the offset rounded the same way: ScrollY 140 gives 1.4, so page
                // 1.
                double currentPage = (int)System.Math.Round(ScrollContainer.ScrollY / viewportHeight, System.MidpointRounding.AwayFromZero);

                var target = 0.0;
                // In the example, page 1 goes to offset 0, and page 3 or beyond goes to 300 - 100
                // = 200, one page before the rounded end.
                if (currentPage <= 0) {
                    target = 0.0;
                } else if (currentPage >= pageCount) {
                    target = scrollableHeight - viewportHeight;
                } else {
                    target = viewportHeight * (currentPage-1);
                }

                if (PageFlipperAnim == null) {
                    this.InitAnim();
                }

                // The key gets the negated offset, so a target of 200 is written as -200.
                DoubleKey.Value = -target;
                PageFlipperAnim.Begin();
            }
        }
        
        private void OnBottomClick(object sender, Sys.EventArgs args) {
            if (ScrollContainer != null) {
                var viewportHeight = ScrollContainer.Height;
                var scrollableHeight = ScrollContainer.MaxScrollY;

                double pageCount = (int)System.Math.Round(scrollableHeight / viewportHeight, System.MidpointRounding.AwayFromZero);
                scrollableHeight = pageCount * viewportHeight;

                double currentPage = (int)System.Math.Round(ScrollContainer.ScrollY / viewportHeight, System.MidpointRounding.AwayFromZero);

                var target = 0.0;
                // Index 0 goes to the second page only if there are pages to scroll.
                if (currentPage <= 0 && pageCount > 0) {
                    target = viewportHeight;
                } else if (currentPage >= pageCount) {
                    // Reached at or past the last page, including page 0 with no pages, where
                    // scrollableHeight is 0; in the example, page 3 targets 300.
                    target = scrollableHeight;
                } else {
                    // Example: page 1 of 3 targets 100 * 2 = 200.
                    target = viewportHeight * (currentPage+1);
                }

                if (PageFlipperAnim == null) {
                    this.InitAnim();
                }

                DoubleKey.Value = -target;
                PageFlipperAnim.Begin();
            }
        }
        
        public VerticalPageFlipScroller() {
            m_onTopClick = new Sys.EventHandler(this.OnTopClick);
            m_onBottomClick = new Sys.EventHandler(this.OnBottomClick);
        }
    }
}
