/*
 * Delegate type for parameterless methods that return a bool value.
 */
namespace lannevik.Delegates
{
    public delegate bool BoolVoidDelegate();
}
