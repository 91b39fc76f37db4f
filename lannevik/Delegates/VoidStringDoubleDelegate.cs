/*
 * Delegate type for methods taking a string and a double, returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidStringDoubleDelegate(string Str, double Value);
}
