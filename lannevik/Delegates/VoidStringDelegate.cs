/*
 * Delegate type for methods taking one string and returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidStringDelegate(string Str);
}
