/*
 * Gives every record an identifier, taken from UidGenerator.Next unless a predefined one is
 * passed.
 */
namespace lannevik.Database {
    public class RecordBase {
        public string UID           = (string)lannevik.Basic.UidGenerator.Next;
        public RecordBase() {
        }

        public RecordBase(string PredefinedUID) {
            this.UID                = PredefinedUID;
        }
    }
}
