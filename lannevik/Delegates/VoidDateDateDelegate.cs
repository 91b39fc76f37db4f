/*
 * Delegate type for methods taking two lannevik.Types.Date values, returning nothing.
 */
namespace lannevik.Delegates
{
    public delegate void VoidDateDateDelegate(lannevik.Types.Date Value1, lannevik.Types.Date Value2);
}
