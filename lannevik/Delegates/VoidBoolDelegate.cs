/*
 * Delegate type for methods taking one bool value and returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidBoolDelegate(bool B1);
}
