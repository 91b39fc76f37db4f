/*
 * Types that identify records and lock owners for the service server, each with value-style
 * equality. RecordId joins database, collection and record UID into one string that drives
 * ToString, equality and hashing. LockingAppUID pairs a locker UID with a clear-text label, and
 * its ToString gives ServiceServer.Connect its connection key. LockingSet and LockState stamp a
 * lock owner with the current time; ServiceServer.Cleaner expires LockState entries by that
 * timestamp.
 */
using lannevik.Crypt;
using lannevik.Types;
using System;
using System.Text;

namespace lannevik.Sys.Services
{
    [Serializable]
    public class RecordId
    {
        /// <summary>
        /// Cached composite key, built once in the constructor; the public fields can be changed
        /// afterwards without updating it.
        /// </summary>
        protected string id;
        public string database_name;
        public string collection_name;
        public string record_uid;

        /// <summary>
        /// One builder shared by every instance; the lock in the constructor keeps concurrent
        /// constructors from interleaving their appends.
        /// </summary>
        static StringBuilder sb = new StringBuilder();
        public RecordId(string DatabaseName, string TableName, string RecordUID)
        {
            database_name = DatabaseName;
            collection_name = TableName;
            record_uid = RecordUID;
            lock (sb)
            {
                sb.Clear();
                // For example, ("Main", "Users", "42") gives the id "Main:Users:42". Only this
                // joined string is compared, not the three fields separately.
                sb.Append(DatabaseName).Append(":").Append(TableName).Append(":").Append(RecordUID);
                id = sb.ToString();
            }
        }
        public override string ToString()
        {
            return id;
        }
        /// <summary>
        /// Two null references are equal and one null is unequal to anything; otherwise the cached
        /// ids decide.
        /// </summary>
        public static bool operator ==(RecordId Left, RecordId Right)
        {
            if (object.ReferenceEquals(Left, null) || object.ReferenceEquals(Right, null))
                return object.ReferenceEquals(Left, Right);
            return Left.id == Right.id;
        }
        public static bool operator !=(RecordId Left, RecordId Right)
        {
            return !(Left == Right);
        }
        public override bool Equals(object Obj)
        {
            return id == (Obj as RecordId).id;
        }
        public override int GetHashCode()
        {
            return Hashes.GetHashCode(id);
        }
    }
    [Serializable]
    public class LockingAppUID
    {
        public string locking_app_uid;
        public string clear_text;

        public LockingAppUID(string LockerUID, string ClearText)
        {
            locking_app_uid = LockerUID;
            clear_text = ClearText;
        }
        public override string ToString()
        {
            // Produces "uid:text", the token ServiceServer.Connect uses, so two lockers count as
            // the same connection only when both parts match.
            return locking_app_uid  + ":" + clear_text;
        }
        public override int GetHashCode()
        {
            // Hashes both fields, joined with "/" rather than the ":" used by ToString.
            return Hashes.GetHashCode(locking_app_uid + "/" + clear_text);
        }
        /// <summary>
        /// Compares both fields, whereas the == operator below compares only locking_app_uid.
        /// </summary>
        public override bool Equals(object Right)
        {
            return locking_app_uid == ((LockingAppUID)Right).locking_app_uid && clear_text == ((LockingAppUID)Right).clear_text;
        }
        /// <summary>
        /// Only locking_app_uid decides here, so instances that differ only in clear_text are ==
        /// while Equals returns false for them. A null UID matches only another null UID.
        /// </summary>
        public static bool operator ==(LockingAppUID Left, LockingAppUID Right)
        {
            if (object.ReferenceEquals(Left, null) || object.ReferenceEquals(Right, null))
                return object.ReferenceEquals(Left, Right);
            if (Left.locking_app_uid == null)
            {
                if (Right.locking_app_uid != null)
                    return false;
            }
            else if (Right.locking_app_uid == null)
                return false;
            return Left.locking_app_uid == Right.locking_app_uid;
        }
        public static bool operator !=(LockingAppUID Left, LockingAppUID Right)
        {
            return !(Left == Right);
        }
    }
    public class LockingSet
    {
        public LockingAppUID LockingAppUID;
        public TimeStamp TimeStamp;
        public LockingSet(LockingAppUID AppUid)
        {
            LockingAppUID = AppUid;
            // The creation time is the age reference; nothing here refreshes it later.
            TimeStamp = TimeStamp.Now;
        }
    }
    [Serializable]
    public class LockState
    {
        public LockingAppUID locking_app_id;
        public TimeStamp timestamp;
        public LockState(LockingAppUID LockerId)
        {
            locking_app_id = LockerId;
            // ServiceServer.Cleaner removes a lock once this timestamp falls before its cutoff.
            timestamp = TimeStamp.Now;
        }
    }
}
