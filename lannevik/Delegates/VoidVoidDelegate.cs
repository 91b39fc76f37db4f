/*
 * Delegate type for methods with no parameters and no return value.
 */
namespace lannevik.Delegates
{
    public delegate void VoidVoidDelegate();
}
