/*
 * Delegate type for methods that take two objects and return an int.
 */
namespace lannevik.Delegates
{
    public delegate int IntObjectObject(object Left, object Right);
}
