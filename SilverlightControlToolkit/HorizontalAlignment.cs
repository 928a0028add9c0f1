using System.Runtime.CompilerServices;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// HorizontalAlignment enum 
    /// </summary>
    [IgnoreNamespace()]
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Left
        /// </summary>
        Left = 1,

        /// <summary>
        /// Right
        /// </summary>
        Right = 2,

        /// <summary>
        /// Stretch
        /// </summary>
        Stretch = 3,

        /// <summary>
        /// Center
        /// </summary>
        Center = 4,
    }
}
