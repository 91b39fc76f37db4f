/*
 * Compares two byte arrays element by element. Two nulls count as equal, a single null counts as
 * unequal, and a length mismatch returns early. Otherwise the loop visits every element before
 * returning.
 */
namespace lannevik.Universal
{
    public static class ArrayHandler
    {
        public static bool CompareByteArray(this byte[] Left, byte[] Right)
        {
            if (Left is null && Right is null)
                return true;
            if (!(Left is null) && Right is null)
                return false;
            if (Left is null && !(Right is null))
                return false;
            if (Left.Length != Right.Length)
                return false;
            bool ret = true;
            for (int i = 0; i < Left.Length; i++)
                ret &= Left[i] == Right[i];
            return ret;
        }
    }
}
