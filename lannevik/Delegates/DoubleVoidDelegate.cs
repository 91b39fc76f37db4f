/*
 * Delegate type for parameterless methods that return a double value.
 */
namespace lannevik.Delegates
{
    public delegate double DoubleVoidDelegate();
}
