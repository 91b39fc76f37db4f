/*
 * A contract for reporting progress as items done out of a total.
 */
using System.Windows.Forms;

namespace lannevik.Interface
{
    public interface MinimalProgressInterface
    {
        void SetProgress(int Done, int Total);
    }
}
