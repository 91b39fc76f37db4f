/*
 * Declares an empty internal class nested in SeOS.
 */
namespace lannevik.Database
{
    public partial class SeOS
    {
        internal class Manage
        {
        }
    }
}
