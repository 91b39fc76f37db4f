/*
 * Hosts one remoted object that client processes reach over a TCP remoting channel to share record
 * locks, numbered counters and published values. Start registers the channel and marshals the
 * instance. Each public mutator then brackets its work with Locked(true)/Locked(false) on one
 * semaphore, so calls from different clients run one at a time. A client first registers its
 * LockingAppUID through Connect, which also refreshes its timestamp, and Cleaner drops clients and
 * record locks untouched for 15 minutes. InitDatabaseName must run before Lock can count records,
 * and PublishDatabase must run before the per-database Connect admits anyone.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

using System.Collections;

using lannevik.Framework;


namespace lannevik.Sys.Services
{
public class ServicePublisher : MarshalByRefObject
{

 /// <summary>
 /// Set by Start and reused by Restart and Stop, which rebuild the channel name as Name +
 /// "RemotingServer" + port from it.
 /// </summary>
 private    string connection_name; 
 private    int    publisher_port; 

  /// <summary>
  /// Returning null gives the marshalled instance an infinite remoting lease, so it is not
  /// disconnected while clients sit idle between calls.
  /// </summary>
  public override Object InitializeLifetimeService() { return null; } 

 /// <summary>
 /// Each connected client mapped to the time of its last Connect. Cleaner drops entries older than
 /// 15 minutes, and Connect refuses new clients once lockers_limit entries exist.
 /// </summary>
 private Dictionary<LockingAppUID,               DateTime> lockers                     = new Dictionary<LockingAppUID,               DateTime>(); 
 /// <summary>
 /// Held record locks, keyed by collection and record, each with the holder's LockState; Unlock
 /// removes an entry only for the same holder.
 /// </summary>
 private Dictionary<LockId,                      LockState> locks                      = new Dictionary<LockId      ,                LockState>(); 
 private int                                     lockers_limit                         = 32; 

 /// <summary>
 /// Count 1 and max 1, so it acts as a mutex. It is not reentrant, so a method holding it must not
 /// call another method that takes it; that is why Connect and Cleaner run before the caller's own
 /// Locked(true).
 /// </summary>
 private Semaphore                               concurrent_access                     = new Semaphore(1, 1); 

 private Dictionary<string, Database.Mongo2x>   DBs                                   = new Dictionary<string, Database.Mongo2x>();
 /// <summary>
 /// Counter name mapped to the last number issued; keyed by counter name only, not by database.
 /// </summary>
 private Dictionary<string,int>                  countings                             = new Dictionary<string,int>();

 private Dictionary<string, string>              public_keys                           = new Dictionary<string, string>(); 
 private Dictionary<string, byte[]>              public_arrays                         = new Dictionary<string, byte[]>(); 
 private Dictionary<string, object>              public_objects                        = new Dictionary<string, object>(); 

 /// <summary>
 /// For each database, the clients admitted by Connect(DatabaseName, ...). PublishDatabase creates
 /// the table, and a database missing here makes that Connect fail.
 /// </summary>
 private Dictionary<string, Dictionary<LockingAppUID, LockState> > current_connections = new Dictionary<string, Dictionary<LockingAppUID, LockState> >();
 private Dictionary<string, int>                 maximum_connections                   = new Dictionary<string, int>();

 /// <summary>
 /// Name given by the current holder of concurrent_access, so a waiter that times out can log who
 /// held it; reset to "--" on release.
 /// </summary>
 private string caller = "--"; 

   public ServicePublisher()
   { 
   }

   /// <summary>
   /// Opens a Mongo connection to the local host on Port and keeps it under DatabaseName for Lock
   /// to count records. A name already present is ignored, even if Port differs.
   /// </summary>
   public void InitDatabaseName(string DatabaseName, int Port)
   {
    Locked(true, "Init Database:Port");
    if (!DBs.ContainsKey(DatabaseName)) 
       {
        Database.Mongo2x mongo_db = new Database.Mongo2x( "127.0.0.1", Port, DatabaseName, "", "");
           DBs.Add(DatabaseName,  mongo_db);
        Logger.Write(Log.LogLevelCode.Info, "Init", "Database added: " + DatabaseName);
       }
    Locked(false,"Init Database:Port");
   }

   /// <summary>
   /// Starts the named counter at 0, so the first Counting call returns 1; an existing counter
   /// keeps its value. DatabaseName only appears in the log.
   /// </summary>
   public void InitCounting(string DatabaseName, string Counting)
   {
    Locked(true, "Init Database:Counting");
    if (!countings.ContainsKey(Counting))
       {
        countings.Add(Counting, 0);
        Logger.Write(Log.LogLevelCode.Info, "Init", "Counting added: " + DatabaseName + " / "  + Counting);
       }
    Locked(false,"Init Database:Counting");
   }
 
  /// <summary>
  /// Must run before Restart or Stop, since both reuse the name and port stored here.
  /// </summary>
  public void Start(string ConnectionName, int PublisherPort)
  {
   connection_name = ConnectionName; 
   publisher_port  = PublisherPort; 

   PublishObjectOverTCP(this, connection_name, publisher_port); 
   
   Logger.Write(Log.LogLevelCode.System, "Init", "Publisher started");
   Logger.Write(Log.LogLevelCode.System, "Init", "Publisher version: " + Framework.Credits.Version);
  }

  private void Restart()
  {
   try
   {
    PublishObjectOverTCP(this, connection_name, publisher_port); 
    Logger.Write(Log.LogLevelCode.System, "Init", "Publisher re-started");
   }
   catch (Exception cause)
   {
    Logger.WriteExeption("Restart", cause);
   }
  }

  public void Stop()
  {
   // Waits at most 3 s. On timeout it still disconnects, and it releases only if it actually
   // acquired, so the count never exceeds 1.
   bool lock_success = concurrent_access.WaitOne(3000);	
   if (!lock_success) Logger.Write(Log.LogLevelCode.Error, "Stop", "Lock timeout");
   RetrieveServer(connection_name, publisher_port, this);
   if (lock_success) concurrent_access.Release();
   Logger.Write(Log.LogLevelCode.System, "Init", "Publisher stopped");
  }

  /// <summary>
  /// Removes clients and record locks whose timestamp is older than 15 minutes (900000 ms). Keys
  /// are collected first and removed in a second loop, because removing from a Dictionary while
  /// enumerating it throws. Example: at 10:20 a client last seen at 10:04 is 16 minutes old and is
  /// removed, while one seen at 10:06 stays.
  /// </summary>
  private void Cleaner()
  {
		   	  
	      DateTime TS_now = DateTime.Now; 

	      long timestamp = TS_now.Ticks; 

	      List<LockingAppUID> del_lockers = new List<LockingAppUID>(); 
	      List< LockId      > del_locks   = new List< LockId      >(); 
          
	      Locked(true, "Cleaner"); 
	      try
	      {
	       foreach (LockingAppUID locker_id in lockers.Keys)
	       {
	        if (lockers[locker_id].Ticks < (timestamp - 900000 * TimeSpan.TicksPerMillisecond)) del_lockers.Add(locker_id); 
	       }

	       foreach (LockingAppUID del_locker in del_lockers)
	       {
	        lockers.Remove(del_locker); 
	        Logger.Write(Log.LogLevelCode.Verbose, "Cleaner: ", "Cleaned LockingAppUID " + del_locker.ToString()); 
	       }
	       
	       foreach(LockId locker_id in locks.Keys) 
	       {
	        if (locks[locker_id].timestamp.Ticks < (timestamp - 900000 * TimeSpan.TicksPerMillisecond)) del_locks.Add(locker_id); 
	       }

	       foreach (LockId del_locker in del_locks)
	       {
	        // Logged before Remove, because the holder is read from the entry that Remove deletes.
	        Logger.Write(Log.LogLevelCode.Verbose, "Cleaner: ", "Cleaned RecordLockId " + del_locker.ToString() + " by " + locks[del_locker].locker_id.ToString()); 
	        locks.Remove(del_locker); 
	       }
	      }
	      catch (Exception cause)
	      {
	       Logger.Write(Log.LogLevelCode.Error, "Cleaner: ", "Cleaning failed because Exception: " + cause.Message.ToString()); 
	      }
	      Locked(false, "Cleaner");     
  }

  /// <summary>
  /// Removes at most one connection older than 15 minutes per call; fresher entries are skipped
  /// with continue. The loop breaks right after the first stale entry, so enumeration never goes on
  /// over the changed dictionary.
  /// </summary>
  private void Cleaner(string DatabaseName)
  {
   // Checked before taking the lock; an unpublished database has nothing to clean.
   if ( !current_connections.ContainsKey(DatabaseName) ) return ; 
   Dictionary<LockingAppUID, LockState> cc = current_connections[DatabaseName];

   Locked(true, "Database Cleaner");

   foreach ( var item in cc)
   {
    if (item.Value.timestamp.Ticks > System.DateTime.Now.Ticks - 900*1000*TimeSpan.TicksPerMillisecond) continue ; 

    try
    {
     cc.Remove(item.Key);
    Logger.Write(Log.LogLevelCode.Info, "Cleaner", "Connection removed: " + DatabaseName + "/" + item.Value.locker_id.clear_text);
    }
    catch (Exception cause)
    {
     Logger.Write(Log.LogLevelCode.Error, "Cleaner", "Removing connection failed: " + DatabaseName + "/" + item.Value.locker_id.clear_text);
    }
    break; 
   }
   Locked(false, "Database Cleaner");
  }
 
  // returns true if LockerId is already connected or an unconnected LockerId (locker_uid  and  clear_text) was successfully registrated, else returns false
	public bool Connect(LockingAppUID LockerId) // similar to signIn
	{
	      bool success = false; 

	      Cleaner();

	      Locked(true,"Connect");
	      try
	      {
	       if (lockers.ContainsKey(LockerId))
	       {
	        lockers[LockerId] = DateTime.Now; 
	        Logger.Write(Log.LogLevelCode.Info, "Connect: ", "Reconnecting successfully: " + LockerId.locker_uid + "/" + LockerId.clear_text); 
	        success = true; 
	       }
	       
	       if (!success)
	       { if (lockers.Count >= lockers_limit) 
	          { 
	           Logger.Write(Log.LogLevelCode.System, "Connect: ", "Connecting failed because connection limit reached: " + LockerId.locker_uid + "/" + LockerId.clear_text);
	           success = false; 
	          }
	          else
	          {
	           lockers.Add(LockerId, System.DateTime.Now); 
	           Logger.Write(Log.LogLevelCode.Info, "Connect: ", "Connecting successfully: " + LockerId.locker_uid + "/" + LockerId.clear_text);
	           success = true; 
	          }
	       } 
	      }
	      catch (Exception cause)
	      {
	       Logger.WriteExeption("Connect", cause);
	       success = false; 
	      }
	      Locked(false,"Connect");

	      return success; 
	}
 
 
   /// <summary>
   /// Registers the client globally first, then admits it to DatabaseName if the database was
   /// published and has fewer clients than its maximum. A client already admitted succeeds without
   /// taking a slot. Example: with MaxConnections 2 and two other clients admitted, a third gets
   /// false until Cleaner drops a stale entry.
   /// </summary>
   public bool Connect(string DatabaseName, LockingAppUID LockerId)
   {bool success = false; 

    try{       if (!Connect(LockerId)) 
                 { 
    Logger.Write(Log.LogLevelCode.Error, "Connect: ", "Primary connect failed: " + LockerId.locker_uid + "/" + LockerId.clear_text); 
                  return false; 
                 }
        } catch (Exception cause)
               { 
                Logger.WriteExeption("Database Connect", cause);
                return false; 
               }

    Cleaner(DatabaseName);

    Locked(true,"Connect Database");
    try
    {
     if (!current_connections.ContainsKey(DatabaseName)) 
        {
         Logger.Write(Log.LogLevelCode.Error, "Database-Connect: ", "Connection failed because Database unkown: " + DatabaseName + " / " + LockerId.locker_uid + "/" + LockerId.clear_text);
         success = false; 
        }
     else
        {
         Dictionary<LockingAppUID, LockState> active_connections = current_connections[DatabaseName];
     
         if (active_connections.ContainsKey(LockerId))
            {
             Logger.Write(Log.LogLevelCode.Info, "Database-Connect: ", "Database connection successfull: " + DatabaseName + " / " + LockerId.locker_uid + " / " + LockerId.clear_text);
             success = true; 
            }
         else if (active_connections.Count >= maximum_connections[DatabaseName]) 
            {
             Logger.Write(Log.LogLevelCode.System, "Database-Connect: ", "Maximum database connections reached: " + DatabaseName + " / " + LockerId.locker_uid + " / " + LockerId.clear_text);
             success = false; 
            }
         else
            {
             active_connections.Add(LockerId, new LockState(LockerId)); 
             success = true; 
            }
        }
    }
    catch (Exception cause)
    {
     Logger.WriteExeption("Connect Database", cause);
     success = false; 
    }
    Locked(false, "Connect Database");

    return success;
   }

   /// <summary>
   /// Tries up to four times, 250 ms apart, to take the record lock. A free record is locked only
   /// if exactly one document in CollectionName has UID equal to RecordUID; 0 matches give
   /// RecordNotFound and 2 or more give AmbiguousUID. A database not set up by InitDatabaseName
   /// throws inside the try and yields ExeptionRaised, which is retried like the other failures.
   /// </summary>
   public LockResults Lock(string DatabaseName, string CollectionName, string RecordUID, LockingAppUID LockerId)
	{   
     if (!Connect(LockerId)) 
        {
         Unlock(CollectionName, RecordUID, LockerId); 
         return LockResults.ProcessNotConnected; 
        }
	 
     Cleaner();

	 LockId       locker_id = new LockId(CollectionName, RecordUID); 

     long 		 count; 
     LockResults state; 

     int loops = 0; 
     while(true)
     {
       Locked(true, "Lock Database Record"); 
       try
       {
        if (locks.ContainsKey(locker_id))
        {
         state = LockResults.LockedByOtherProcess;
        }
        else
        {
         state = LockResults.SucessfullyLocked; 

	     count = DBs[DatabaseName].CountDocuments(CollectionName, "UID", RecordUID); 
	     if (count == 0) state = LockResults.RecordNotFound; 
	     if (count >  1) state = LockResults.AmbiguousUID; 
	     if (state == LockResults.SucessfullyLocked) locks.Add(locker_id, new LockState(LockerId) ); 
        }
       }
       catch (Exception cause)
       {
        Logger.WriteExeption("Lock on database record", cause);
        state = LockResults.ExeptionRaised;
       }
       Locked(false,"Lock Database Record"); 

       // Trace: loops goes 0, 1, 2, 3, and the attempt made with loops at 3 breaks whatever its
       // result, giving four attempts and three sleeps (750 ms).
       if (loops >= 3 || state == LockResults.SucessfullyLocked) break; 
        
       loops++; 
       // Sleeps outside the lock, so other clients can release the record in the meantime.
       Thread.Sleep(250);           // wait before retry
     }
     
     // Clears any lock this client already held on the record. Unlock leaves a lock held by
     // another client untouched.
     if (state != LockResults.SucessfullyLocked) Unlock(CollectionName, RecordUID, LockerId); 

	 return state; 
	}

	/// <summary>
	/// Returns true when the record has no lock, or when LockerId held it and the lock is removed.
	/// Returns false when another client holds it, the client cannot connect, or an exception
	/// occurs.
	/// </summary>
	public bool Unlock(string CollectionName, string RecordUID, LockingAppUID LockerId)   
	{
     if (!Connect(LockerId)) 
        {
         Logger.Write(Log.LogLevelCode.Warning, "Unlock", "Main Connect failed: " + CollectionName + " / " + LockerId.clear_text + " / " + RecordUID);
         return false; 
        }

     Locked(true, "Unlock");
	      bool success; 
	      try
	      {
	       LockId       locker_id = new LockId(CollectionName, RecordUID); 

	       if (locks.ContainsKey(locker_id))
	       {
	        LockState lock_info = locks[locker_id]; 

	        if (lock_info.locker_id == LockerId) 
	           { locks.Remove(locker_id);
                 success = true; 
	           }
	        else success = false; 
	       } 
	       else 
	       {
            success = true; 
	       }

	      }
	      catch (Exception cause)
	      {
	       Logger.WriteExeption("Unlock", cause);
           success = false; 
	      }
	      Locked(false,"Unlock");

	      return success; 
	}

   /// <summary>
   /// Increments before reading, so successive calls return 1, 2, 3 and so on. An unknown counter
   /// throws KeyNotFoundException, which is caught and reported as -1.
   /// </summary>
   public int Counting(string Counting)
   {int result;
    Locked(true, "Counting");
    try
    {
     countings[Counting]++; 
     result = countings[Counting]; 
    }
    catch (Exception cause)
    {
     Logger.WriteExeption("Counting", cause);
     result = -1; 
    }
    Locked(false,"Counting");

    return  result; 
   }

   /// <summary>
   /// Reads without the lock and lets KeyNotFoundException reach the caller for an unknown counter.
   /// </summary>
   public int GetCounting(string Counting)
   {
    return countings[Counting];
   }

  public void PublishObjectOverTCP(MarshalByRefObject instance, string publicName, int tcpPort)
  {
   SetupServerChannel(publicName, tcpPort);
   RemotingServices.Marshal(instance, publicName);
  }

   public void SetupServerChannel(string Name, int tcpPort)
   {
    // Example: Name "Pub" and port 8090 give "PubRemotingServer8090". RetrieveServer rebuilds the
    // same name to find the channel.
    string server_name     = Name + "RemotingServer" + Convert.ToString(tcpPort); 

    IChannel chan = ChannelServices.GetChannel(server_name);
    // Only one channel is registered per name, so a second call with the same name and port reuses
    // the existing one.
    if(chan == null)
     { 
     IDictionary props = new Hashtable();
     props["name"]   = server_name;
     props["port"]   = tcpPort;
     props["secure"] = true;

     BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
     // The Low filter level restricts which types the binary formatter will deserialize from
     // client messages.
     serverProvider.TypeFilterLevel = TypeFilterLevel.Low; 
     chan = new TcpChannel(props, null, serverProvider); 
  
     ChannelServices.RegisterChannel(chan, false); 
     }
   }

   /// <summary>
   /// Disconnects the marshalled object first, so no new calls reach it, then unregisters the
   /// channel. Any failure is logged and swallowed.
   /// </summary>
   public void RetrieveServer(string Name, int tcpPort, MarshalByRefObject Obj)
   {
    try
    { 
         Logger.Write(Log.LogLevelCode.System, "RetrieveServer", "Disconnecting...");
         RemotingServices.Disconnect(Obj); 
         string server_name     = Name + "RemotingServer" + Convert.ToString(tcpPort); 
         IChannel channel = ChannelServices.GetChannel(server_name);
         ChannelServices.UnregisterChannel(channel);
    }
    catch (Exception cause)
    {
     Logger.WriteExeption("RetrieveServer", cause);
    }   
   }

   /// <summary>
   /// Adds the value or overwrites an existing one, so readers always get the latest value.
   /// </summary>
   public void Publish(string PublicKey, string PublishedValue)
   { 
    Locked(true,"Publish");
    try
    {
	 if (!public_keys.ContainsKey(PublicKey)) 
	  {public_keys.Add(PublicKey, PublishedValue);
      Logger.Write(Log.LogLevelCode.Info, "Publish public key", "Added: " + PublicKey + "/" + PublishedValue);
      } else  
	  {public_keys[PublicKey] = PublishedValue;
      Logger.Write(Log.LogLevelCode.Info, "Publish public key", "Updated: " + PublicKey + "/" + PublishedValue);
      }
    }
    catch (Exception cause)
    {
     Logger.WriteExeption("Publish public key", cause);
    }
    Locked(false,"Publish"); 
   }

   public string GetPublic(string PublicKey) // Returns Published object to client application
   {string result = ""; 
    Locked(true,"Public");
    try
    {
     result = ""; 
     if (public_keys.ContainsKey(PublicKey))
     {
      result = public_keys[PublicKey]; 
     }
    }
    catch (Exception cause)
    {
     Logger.WriteExeption("GetPublic", cause);
    }
    Locked(false,"Public"); 
    return result; 
   }

   public void PublishArray(string PublicKey, byte[] PublishedValue)
   { 
    Locked(true,"PublishArray");
    try
    {
	 if (!public_arrays.ContainsKey(PublicKey)) 
	  {public_arrays.Add(PublicKey, PublishedValue);
      Logger.Write(Log.LogLevelCode.Info, "PublishArray", "Added: " + PublicKey);
      } else  
	  {public_arrays[PublicKey] = PublishedValue;
      Logger.Write(Log.LogLevelCode.Info, "PublishArray", "Upadted: " + PublicKey);
      }
    }
    catch (Exception cause)
    {
     Logger.WriteExeption("PublishArray", cause);
    }
    Locked(false,"PublishArray"); 
   }

   public byte[] GetArray(string PublicKey) // Returns Published object to client application
   {byte[] result = null; 
    Locked(true,"GetArray");
    try
    {
     if (public_arrays.ContainsKey(PublicKey))
     {
      result = public_arrays[PublicKey]; 
     }
    }
    catch (Exception cause)
    {
     Logger.WriteExeption("GetArray", cause);
    }
    Locked(false,"GetArray"); 
    return result; 
   }

   /// <summary>
   /// Sets or updates the connection limit. The connection table is created only on the first call,
   /// so republishing keeps clients already admitted, even when MaxConnections drops below their
   /// count.
   /// </summary>
   public void PublishDatabase(string DatabaseName, int MaxConnections)
   { 
      Locked(true,"PublishDatabase");
      try
      {
       if (maximum_connections.ContainsKey(DatabaseName)) 
  	      {
            maximum_connections[DatabaseName] = MaxConnections; 
            Logger.Write(Log.LogLevelCode.Info, "PublishDatabase", "Updated: " + DatabaseName  + " / " + MaxConnections.ToString());
	      }
	   else
	      { 
	       maximum_connections.Add(DatabaseName, MaxConnections); 
            Logger.Write(Log.LogLevelCode.Info, "PublishDatabase", "Added: " + DatabaseName  + " / " + MaxConnections.ToString());
	      }


       if (!current_connections.ContainsKey(DatabaseName))
          {
	       current_connections.Add(DatabaseName, new Dictionary<LockingAppUID, LockState>()); 
            Logger.Write(Log.LogLevelCode.Info, "PublishDatabase", "Lock table added: " + DatabaseName);
	      } 
	   
      }
      catch (Exception cause)
      {
       Logger.WriteExeption("PublishDatabase", cause);
      }
      Locked(false,"PublishDatabase"); 
   }

   /// <summary>
   /// Takes (Lock true) or releases the shared semaphore. A wait that times out after 15 s is
   /// logged together with the name stored by the last successful acquirer. Releasing when the
   /// count is already 1 throws SemaphoreFullException, which is caught and logged.
   /// </summary>
   private void Locked(bool Lock, string Caller)
   {
   if (Lock)
   { WaitConnected(); 
     bool lock_success = concurrent_access.WaitOne(15000);	
     if (!lock_success)
     {
         Logger.Write(Log.LogLevelCode.Error, "Lock", "timeout, locked failed by: " + Caller);
         Logger.Write(Log.LogLevelCode.Error, "Lock", "lock failure forced by : " + caller);
     }
     else
     { 
      caller = Caller; 
      Logger.Write(Log.LogLevelCode.System, "Lock", "locked by: " + Caller);
     }
    }
    else 
    { 
     WaitConnected(); 

	 try
	  {concurrent_access.Release();					
       Logger.Write(Log.LogLevelCode.System, "Lock", "unlocked by: " + Caller);
       caller = "--";
      } catch (Exception cause)
      {
       Logger.Write(Log.LogLevelCode.Error, "Lock", "tried unlock, but was not locked: " + Caller);
       Logger.WriteExeption("Lock", cause); 
      }
    }
   }

   private void WaitConnected()
   {

   }

}  // class ServicePublisher : MarshalByRefObject
}  // namespace lannevik.Sys.Services // 
