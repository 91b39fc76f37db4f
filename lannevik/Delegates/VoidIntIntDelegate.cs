/*
 * Delegate type for methods taking two int values and returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidIntIntDelegate(int Value, int Value2);
}
