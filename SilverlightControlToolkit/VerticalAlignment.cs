using System.Runtime.CompilerServices;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// VerticalAlignment enum 
    /// </summary>
    [IgnoreNamespace()]
    public enum VerticalAlignment
    {
        /// <summary>
        /// Top
        /// </summary>
        Top = 1,

        /// <summary>
        /// Bottom
        /// </summary>
        Bottom = 2,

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
