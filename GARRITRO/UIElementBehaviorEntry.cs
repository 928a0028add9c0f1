/*
 * Pairs a UI element with an AgBehavior in two public fields.
 */
using System.Silverlight.Presentation;

namespace GARRITRO
{
    public class UIElementBehaviorEntry
    {
        public System.Silverlight.Presentation.UIElement Element;
        public AgBehavior Behavior;

        public UIElementBehaviorEntry() { }
    }
}
