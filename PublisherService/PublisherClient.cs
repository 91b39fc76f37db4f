/*
 * Wraps each call to a PublisherServer through the inherited remote proxy and turns any exception
 * into a plain failure value, so remote errors never reach the caller. Connect, InitDatabaseName,
 * Lock, Unlock and MakeDatabasePublic run under lock(this), which serializes them across threads
 * that share one client; the counting calls do not take that lock. A typical order is
 * InitDatabaseName and MakeDatabasePublic to register a database, Connect for the caller, then
 * Lock or LockLoop, followed by Unlock with the returned RecordLock.
 */
using System;

using lannevik.Framework;
using lannevik.Sys;
using lannevik.Types;
using lannevik.Universal;
using lannevik.Sys.Services;
using lannevik.Sys.Log;

namespace PublisherService
{
    public class PublisherClient : ServiceClient<PublisherServer>
    {
        /// <summary>
        /// Returns Result(true) once the remote call completes; a false result only reflects an
        /// exception from the remote call itself.
        /// </summary>
        public Result InitCounting(String DatabaseName, String Counting)
        {
            Logger.Write(MsgLogLevel.Debug4, "InitCounting", "");

            try
            {
                remote.InitCounting(DatabaseName, Counting);
                return new Result(true);
            }
            catch (Exception e)
            {
                Logger.WriteExeption("InitCounting", e);
                return new Result(false);
            }
            finally
            {
                Logger.Write(MsgLogLevel.Debug6, "GetPublicObject", "");
            }
        }


        /// <summary>
        /// Returns the incremented counter from the server, or -1 when the remote call throws; the
        /// server also answers -1 for a name never passed to InitCounting.
        /// </summary>
        public int Counting(String Counting)
        {
            try
            {
                return remote.Counting(Counting);
            }
            catch (Exception e)
            {
                Logger.WriteExeption("Counting", e);
                return -1;
            }
        }

        /// <summary>
        /// Holds the last counter value read successfully; it starts at 0 and is shared by every
        /// name queried through this client.
        /// </summary>
        private int last_counting;
        /// <summary>
        /// When the remote call throws, the exception is logged and the value from the previous
        /// successful call is returned, so after reading "a" = 5, a failing read of another name
        /// also yields 5.
        /// </summary>
        public int GetCounting(String Counting)
        {
            Logger.Write(MsgLogLevel.Debug4, "GetCounting", "");
            try
            {
                last_counting = remote.GetCounting(Counting);
            }
            catch (Exception e)
            {
                Logger.WriteExeption("GetCounting", e);

            }
            Logger.Write(MsgLogLevel.Debug6, "GetCounting", "");
            return last_counting;
        }

        public PublisherClient(String ServerName, String ConnectionName, int PublisherPort)
        : base(ServerName, ConnectionName, PublisherPort)
        {
        }

        /// <summary>
        /// The server answers false when the locker is refused, the database was never made public,
        /// or its connection limit is reached; an exception also becomes Result(false).
        /// </summary>
        public Result Connect
        (
            String DatabaseName,
            LockingAppUID LockerId
        )
        {
            lock (this)
            {
                Logger.Write(MsgLogLevel.Debug4, "Connect", "");

                try
                {
                    return new Result(remote.Connect(DatabaseName, LockerId));
                }
                catch (Exception e)
                {
                    Logger.WriteExeption("Connect", e);
                    return new Result(false);
                }

                finally
                {
                    Logger.Write(MsgLogLevel.Debug4, "Connect", "");
                }
            }
        }

        /// <summary>
        /// Registers the database on the server so that later Lock calls for it are accepted;
        /// returns false if the remote call throws.
        /// </summary>
        public bool InitDatabaseName( String DatabaseName, int Port)
        {
            lock (this)
            {
                Logger.Write(MsgLogLevel.Debug2, "InitDatabaseName", "Database / Port: "+DatabaseName +"/" +Port );

                try
                {
                    return remote.InitDatabaseName(DatabaseName, Port);
                    
                }
                catch (Exception e)
                {
                    Logger.WriteExeption("Connect", e);
                    return false;
                }

                finally
                {
                    Logger.Write(MsgLogLevel.Debug4, "InitDatabaseName", "");
                }
            }
        }


