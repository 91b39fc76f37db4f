/*
 * Delegate taking a string and a DoubleVoidDelegate callback that yields a double.
 */
namespace lannevik.Delegates
{
    public delegate void VoidStringCallbackDoubleVoidDelegate(string Str, DoubleVoidDelegate Callback);
}
