/*
 * Serves record locks, database connection slots and named counters from in-memory dictionaries
 * guarded by lock(this). MakeDatabasePublic creates a database's connection table and limit,
 * Connect fills that table per locker up to the limit, and Cleaner evicts stale entries.
 * InitDatabaseName creates the database client that Lock requires before it grants a lock. Lock
 * and Unlock share record_locks, keyed by the RecordId string, and both first check the caller
 * with the single-argument Connect. Counters must be created by InitCounting before Counting or
 * GetCounting use them.
 */
using System;
using System.Collections.Generic;

using lannevik.Types;
using lannevik.Framework;
using lannevik.Sys.Services;
using lannevik.Sys.Log;

namespace PublisherService
{
    public class PublisherServer : ServiceServer<PublisherServer>, ServiceVersionInterface
    {
        /// <summary>
        /// Tries up to 10 times with a 250 ms pause after every failed attempt, then calls Unlock
        /// and reports the last state. A record already present in record_locks yields
        /// LockedByOtherProcess together with the holder's LockState, so the caller can see who
        /// holds it; an unregistered database returns NotValid at once, without retrying.
        /// </summary>
        public (LockResults, RecordLock) Lock
        (
            String DatabaseName,
            String CollectionName,
            String RecordUID,
            LockingAppUID LockingAppId
        )
        {
            Text details;

            LockResults state;
            LockState lock_state = null;
            RecordId id = new RecordId(DatabaseName, CollectionName, RecordUID);

            // When the locker is refused, Unlock runs before ConnectionFailed is returned with a
            // RecordLock whose lock state is null.
            if (!Connect(LockingAppId))
            {
                Unlock(DatabaseName, CollectionName, RecordUID, LockingAppId);

                return (LockResults.ConnectionFailed, new RecordLock(id, lock_state));
            }

            Cleaner();


            // The string form of the RecordId is the key into record_locks, shared with Unlock, so
            // both must build the id from the same three names.
            var id_as_str = id.ToString();

            long try_cnt = 0;


            do
            {
                try
                {
                    // The check and the insert happen inside one lock(this), so two callers cannot
                    // both find the key absent and both add it.
                    lock (this)
                    {

                        if (record_locks.ContainsKey(id_as_str))
                        {
                            state = LockResults.LockedByOtherProcess;
                            lock_state = record_locks[id_as_str];

                            Logger.Write(MsgLogLevel.Warning, "Lock on database record",
                                "LockedByOtherProcess: IdStr: " + id_as_str + " / Tried: " + LockingAppId + " but locked by " + lock_state.locking_app_id);
                        }
                        else
                        {

                            try
                            {
                                // databases is filled only by InitDatabaseName, so a lock for a
                                // database that was never initialised is rejected here, and the
                                // return also leaves the retry loop.
                                if (!databases.ContainsKey(DatabaseName))
                                {
                                     details = new Text(new object[] { "Databasename: ", DatabaseName, " / ", CollectionName, " / ", RecordUID, " / ", LockingAppId });
                                    Logger.Write(MsgLogLevel.Error, "Lock on database record", "Databasename not exists: " + details);
                                    return (LockResults.NotValid, new RecordLock(id, lock_state));
                                }

                                var database_client = databases[DatabaseName];
                            }
                            catch (Exception e)
                            {
                                Logger.WriteExeption("Lock on database record", e);
                                state = LockResults.TechnicalError;
                            }


                            // The new LockState records this locker as holder; Unlock removes the
                            // entry only for that same locker.
                            lock_state = new LockState(LockingAppId);
                            record_locks.Add(id_as_str, lock_state);
                            state = LockResults.Ok;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteExeption("Lock", e);
                    state = LockResults.TechnicalError;
                }

                if (state != LockResults.Ok)
                {
                    details = new Text(new object[] { "Databasename: ", DatabaseName, " / ", CollectionName, " / ", RecordUID, " / ", LockingAppId });
                    Logger.Write(MsgLogLevel.Debug4, "Lock on database record", "Failed: State == " + state + " Retry in 250ms: " + details);
                    System.Threading.Thread.Sleep(250);
                }

                try_cnt++;
            } while (try_cnt < 10 && state != LockResults.Ok);

            // Unlock checks the holder, so this release removes nothing while another locker holds
            // the key.
            if (state != LockResults.Ok)
            {
                Unlock(DatabaseName, CollectionName, RecordUID, LockingAppId);
            }

            return (state, new RecordLock(id, lock_state));
        }

        /// <summary>
        /// Maps a database name to its database client on the local host at the port given to
        /// InitDatabaseName; Lock only checks that the name is present.
        /// </summary>
        private Dictionary<string, lannevik.Database.Mongo2x> databases = new Dictionary<string, lannevik.Database.Mongo2x>();

        /// <summary>
        /// Counter values by name; InitCounting creates each entry at 0.
        /// </summary>
        private Dictionary<string, int> countings = new Dictionary<string, int>();

        public PublisherServer()
        {

        }


        private Dictionary<string, object> public_objects = new Dictionary<string, object>();

        public Version GetMinSupportedInterfaceVersion()
        {
            return new Version(Properties.Resources.MinSupportedInterfaceVersion);
        }

        /// <summary>
        /// Per published database, the connected lockers keyed by their LockingAppUID string, each
        /// with the LockState whose timestamp Cleaner compares; each table is created empty by
        /// MakeDatabasePublic.
        /// </summary>
        private Dictionary
        <
            String,
            Dictionary<String, LockState>
        > database_connections = new Dictionary
        <
            String,
            Dictionary
            <
                String,
                LockState
            >
        >();

        /// <summary>
        /// Connection limit per published database, read by Connect and set or overwritten by
        /// MakeDatabasePublic.
        /// </summary>
        private Dictionary<String, int> maximum_connections = new Dictionary<string, int>();

        /// <summary>
        /// Adds a client only the first time a name is seen, so a second call with another port
        /// keeps the first client and still returns true; a failure while creating the client
        /// returns false without logging.
        /// </summary>
        public bool InitDatabaseName(String DatabaseName, int Port)
        {
            lock (this)
            {
                Logger.Write(MsgLogLevel.Debug2, "Init: ", "Database / Port: "+DatabaseName + "/" + Port );

                try
                {


                    if (!databases.ContainsKey(DatabaseName))
                    {
                        var database_client = new lannevik.Database.Mongo2x("127.0.0.1", Port, DatabaseName, "", "");
                        
                        databases.Add(DatabaseName, database_client);
                        Logger.Write(MsgLogLevel.Debug2, "Init", "Database added: " + DatabaseName + " / " + Port );
                    }

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }                

            }
        }

        /// <summary>
        /// Removes at most one connection per call: the loop stops right after the first entry
        /// whose timestamp is older than the horizon, whether or not its removal succeeds, so
        /// several stale entries need several calls. An unknown database name returns without
        /// change.
        /// </summary>
        protected void Cleaner(String DatabaseName)
        {
            lock (this)
            {
                try
                {

                    if (!database_connections.ContainsKey(DatabaseName))
                    {
                        return;
                    }

                    // The horizon is the current time moved back by the fixed offset passed to
                    // Sub; entries stamped before it count as stale.
                    var dt_horizon = TimeStamp.Now;
                    dt_horizon.Sub(0, 0, 0, 0, 15, 0);

                    var connections = database_connections[DatabaseName];

                    foreach (var db_connection in connections)
                    {
                        if (db_connection.Value.timestamp < dt_horizon)
                        {

                            try
                            {
                                connections.Remove(db_connection.Key);
                                Logger.Write(MsgLogLevel.Debug2, "Cleaner", "Connection timeout / removed: " + DatabaseName + "/" + db_connection.Value.locking_app_id.clear_text);
                                break;
                            }
                            catch (Exception)
                            {
                                Logger.Write(MsgLogLevel.Error, "Cleaner", "Removing connection failed: " + DatabaseName + "/" + db_connection.Value.locking_app_id.clear_text);
                                break;
                            }

                        }
                    }

                }
                catch (Exception e)
                {
                    Logger.WriteExeption("Cleaner", e);
                }
            }

        }


        /// <summary>
        /// Admission runs in order: the single-argument Connect must accept the locker, Cleaner
        /// prunes at most one stale entry, the database must have been made public, and a locker
        /// already in the table is readmitted even when it is full. Example: with limit 2 and
        /// lockers A and B present, A reconnects with true while C gets false until an entry is
        /// removed.
        /// </summary>
        public bool Connect(
            String DatabaseName,
            LockingAppUID LockerId
        )
        {
            lock (this)

            {
                try
                {
                    var can_connect = Connect(LockerId);

                    if (!can_connect)
                    {
                        
                        Logger.Write(MsgLogLevel.Error, "Connect: ", "Primary connect failed: " + LockerId.locking_app_uid + "/" + LockerId.clear_text);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteExeption("Database Connect", e);
                    return false;
                }

                try
                {
                    Cleaner(DatabaseName);
                    var s_LockerId = LockerId.ToString();

                    

                    if (!database_connections.ContainsKey(DatabaseName))
                    {
                        Logger.Write(MsgLogLevel.Error, "Database-Connect: ", "Connection failed because Database unkown: " + DatabaseName + " / " + s_LockerId);
                        return false;
                    }

                    var connections = database_connections[DatabaseName];
                    // A reconnect returns without touching the stored LockState, so its timestamp
                    // keeps the value set when the locker was first added.
                    if (connections.ContainsKey(s_LockerId))
                    {
                        Logger.Write(MsgLogLevel.Debug4, "Database-Connect: ", "Database reconnected: " + DatabaseName + " / " + s_LockerId);
                        return true;
                    }

                    // maximum_connections has an entry whenever database_connections does, because
                    // MakeDatabasePublic adds both together.
                    if (connections.Count >= maximum_connections[DatabaseName])
                    {
                        Logger.Write(MsgLogLevel.Debug2, "Database-Connect: ", "Maximum database connections reached (" + maximum_connections[DatabaseName] + ") : "  + DatabaseName + " / " + s_LockerId);
                        return false;
                    }

                    Logger.Write(MsgLogLevel.Debug2, "Database-Connect: ", "Database connection established: " + DatabaseName + " / " + s_LockerId);

                    connections.Add(s_LockerId, new LockState(LockerId));

                    return true;



                }
                catch (Exception e)
                {
                    Logger.WriteExeption("Connect Database", e);
                    return false;
                }
            }


        }



        /// <summary>
        /// DatabaseName is used only in the log line; counters are keyed by name alone, so one name
        /// used under two databases shares one counter. A repeated call keeps the current value
        /// rather than resetting it to 0.
        /// </summary>
        public void InitCounting(String DatabaseName, String Counting)
        {
    
            lock (this)
            {
                try
                {
                    
                    if (!countings.ContainsKey(Counting))
                    {
                        countings.Add(Counting, 0);
                        Logger.Write(MsgLogLevel.Debug4, "Init", "Counting added: " + DatabaseName + " / " + Counting);
                    }
                                     
                }
                catch (Exception)
                {                    
                }                
                
            }
        }



        /// <summary>
        /// Increments and then returns the new value, so after InitCounting the first call returns
        /// 1 and the second 2; a name never initialised throws KeyNotFoundException inside the try
        /// and yields -1.
        /// </summary>
        public int Counting(String Counting)
        {
            lock (this)
            {
                try
                {
                    
                    countings[Counting] = countings[Counting] + 1;

                    return countings[Counting];
                }
                catch (Exception e)
                {
                    Logger.WriteExeption("Counting", e);
                    return -1;
                }

            }
        }

        /// <summary>
        /// Has no try block, so an unknown name throws KeyNotFoundException to the caller, where
        /// PublisherClient.GetCounting catches it.
        /// </summary>
        public int GetCounting(String Counting)
        {
            lock (this)
            {
                return countings[Counting];
            }
        }

        /// <summary>
        /// Can be called again to change the limit: the existing connection table and its entries
        /// are kept, so a limit lowered below the current count only turns away new lockers.
        /// Exceptions are logged and not passed to the caller.
        /// </summary>
        public void MakeDatabasePublic
        (
            String Caller,
            String DatabaseName,
            int MaxConnections
        )
        {
            lock (this)
            {
                Logger.Write(MsgLogLevel.Debug2, "PublishDatabase", "Try: " + DatabaseName + " / " + MaxConnections + " / " + Caller);

                try
                {

                    

                    if (maximum_connections.ContainsKey(DatabaseName))
                    {
                        maximum_connections[DatabaseName] = MaxConnections;
                        Logger.Write(MsgLogLevel.Debug2, "PublishDatabase", "Updated: " + DatabaseName + " / " + MaxConnections + " / " + Caller);
                    }
                    else
                    {
                        maximum_connections.Add(DatabaseName, MaxConnections);
                        Logger.Write(MsgLogLevel.Debug2, "PublishDatabase", "Added: " + DatabaseName + " / " + MaxConnections + " / " + Caller);
                    }


                    if (!database_connections.ContainsKey(DatabaseName))
                    {
                        database_connections.Add(DatabaseName, new Dictionary<string, LockState>());
                        Logger.Write(MsgLogLevel.Debug2, "PublishDatabase", "Lock table added: " + DatabaseName + " / " + Caller);
                    }

                }
                catch (Exception e)
                {
                    Logger.WriteExeption("PublishDatabase", e);

                    
                }
            }
        }



        /// <summary>
        /// Returns true both when this locker's lock is removed and when no lock exists for the
        /// record, and false when Connect refuses the locker or another locker holds the record.
        /// </summary>
        public bool Unlock(
            String DatabaseName,
            String CollectionName,
            String RecordUID,
            LockingAppUID LockingAppId)
        {

            var ret = Connect(LockingAppId);
            if (!ret)
            {
                
                Logger.Write(MsgLogLevel.Warning, "Unlock", "Main Connect failed: " +  CollectionName + " / " + LockingAppId.clear_text + " / " + RecordUID);

                return false;
            }


            var id = new RecordId(DatabaseName, CollectionName, RecordUID);

            
            var id_as_str = id.ToString();
            try
            {
                lock (this)
                {
                    Logger.Write(MsgLogLevel.Debug6, "Unlock", "Key: " + id_as_str);

                    if (record_locks.ContainsKey(id_as_str))
                    {
                        var lock_state = record_locks[id_as_str];
                        Logger.Write(MsgLogLevel.Debug6, "Unlock", "Lock state found: " + CollectionName + " / " + lock_state.locking_app_id + " / " + RecordUID);

                        // Only the holder recorded by Lock may release the entry; for any other
                        // locker it stays in place.
                        if (lock_state.locking_app_id == LockingAppId)
                        {
                            record_locks.Remove(id_as_str);
                            Logger.Write(MsgLogLevel.Debug6, "Unlock", "Unlock successfully: " + CollectionName + " / " + LockingAppId + " / " + RecordUID);

                            return true;
                        }

                        Logger.Write(MsgLogLevel.Error, "Unlock", "Unlock failed: wrong LockerId! " + CollectionName + " / " + LockingAppId + " but locked by " +  lock_state.locking_app_id + " / " + RecordUID);

                        return false;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.WriteExeption("Unlock", e);
                return false;
            }


        }
    }

}
