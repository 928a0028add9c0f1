using System.Runtime.CompilerServices;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// ToggleButtonListBehavior enum 
    /// </summary>
    [IgnoreNamespace()]
    public enum ToggleButtonListBehavior
    {
        /// <summary>
        /// RadioButtonList
        /// </summary>
        RadioButtonList = 1,

        /// <summary>
        /// CheckboxButtonList
        /// </summary>
        CheckboxButtonList = 2,
    }
}
