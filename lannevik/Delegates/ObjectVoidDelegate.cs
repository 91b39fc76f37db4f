/*
 * Delegate type for parameterless methods that return an untyped object.
 */
namespace lannevik.Delegates
{
    public delegate object ObjectVoidDelegate();
}
