/*
 * Delegate type for methods taking a decimal value and returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidDecimalDelegate(decimal Value);
}
