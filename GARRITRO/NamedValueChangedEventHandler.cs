/*
 * Handler signature pairing a sender with a NamedValueChangedEventArgs.
 */
namespace GARRITRO
{
public delegate void NamedValueChangedEventHandler(object sender, NamedValueChangedEventArgs args);
}
