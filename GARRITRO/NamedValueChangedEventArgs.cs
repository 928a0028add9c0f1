/*
 * Carries the name of a changed named value with its old and new values.
 */
using System.Silverlight.Presentation;

namespace GARRITRO {
    public class NamedValueChangedEventArgs : Sys.EventArgs 
    {
        // Properties
        public string Name;
        public object OldValue;
        public object NewValue;

        // Methods
        public NamedValueChangedEventArgs() { }
    }
}
