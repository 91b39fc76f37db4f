/*
 * Base record whose UID is taken from UidGenerator unless one is supplied.
 */
using lannevik.Basic;

namespace lannevik.Database
{
    public class RecordBase
    {
        public string UID = UidGenerator.Next;

        public RecordBase() { }
        public RecordBase(string PredefinedUID)
        {
            // The field initializer runs first, so a generated UID is drawn and then replaced.
            UID = PredefinedUID;
        }
    }
}