        /// <summary>
        /// Makes one lock request, which the server retries internally; an exception is logged and
        /// reported as TechnicalError with no RecordLock.
        /// </summary>
        public (LockResults, RecordLock) Lock
        (
            String DatabaseName,
            String CollectionName,
            String RecordUID,
            LockingAppUID LockerId
        )
        {
            lock (this)
                {
                    try
                    {
                        return remote.Lock(DatabaseName, CollectionName, RecordUID, LockerId);
                    }
                    catch (Exception e)
                    {
                        Logger.Write(MsgLogLevel.Fatal, "PublisherClient", "");
                        Logger.WriteExeption("Lock", e);
                        return (LockResults.TechnicalError, null);
                    }
                }

        }


        /// <summary>
        /// Calls Lock up to three times and sleeps one second after each failed attempt, including
        /// the last. Example: while another locker holds the record, each server call retries 10
        /// times with 250 ms pauses, so the caller waits about 3 × (2.5 s + 1 s) = 10.5 s before
        /// failing.
        /// </summary>
        public (LockResults, RecordLock) LockLoop
        (
            String DatabaseName,
            String CollectionName,
            String RecordUID,
            LockingAppUID LockerId
        )
        {
            var loop_cnt = 0;
            var milliseconds = 1000;

            LockResults res;
            do
            {
                (var lock_res, var lock_state) = Lock(DatabaseName, CollectionName, RecordUID, LockerId);
                res = lock_res;

                if (res == LockResults.Ok)
                {
                    
                    return (res, lock_state);
                }

                System.Threading.Thread.Sleep(milliseconds);

                loop_cnt++;
            } while (loop_cnt < 3);

            // Only a non-Ok result reaches here, and it is returned with a null RecordLock.
            return (res, null);
        }


        /// <summary>
        /// Expects a RecordLock as returned on Ok, with record_id and lock_state set; the null
        /// RecordLock from a failed LockLoop cannot be passed here.
        /// </summary>
        public bool Unlock(  RecordLock RecordLock)
        {    

            return Unlock(RecordLock.record_id.database_name,
                            RecordLock.record_id.collection_name,
                            RecordLock.record_id.record_uid,
                            RecordLock.lock_state.locking_app_id);
        }



        public bool Unlock
        (
            String DatabaseName,
            String CollectionName,
            String RecordUID,
            LockingAppUID LockerId
        )
        {
                    lock (this)
                {
                    try
                    {
                        return remote.Unlock(DatabaseName, CollectionName, RecordUID, LockerId);
                    }
                    catch (Exception e)
                    {
                        Logger.WriteExeption("Unlock", e);
                        return false;
                    }
                }
            }



        /// <summary>
        /// Returns true whenever the remote call completes; the server logs its own failures and
        /// does not report them back.
        /// </summary>
        public bool MakeDatabasePublic(String Caller, String DatabaseName, int MaxConnections)
        {            
            lock (this)
            {
                Logger.Write(MsgLogLevel.Debug4, "Publisher", "Caller: " + Caller);
                try
                {
                    remote.MakeDatabasePublic(Caller, DatabaseName, MaxConnections);
                    Logger.Write(MsgLogLevel.Debug2, "ServiceClient", "Database published: " + DatabaseName + " / " + MaxConnections + " / " + Caller);

                    return true;
                }
                catch (Exception)
                {
                    Logger.Write(MsgLogLevel.Error, "ServiceClient", "Publishing Database failed: " + DatabaseName + " / " + MaxConnections + " / " + Caller);

                    return false;
                }
                finally
                {
                    Logger.Write(MsgLogLevel.Debug6, "MakeDatabasePublic", "");
                }
            }
        }



        

    }
}
