/*
 * Delegate type for methods taking two bool values and returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidBoolBoolDelegate(bool B1, bool B2);
}
