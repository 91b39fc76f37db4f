/*
 * Delegate type for methods that take an int and return a bool.
 */
namespace lannevik.Delegates
{
    public delegate bool BoolIntDelegate(int Value);
}
