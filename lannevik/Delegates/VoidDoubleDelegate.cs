/*
 * Delegate type for methods taking a double value and returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidDoubleDelegate(double Value);
}
