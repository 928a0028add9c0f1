/*
 * An AgBehavior that also holds a list of other behaviors, links each back to itself through
 * MultiBehavior, and passes on every event name it raises.
 */
using System.Silverlight.Presentation;

namespace GARRITRO {
    public class MultiBehavior : AgBehavior {
        private System.ArrayList m_behaviors;

        public MultiBehavior() {
            m_behaviors = new System.ArrayList();
        }

        public void AddBehavior(AgBehavior behavior) {
            System.ArrayList.Add(m_behaviors, behavior);
            behavior.MultiBehavior = this;
        }

        public void RemoveBehavior(AgBehavior behavior) {
            System.ArrayList.Remove(m_behaviors, behavior);
            behavior.MultiBehavior = null;
        }

        public override void RaiseEvent(string name) {
            // Raises on itself first, then on each added behavior in the order added.
            base.RaiseEvent(name);

            for (var i = 0; i < m_behaviors.Length; ++i) {
                ((AgBehavior)m_behaviors[i]).RaiseEvent(name);
            }
        }
    }
}
