using System.Runtime.CompilerServices;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// NamedValueChangedEventHandler delegate
    /// </summary>
    [ScriptName("SilverlightControlToolkit.NamedValueChangedEventHandler")]
    [IgnoreNamespace()]
    public delegate void NamedValueChangedEventHandler(object sender, NamedValueChangedEventArgs args);
}
