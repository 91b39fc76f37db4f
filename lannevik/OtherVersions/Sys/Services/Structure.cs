using System;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Text;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using lannevik.Log;
using lannevik.Generic.Structure;
using lannevik.Structure;
using lannevik.Text;
using lannevik.Xml;
using MongoDB.Bson;

namespace lannevik.Sys.Services
{
	/// <summary>
	/// Identifies a locked record. ToString gives "record_uid:table_name" for log lines.
	/// </summary>
	public class LockId
	{
		public string record_uid;
		public string table_name;

		public LockId(string RecordUID, string TableName)
		{
			record_uid = RecordUID;
			table_name = TableName;
		}

		public override string ToString()
		{
			return record_uid + ':' + table_name;
		}

		/// <summary>
		/// Compares by value: true for the same reference or when both fields match; a single null
		/// side gives false.
		/// </summary>
		public static bool operator ==(LockId Left, LockId Right)
		{
			if (ReferenceEquals(Left, Right))
				return true;
			if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null))
				return false;
			return (Left.record_uid == Right.record_uid) && (Left.table_name == Right.table_name);
		}

		public static bool operator !=(LockId Left, LockId Right)
		{
			return !(Left == Right);
		}

		public override bool Equals(object Obj)
		{
			return base.Equals(Obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
    
    public class ServiceClient
    {
        /// <summary>
        /// Host name used in the remoting URL; kept so the proxy can be rebuilt on resume.
        /// </summary>
        internal string server_name;

        string connection_name;

		int port;
		ServicePublisher remote;
		/// <summary>
		/// Count 1 and max 1, so each client forwards one call at a time; PowerModeChanged holds it
		/// for the whole suspended period.
		/// </summary>
		Semaphore halted = new Semaphore(1, 1);

		/// <summary>
		/// Last value read by GetCounting, shared by all counter names.
		/// </summary>
		int last_counting;

		/// <summary>
		/// Subscribes to power events before creating the proxy. Activator.GetObject does not
		/// contact the server, so an unreachable server only shows up as a failure on the first
		/// call. A PublisherPort of 0 selects 8090.
		/// </summary>
		public ServiceClient(string ServerName, string ConnectionName, int PublisherPort)
		{
			// Monitora eventos de hibernação.
			PowerDetection.InstallHandler();
			PowerDetection.SuspendModeChange += new SuspendmodeChangedDelegate(PowerModeChanged);

			server_name = ServerName;
			connection_name = ConnectionName;
			port = 8090;
			if (PublisherPort != 0)
				port = PublisherPort;

			remote = (ServicePublisher)GetRemoteObjectOverTCP(typeof(ServicePublisher), connection_name, server_name, port);
        }

        /// <summary>
        /// Undoes the constructor: unsubscribes PowerModeChanged, removes the power handler and
        /// unregisters the client channel.
        /// </summary>
        public void Retrieve()
        {
			PowerDetection.SuspendModeChange -= new SuspendmodeChangedDelegate(PowerModeChanged);
			PowerDetection.RemoveHandler();
            RetrieveClient(connection_name);
        }

        public bool InitDatabaseName(string DatabaseName, int Port)
        {
			Wait("InitDatabaseName");

            try
            {
                remote.InitDatabaseName(DatabaseName, Port);
            }
            catch (Exception error)
            {
				// Releasing the semaphore directly has the same effect as Done.
				halted.Release();
                return false;
            }

			Done("InitDatabaseName");
			return true;
        }

		/// <summary>
		/// An empty Result reports a remoting failure; Result(true) only says the call went
		/// through.
		/// </summary>
		public Result InitCounting(string DatabaseName, string Counting)
		{
			Wait("InitCounting");

            try
            {
                remote.InitCounting(DatabaseName, Counting);
            }
            catch (Exception error)
            {
				Done("InitCounting");
                return new Result();
            }

			Done("InitCounting");
			return new Result(true);
		}

		/// <summary>
		/// A Result carrying false means the server refused, for example at its client limit; an
		/// empty Result means the call itself failed.
		/// </summary>
		public Result Connect(LockingAppUID LockerID)
		{
			Wait("Connect LockerUID");

			bool result;

			try
			{
				result = remote.Connect(LockerID);
			}
			catch (Exception Error)
			{
				Done("Connect LockerUID");
				return new Result();
			}

			Done("Connect LockerUID");
			return new Result(result);
		}

		public Result Connect(string DatabaseName, LockingAppUID LockerId)
		{
			Wait("Connect DatabaseName");

			bool result;

			try
			{
				result = remote.Connect(DatabaseName, LockerId);
			}
			catch (Exception Error)
			{
				Done("Connect DatabaseName");
				return new Result();
			}

			Done("Connect DatabseName");
			return new Result(result);
		}

        /// <summary>
        /// Wraps the server's LockResults in a Result. On a remoting failure the Result is empty
        /// and carries no LockResults.
        /// </summary>
        public Result Lock(string DatabaseName, string CollectionName, string RecordUID, LockingAppUID LockerId)
        {
			Wait("Lock");

			LockResults result;

            try
            {
				result = remote.Lock(DatabaseName, CollectionName, RecordUID, LockerId);
            }
            catch (Exception error)
            {
				Done("Lock");
                return new Result();
            }

			Done("Lock");
			return new Result(result);            
        }

        public Result Unlock(string CollectionName, string RecordUID, LockingAppUID LockerId)
        {
			Wait("Unlock");

			bool result;
            try
            {
                result = remote.Unlock(CollectionName, RecordUID, LockerId);
            }
            catch (Exception error)
            {
				Done("Unlock");
                return new Result();
            }

			Done("Unlock");
			return new Result(result);
        }

		public int Counting(string Counting)
		{
			Wait("Counting");

			int result;
		    try
		    {
				result = remote.Counting(Counting);
		    }
		    catch (Exception error)
		    {
                // No number was issued, as PublisherClient.Counting answers.
                result = -1;
		    }

			Done("Counting");
			return result;
		}

		public int GetCounting(string Counting)
		{
			Wait("GetCounting");

            try
            {
                // Left unchanged on failure, so a failed call returns whatever was read last,
                // possibly for another counter name.
                last_counting = remote.GetCounting(Counting);
            }
            catch (Exception error)
            {
            }

			Done("GetCounting");
			// Retorna o último valor retornado.
			return last_counting;
		}

		public bool Publish(string PublicKey, string PublishedValue)
		{
			Wait("Publish");
			bool result;
			
			try
			{
				remote.Publish(PublicKey, PublishedValue);
				result = true;
			}
			catch (Exception error)
			{
				result = false;
			}

			Done("Publish");
			return result;
		}

		public string GetPublic(string PublicKey)
		{
			Wait("GetPublic");
			string result;

			try
			{
				result = remote.GetPublic(PublicKey);
			}
			catch (Exception error)
			{
				result = null;
			}

			Done("GetPublic");
			return result;
		}

		public bool PublishArray(string PublicKey, byte[] PublishedValue)
		{
			Wait("PublishArray");
			bool result;

			try
			{
				remote.PublishArray(PublicKey, PublishedValue);
				result = true;
			}
			catch (Exception error)
			{
				result = false;
			}

			Done("PublishArray");
			return result;
		}

		public byte[] GetArray(string PublicKey)
		{
			Wait("GetArray");
			byte[] result;
			
			try
			{
				result = remote.GetArray(PublicKey);
			}
			catch (Exception error)
			{
				result = null;
			}

			Done("GetArray");
			return result;
		}

        public bool PublishObject<T>(string PublicKey, object PublishedValue)
        {
            // Converts before taking the semaphore, so a conversion exception escapes without
            // leaving halted held.
            byte[] array = lannevik.Transform.NetToArray<T>.Get(PublishedValue);
            Wait("PublishObject");

            try
            {
                remote.PublishArray(PublicKey, array);
            }
            catch (Exception error)
            {
                Done("PublishObject");
                return false;
            }

            Done("PublishObject");
            return true;
        }

        public T GetObject<T>(string PublicKey)
        {
            Wait("GetObject");
            byte[] array;

            try
            {
                array = remote.GetArray(PublicKey);
            }
            catch (Exception error)
            {
                Done("GetObject");
                return default(T);
            }

            Done("GetObject");
            // Converts after Done, outside the semaphore.
            return lannevik.Transform.ArrayToNet<T>.Get(array);
        }

        public bool PublishDatabase(string DatabaseName, int MaxConnections)
        {
			Wait("PublishDatabase");

			try
			{
				remote.PublishDatabase(DatabaseName, MaxConnections);
			}
			catch (Exception error)
			{
				Done("PublishDatabase");
				return false;
			}

			Done("PublishDatabase");
			return true;
        }
        
        object GetRemoteObjectOverTCP(System.Type remoteType, string publicName, string serverName, int tcpPort)
        {
            SetupClientChannel(publicName);
            
			StringBuilder url = new StringBuilder("tcp://");
            url.Append(serverName);
            url.Append(':');
            url.Append(tcpPort);
            url.Append('/');
            url.Append(publicName);

            return Activator.GetObject(remoteType, url.ToString());
        }

		void SetupClientChannel(string Name)
		{
            // The channel name depends only on Name, so ServiceClient instances with the same
            // ConnectionName share one channel, and Retrieve on one removes it for all of them.
            string channel_name = Name + "RemotingClient";

			IChannel channel = ChannelServices.GetChannel(channel_name);
			if (channel == null)
			{
				System.Collections.IDictionary props = new System.Collections.Hashtable();
				props["name"] = channel_name;
				props["secure"] = true;

				var provider = new BinaryServerFormatterSinkProvider();
				provider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

				channel = new TcpChannel(props, null, provider);
				ChannelServices.RegisterChannel(channel, false);
			}
		}

		void RetrieveClient(string Name)
		{
            string channel_name = Name + "RemotingClient";

			IChannel channel = ChannelServices.GetChannel(channel_name);
            ChannelServices.UnregisterChannel(channel);
		}

		/// <summary>
		/// Suspend takes halted, after any call in progress finishes, and keeps it until Resume.
		/// Resume rebuilds the channel and proxy, then releases. A Resume with no prior Suspend
		/// pushes the count past its maximum of 1, and the SemaphoreFullException this throws is
		/// swallowed by the outer catch.
		/// </summary>
		public void PowerModeChanged(Microsoft.Win32.PowerModes Mode)
		{
			try
			{
				switch (Mode)
				{
					case PowerModes.Suspend:
						halted.WaitOne();
						try { RetrieveClient(connection_name); }
						catch(Exception error) { }
						break;
					
					case PowerModes.Resume:
						try { remote = (ServicePublisher)GetRemoteObjectOverTCP(typeof(ServicePublisher), connection_name, server_name, port); }
						catch(Exception error) {  }
						halted.Release();
						break;
				}

			}
			catch (Exception error)
			{
			}
		}

		/// <summary>
		/// Each Wait must be paired with exactly one Done or halted.Release, or every later call
		/// blocks forever.
		/// </summary>
		void Wait(string Caller)
		{
			halted.WaitOne();
		}

		void Done(string Caller)
		{
			halted.Release();
		}
    }
}
