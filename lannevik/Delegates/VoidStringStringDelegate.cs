/*
 * Delegate type for methods taking two strings and returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidStringStringDelegate(string Str, string Str2);
}
