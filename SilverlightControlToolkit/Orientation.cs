using System.Runtime.CompilerServices;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// Orientation enum 
    /// </summary>
    [IgnoreNamespace()]
    public enum Orientation
    {
        /// <summary>
        /// Vertical
        /// </summary>
        Vertical = 1,

        /// <summary>
        /// Horizontal
        /// </summary>
        Horizontal = 2,
    }
}
