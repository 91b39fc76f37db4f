/*
 * Declares an empty class that has no state.
 */
namespace lannevik.Dialog.IO
{
    class OpenFileCommonPart
    {
        public OpenFileCommonPart() { }
    }
}
