/*
 * Delegate type for parameterless methods that return an int value.
 */
namespace lannevik.Delegates
{
    public delegate int IntVoidDelegate();
}
