using System.Runtime.CompilerServices;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// IScroller interface
    /// </summary>
    [ScriptName("SilverlightControlToolkit.IScroller")]
    [IgnoreNamespace()]
    public interface IScroller
    {
#region Properties

        /// <summary>
        /// Gets or sets ScrollContainer.
        /// </summary>
        ScrollContainer ScrollContainer {get;set;}

#endregion        
    }
}
