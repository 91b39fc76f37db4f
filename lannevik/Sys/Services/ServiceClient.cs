/*
 * Wraps a .NET Remoting proxy to a server object of the generic type and exposes its file storage,
 * value publishing, Windows service control and version calls, mostly converting any exception
 * into a status code, false, null or a fallback version. The constructor registers a client TCP
 * channel named after the connection, builds the proxy from server name, port and connection name,
 * and subscribes to power-mode events. Suspend drops the channel and resume rebuilds the proxy.
 * Dispose or Retrieve undoes the channel and the subscription. Connect runs the remote login on a
 * separate thread bounded by LOGIN_TIMEOUT, and the static helpers create throwaway clients to
 * probe ports and hosts until one accepts a login.
 */
using lannevik.Framework;
using lannevik.Generics;
using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.Sys.Log;
using lannevik.Sys.Network;
using lannevik.Threads;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Universal;
using lannevik.x86;
using lannevik.Xml;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

namespace lannevik.Sys.Services
{
	using Text = lannevik.Types.Text;
	/// <summary>
	/// Class acting as client to a typed singleton server implementation.
	/// </summary>
	/// <typeparam name="DerivedPublisherClass"></typeparam>
	public class ServiceClient<DerivedPublisherClass> : IDisposable
		where DerivedPublisherClass : ServiceServer<DerivedPublisherClass>, ServiceVersionInterface
	{
		/// <summary>
		/// Bound passed to ThreadHandling.WaitTimeToEnd in Connect; a login thread still running
		/// after it is killed and Connect reports NotAvailable.
		/// </summary>
		public const int LOGIN_TIMEOUT = 2500;
		/// <summary>
		/// server name
		/// </summary>
		protected string server_name;
		/// <summary>
		/// name of connection
		/// </summary>
		string connection_name;
		/// <summary>
		/// port nr of publish connection
		/// </summary>
		int publisher_port;
		/// <summary>
		/// DerivedPublisherClass or server instance
		/// </summary>
		protected DerivedPublisherClass remote;

		/// <summary>
		/// Test Filename PathStuff for existance 
		/// </summary>
		/// <param name="PathFilename"></param>
		public CommonStatus FileExist(string PathFilename)
		{
			// Every exception from the remote call becomes NetworkError, so callers cannot tell a
			// missing server from a server-side failure; the finally log runs on both paths.
			Logger.Write(MsgLogLevel.Debug, "FileDataExists", "");
			try
			{
				return remote.FileExist(PathFilename);
			}
			catch (Exception)
			{
				return CommonStatus.NetworkError;
			}
			finally
			{
				Logger.Write(MsgLogLevel.Debug, "FileDataExists", "");
			}
		}

		#region files storage
		public CommonStatus FileRename(string ServiceName, string CurrentFilename, string NewFullName)
		{
			Logger.Write(MsgLogLevel.Debug, "FileRename", "");
			try
			{
				return remote.FileRename(ServiceName, CurrentFilename, NewFullName);
			}
			catch (Exception)
			{
				return CommonStatus.NetworkError;
			}
			finally
			{
				Logger.Write(MsgLogLevel.Debug, "FileRename", "");
			}
		}

		/// <summary>
		/// Unlike the other file wrappers, this logs the exception and has no closing log;
		/// LoadFileData&lt;T&gt; calls it after every attempt to read files.
		/// </summary>
		public CommonStatus ClearServiceFiles(string ServiceName)
		{
			Logger.Write(MsgLogLevel.Debug, "ClearServiceFiles", "");
			try
			{
				return remote.ClearServiceFiles(ServiceName);
			}
			catch (Exception E)
			{
				Logger.WriteExeption("ClearServiceFiles", E);
				return CommonStatus.NetworkError;
			}
		}

		public CommonStatus FileDataExists(string ServiceName)
		{
			// The name is used both as folder and file name, with no separator added after
			// CommonDataLannevikPath; for "Backup" the result is
			// <CommonDataLannevikPath>Backup\Backup.cfg.
			Text Filename = SpecialPathes.CommonDataLannevikPath + ServiceName + "\\" + ServiceName + ".cfg";
			if (Setting.Baker3 == CommonStatus.DebugRun) { Filename.Replace(".cf", ".db"); }

			return FileExist(Filename);
		}
		/// <summary>
		/// Überträgt den angegebenen Datenbereich unter dem angegebenen Pfad an den Server.
		/// </summary>
		/// <param name="PathFilename">c:\\file.txt</param>
		public CommonStatus StoreFileData(string PathFilename, byte[] Data, int Offset, int Length)
		{
			// Offset and Length are forwarded unchanged; the server decides which part of Data to
			// store.
			Logger.Write(MsgLogLevel.Debug, "StoreFileData", "");
			try
			{
				return remote.StoreFileData(PathFilename, Data, Offset, Length);
			}
			catch (Exception)
			{
				return CommonStatus.NetworkError;
			}
			finally
			{
				Logger.Write(MsgLogLevel.Debug, "StoreFileData", "");
			}
		}
		/// <summary>
		/// Serializes Data into an XmlNode named after the service, composes it into memory, copies
		/// the bytes out, clears the service's files on the server and then stores the bytes under
		/// a new timestamped name.
		/// </summary>
		public CommonStatus StoreFileData<T>(string ServiceName, T Data)
		{
			Logger.Write(MsgLogLevel.Debug, "StoreFileData", "");
			// The timestamp gives every call a distinct name, e.g. Backup\Backup_<stamp>.cfg.
			Text Filename = SpecialPathes.CommonDataLannevikPath + ServiceName + "\\" + ServiceName + "_" + TimeStamp.Now.ToString() + ".cfg";
			try
			{
				byte[] ByteData;
				int Length;
				XmlNode Node = new XmlNode(ServiceName, Data, true);
				if (Setting.Baker3 == CommonStatus.DebugRun) { Filename.Replace(".cf", ".db"); }

				new PathFile(Filename, DirectoryItemTypes.File);
				MemoryStream ms = new MemoryStream();
				new XmlComposer(ms).ComposeNode(Node, null);
				// Rewinding is required before Read; without it the stream is at its end and zero
				// bytes would be read.
				ms.Position = 0;
				ByteData = new byte[ms.Length];
				// The count actually read is the length sent to the server, not the array size.
				Length = ms.Read(ByteData, 0, ByteData.Length);
				ms.Close();
				Logger.Write(MsgLogLevel.Debug, "Service", "Config data prepared: " + ByteData.Length.ToString() + ":" + Filename);
				// The clear's status is not checked, so the store proceeds even when the clear
				// fails.
				remote.ClearServiceFiles(ServiceName);
				CommonStatus Status = remote.StoreFileData(Filename, ByteData, 0, Length);
				Logger.Write(MsgLogLevel.Debug, "Service", "Config data status: " + Status.ToString());
				return Status;
			}
			catch (Exception E)
			{
				Logger.WriteExeption("Service", E);
				return CommonStatus.NetworkError;
			}
			finally
			{
				Logger.Write(MsgLogLevel.Debug, "StoreFileData", "");
			}

		}
		/// <param name="PathFilename"></param>
		/// <param name="Offset"></param>
		/// <param name="Length"></param>
		/// <returns>zero length array is possible too!</returns>
		public Result<byte[]> LoadFileData(string PathFilename, int Offset, int Length)
		{
			// LoadFileData<T> passes 0 and 0 here and uses the whole returned array as the file's
			// content.
			Logger.Write(MsgLogLevel.Debug, "LoadFileData", "");
			try
			{
				return remote.LoadFileData(PathFilename, Offset, Length);
			}
			catch (Exception E)
			{
				Logger.WriteExeption("LoadFileData", E);
				return new Result<byte[]>(CommonStatus.NetworkError);
			}
			finally
			{
				Logger.Write(MsgLogLevel.Debug, "LoadFileData", "");
			}
		}

		/// <typeparam name="T"></typeparam>
		/// <param name="ServiceName"></param>
		/// <returns></returns>
		public Result<T> LoadFileData<T>(string ServiceName) where T : class
		{
			Logger.Write(MsgLogLevel.Debug, "LoadFileData", "");
			Text sStep = "";
			string sFilename;
			Stream ms = null;

			T T1;
			Result<List<string>> FilesFoundList;
			try
			{
				// An exception while listing returns NetworkError before the loop, so the files
				// are not cleared on this path.
				FilesFoundList = remote.ListServiceFiles(ServiceName);
			}
			catch (Exception E)
			{
				Logger.WriteExeption("LoadFileData", E);
				return new Result<T>(CommonStatus.NetworkError);
			}
			if (!FilesFoundList.Ok)
			{
				return new Result<T>(Creator.Create<T>(false), CommonStatus.NotContinued);
			}
			sFilename = null;
			List<string> Filenames = FilesFoundList.Value;
			if (Filenames.Count == 0)
			{
				return new Result<T>(default(T), CommonStatus.NoRessource);
			}
			try
			{
				while (Filenames.Count > 0)
				{
					try
					{
						// The loop always takes index 0; it advances only because a failing name
						// is removed at the catch, while success returns.
						sFilename = Filenames[0];
						sStep = "LoadFileData";
						Result<byte[]> Result = remote.LoadFileData(sFilename, 0, 0);
						// A failed load is turned into an exception so that it takes the same path
						// as a parse error: the file is dropped, and the step and name are logged.
						if (Result.Failed)
						{
							throw new Exception("LoadFileData  failed!");
						}
						sStep = "converting data";
						ms = new MemoryStream();
						ms.Write(Result.Value, 0, Result.Value.Length);
						ms.Position = 0;
						sStep = "converting data";
						// In DebugRun mode the content is decoded as ASCII with a null fourth
						// argument; otherwise it is decoded as UTF-8 with a string built from
						// ServiceName.
						if (Setting.Baker3 == CommonStatus.DebugRun)
						{
							T1 = XmlReader.Read<T>(ms, Coding.Ascii, XmlParserMode.Content, null, null).Item2;
						}
						else
						{
							T1 = XmlReader.Read<T>(ms, Coding.Utf8, XmlParserMode.Content, "must" + ServiceName + "have", null).Item2;
						}
						Logger.Write(MsgLogLevel.Debug, "LoadFileData", "Returning data from file: " + sFilename);
						return new Result<T>(T1, true);
					}
					catch (Exception E)
					{
						// Remove drops the first equal entry, so Count shrinks by one per failure
						// and the loop ends even with duplicate names.
						Filenames.Remove(sFilename);
						Logger.Write(MsgLogLevel.Warning, "LoadFileData", "Exception during " + sStep + " on file " + sFilename);
						Logger.WriteExeption("LoadFileData", E);
					}
					finally
					{
						// The empty catch also absorbs the NullReferenceException when ms was
						// never created, e.g. when the first file's remote load fails.
						try { ms.Close(); }
						catch (Exception) { }
					}
				}
			}
			finally
			{
				ClearServiceFiles(ServiceName);
				Logger.Write(MsgLogLevel.Debug, "LoadFileData", "");
			}
			// Reached only after every listed file has failed.
			return new Result<T>(default(T), false);
		}
		#endregion

		#region Publishing
		/// <summary>
		/// machts einen Wert für alle im Netz sichtbar !
		/// </summary>
		/// <param name="PublicKey"></param>
		/// <param name="PublishedValue"></param>
		/// <returns>
		/// sucess or failed flag
		/// </returns>
		public CommonStatus MakeObjectPublic<T>(string PublicKey, Object PublishedValue)
		{
			// The conversion and the log line run outside the try, so their exceptions reach the
			// caller instead of becoming NetworkError, and a null PublishedValue throws on
			// ToString.
			byte[] bytes = NetToArray<T>.Get(PublishedValue);
			Logger.Write(MsgLogLevel.Info, "Publisher", "Publishing object: " + PublishedValue.ToString());
			try
			{
				return remote.MakeArrayPublic(PublicKey, bytes);
			}
			catch (Exception E)
			{
				Logger.WriteExeption("MakeObjectPublic", E);
				return CommonStatus.NetworkError;
			}
			finally
			{
				Logger.Write(MsgLogLevel.UltraDebug, "MakeObjectPublic", "");
			}
		}
		public CommonStatus MakeArrayPublic(string PublicKey, byte[] PublishedValue)
		{
			// Locking on the instance serializes this call with the other locked methods and with
			// PowerModeChanged, which can replace remote.
			lock (this)
			{
				// ToString on a byte array logs its type name, not its contents.
				Logger.Write(MsgLogLevel.Info, "MakeArrayPublic", "Publishing object: " + PublishedValue.ToString());
				try
				{
					return remote.MakeArrayPublic(PublicKey, PublishedValue);
				}
				catch (Exception E)
				{
					Logger.WriteExeption("MakeArrayPublic", E);
					return CommonStatus.NetworkError;
				}
				finally
				{
					Logger.Write(MsgLogLevel.UltraDebug, "MakeArrayPublic", "");
				}
			}
		}

		/// <summary>
		/// if fails, the retirned object is null!
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="PublicKey"></param>
		/// <returns></returns>
		public Result<T> GetPublicObject<T>(string PublicKey)
		{
			lock (this)
			{
				Logger.Write(MsgLogLevel.Debug, "GetPublicObject", "");
				try
				{
					// A non-Ok server status yields a bare failed result. Exceptions, including
					// any thrown by ArrayToNet while converting, yield NetworkError.
					Result<byte[]> bytes = remote.GetPublicArray(PublicKey);
					if (bytes.CommonStatus != CommonStatus.Ok) { return new Result<T>(false); }
					return new Result<T>(ArrayToNet<T>.Get(bytes.Value), CommonStatus.Ok);
				}
				catch (Exception E)
				{
					Logger.WriteExeption("GetPublicObject", E);
					return new Result<T>(CommonStatus.NetworkError);
				}
				finally
				{
					Logger.Write(MsgLogLevel.UltraDebug, "GetPublicObject", "");
				}

			}
		}
		/// <summary>
		/// für alle im Netz sichtbar !
		/// </summary>
		/// <param name="PublicKey"></param>
		/// <param name="PublishedValue"></param>
		/// <returns>false on error</returns>
		public bool MakeKeyValuePublic(string PublicKey, string PublishedValue)
		{
			lock (this)
			{
				Logger.Write(MsgLogLevel.Debug, "MakeKeyValuePublic", "");
				try
				{
					// Any exception gives false and is not logged.
					return remote.MakeValuePublic(PublicKey, PublishedValue);
				}
				catch (Exception)
				{
					return false;
				}
				finally
				{
					Logger.Write(MsgLogLevel.UltraDebug, "MakeKeyValuePublic", "");
				}

			}
		}

		/// <summary>
		/// return value may be null if any error occured!
		/// </summary>
		/// <param name="PublicKey"></param>
		/// <returns></returns>
		public string GetPublic(string PublicKey)
		{
			lock (this)
			{
				Logger.Write(MsgLogLevel.Debug, "GetPublic", "");
				string s;
				try
				{
					// A remoting exception is reported only as a null return, without logging.
					s = remote.GetPublicValue(PublicKey);
				}
				catch (Exception)
				{
					s = null;
				}
				Logger.Write(MsgLogLevel.UltraDebug, "GetPublic", "");
				return s;
			}
		}
		#endregion

		#region ServiceHandling
		/// <param name="Name">Servicename</param>
		/// <param name="TimeoutInSeconds">Timeout for operation</param>
		/// <returns>
		/// true on success
		/// </returns>
		public bool StopService(String Name, Int32 TimeoutInSeconds, Int32 DelayTimeOutInSeconds)
		{
			// Both timeouts are forwarded unchanged; an exception yields false with a warning, as
			// in StartService.
			lock (this)
			{
				Logger.Write(MsgLogLevel.Info, "Service", "Stopping service initiated on: " + Name);
				try
				{
					return remote.StopService(Name, TimeoutInSeconds, DelayTimeOutInSeconds);
				}
				catch (Exception)
				{
					Logger.Write(MsgLogLevel.Warning, "Service", "Stopping service failed: " + Name);
					return false;
				}
			}
		}

		/// <param name="Name">Servicename</param>
		/// <param name="TimeoutInSeconds">Timeout for operation</param>
		/// <returns>
		/// true on success
		/// </returns>
		public bool StartService(String Name, Int32 TimeoutInSeconds)
		{
			lock (this)
			{
				Logger.Write(MsgLogLevel.Info, "Service", "Starting service initiated on: " + Name);
				try
				{
					return remote.StartService(Name, TimeoutInSeconds);
				}
				catch (Exception)
				{
					Logger.Write(MsgLogLevel.Warning, "Service", "Starting service failed: " + Name);
					return false;
				}
			}
		}

		/// <param name="Name">Servicename</param>
		/// <returns>
		/// true on success
		/// </returns>
		public bool IsServiceRunning(String Name)
		{
			// False covers both a stopped service and a failed call, so it does not prove the
			// service is stopped.
			lock (this)
			{
				try
				{
					return remote.IsServiceRunning(Name);
				}
				catch (Exception)
				{
					Logger.Write(MsgLogLevel.Warning, "Service", "Check service status failed: " + Name);
					return false;
				}
			}
		}
		#endregion
		#region construction
		/// <summary>
		/// The connection parameter's IpAddress is used as the server name.
		/// </summary>
		public ServiceClient(ConnectionParameter ConnectionParameter) : this(ConnectionParameter.IpAddress, ConnectionParameter.ConnectionName, ConnectionParameter.Port) { }

		/// <summary>
		/// Create an instance of the ServiceClient using the named connection.
		/// </summary>
		/// <param name="Port">
		/// Port number of the publisher.
		/// When zero the default port number is used
		/// </param>
		public ServiceClient(String IpOrServerName, String ConnectionName, Int32 Port)
		{
			// Each instance installs the power handler and subscribes; Retrieve reverses both, so
			// every constructed client needs Dispose or Retrieve.
			PowerDetection.InstallHandler();
			PowerDetection.SuspendModeChange += PowerModeChanged;
			server_name = IpOrServerName;
			connection_name = ConnectionName;
			// A Port of 0 keeps the default 8090.
			publisher_port = 8090;
			if (Port != 0) { publisher_port = Port; }
			// Activator.GetObject only builds a proxy without contacting the server, so an
			// unreachable server shows up at the first remote call.
			remote = (DerivedPublisherClass)GetRemoteObjectOverTCP(typeof(DerivedPublisherClass), connection_name, server_name, publisher_port);
		}

		/// <summary>
		/// Dieser Code fügt ihn hinzu, um das Dispose-Muster richtig zu implementieren.
		/// </summary>
		bool disposing = false;
		public void Dispose()
		{
			if (disposing) { return; }
			disposing = true;
			try
			{
				Retrieve();
			}
			catch (Exception) { }
		}
		public void Retrieve()
		{
			// Unsubscribing first stops a later resume event from rebuilding the proxy after the
			// channel is gone. The channel is shared by name, so this also removes it for other
			// clients using the same connection name.
			PowerDetection.SuspendModeChange -= PowerModeChanged;
			PowerDetection.RemoveHandler();
			RetrieveClient(connection_name);
		}
		#endregion

		#region static functions
		public static CommonStatus TestConnectionToServicePublisher(LockingAppUID Id, ConnectionParameter ConnectionParameter)
		{
			// The using block releases the probe client's channel and power subscription after the
			// test; constructor exceptions still reach the caller.
			using (ServiceClient<DerivedPublisherClass> TestPublisher = new ServiceClient<DerivedPublisherClass>(ConnectionParameter))
			{
				return TestPublisher.Connect(Id);
			}
		}

		/// <summary>
		/// One ConnectionParameter is reused and its Port overwritten for each try; the first port
		/// that connects is returned. With ports {8090, 8091}, where only 8091 answers, the result
		/// carries 8091. An empty array returns failure.
		/// </summary>
		public static Result<ConnectionParameter> ConfirmServicePublisher(LockingAppUID Id, string ConnectionName, string IpAddress, int[] ToTryPorts)
		{
			ConnectionParameter Cp = new ConnectionParameter(ConnectionName, IpAddress, 0);
			foreach (int Port in ToTryPorts)
			{
				Cp.Port = Port;
				Logger.Write(MsgLogLevel.Info, "ConfirmServicePublisher", "Trying: " + ConnectionName + " / " + IpAddress + ":" + Port.ToString());
				if (ServiceClient<DerivedPublisherClass>.TestConnectionToServicePublisher(Id, Cp) == CommonStatus.Ok)
				{
					return new Result<ConnectionParameter>(Cp, true);
				}
			}
			return new Result<ConnectionParameter>(false);
		}


		/// <summary>
		/// Searches in two phases, first the machines known to network discovery and then the IP
		/// machine list, returning the first host and port that accepts a login with Id.
		/// </summary>
		public static Result<ConnectionParameter> ScanNetworkForServicePublisher(LockingAppUID Id, string ConnectionName, int[] ToTryPorts)
		{
			Result<ConnectionParameter> Result;
			String IpAddress = "";
			string ResourceName;
			List<NetworkRessource> Resources;
			Discover Discover = new Discover();
			try
			{
				Resources = Discover.ListKnownMachines();
			}
			catch (Exception)
			{
				// If discovery throws, the scan falls back to a single local entry.
				Resources = new List<NetworkRessource>();
				Resources.Insert(0, new NetworkRessource("Microsoft Windows Network", "\\\\localhost", NetworkResourceType.Other));
			}

			Logger.Write(MsgLogLevel.Info, "Sys.Network", "Resources counted: " + Resources.Count.ToString());
			foreach (NetworkRessource Nr in Resources)
			{
				try
				{
					ResourceName = Nr.Name.Subtext(2);
					// Names that still contain a backslash after Subtext(2) are skipped.
					if (ResourceName.Contains("\\")) { continue; }
					foreach (IPAddress IpAdr in Dns.GetHostAddresses(ResourceName))
					{
						IpAddress = IpAdr.ToString();
						try
						{
							Result = ConfirmServicePublisher(Id, ConnectionName, IpAddress, ToTryPorts);
							if (Result.Ok)
							{
								Logger.Write(MsgLogLevel.Info, "Sys.Network", "Test successfull on: " + Result.Value.ToString());
								return new Result<ConnectionParameter>(Result.Value, true);
							}
							else { Logger.Write(MsgLogLevel.Info, "Sys.Network", "Testing IP-Adress failed: " + Result.Value.ToString()); }
						}
						catch (Exception) { Logger.Write(MsgLogLevel.Info, "Sys.Network", "Testing IP-Adress failed: " + IpAddress); }
					}
				}
				catch (Exception)
				{
				}
			}
			// This phase runs outside any outer try, so exceptions from ListIpMachines or
			// GetIp4Address leave the method.
			List<string> nameList = Discover.ListIpMachines();
			foreach (string Name in nameList)
			{
				// One fixed host name is excluded from probing.
				if (Name == "fritz.box") { continue; }
				IpAddress = (Discover.GetIp4Address(Name)).ToString();
				try
				{
					Result = ConfirmServicePublisher(Id, ConnectionName, IpAddress, ToTryPorts);
					if (Result.Ok)
					{
						Logger.Write(MsgLogLevel.Info, "Sys.Network", "Test successfull on: " + Result.Value.ToString());
						return new Result<ConnectionParameter>(Result.Value, true);
					}
					else { Logger.Write(MsgLogLevel.Info, "Sys.Network", "Testing IP-Adress failed: " + IpAddress + " / " + Name); }
				}
				catch (Exception) { Logger.Write(MsgLogLevel.Info, "Sys.Network", "Testing IP-Adress failed: " + IpAddress); }
			}
			Logger.Write(MsgLogLevel.Info, "Sys.Network", "Network Access totally failed!");
			// Total failure returns a null value with a failed flag.
			return new Result<ConnectionParameter>(null, false);

		}
		#endregion

		/// <summary>
		/// answers the version of the remote publisher
		/// </summary>
		/// <returns>version ov the publisher or 0.0.0.0 , in case the connection errored</returns>
		public Version Version()
		{
			try
			{
				return remote.Version();
			}
			catch (Exception)
			{
				return new Version(0, 0, 0, 0);
			}
		}

		/// <summary>
		/// answers the requested version of the publisher 
		/// if the main software demends this version of the publisher
		/// </summary>
		/// <returns>version ov the publisher or 255.255.255.255 , in case the connection errored</returns>
		public Version MinSupportedInterfaceVersion()
		{
			try
			{
				return remote.MinSupportedInterfaceVersion();
			}
			catch (Exception)
			{
				return new Version(255, 255, 255, 255);
			}
		}

		/// <summary>
		/// checks interface compatibility
		/// </summary>
		/// <returns>Ok when compatible, IncompatibleVersion otherwise, an error status in case the connection errored</returns>
		public CommonStatus CheckVersion(Version Version)
		{
			// Accepts when the server version is at least the requested one and the server's
			// minimum is at most the requested one. With server 2.1 and minimum 1.5, request 2.0
			// gives Ok, 2.2 fails the first test and 1.0 fails the second. Either remote call
			// failing yields NotConnected.
			try
			{
				Version V = remote.Version();
				if (V.CompareTo(Version) < 0)
				{
					//err too old
					return CommonStatus.IncompatibleVersion;
				}
				V = remote.MinSupportedInterfaceVersion();
				if (V.CompareTo(Version) > 0)
				{
					//erro too new
					return CommonStatus.IncompatibleVersion;
				}
				return CommonStatus.Ok;
			}
			catch (Exception)
			{
				return CommonStatus.NotConnected;
			}

		}

		/// <summary>
		/// shows an information dialog on wrong publisher version that offers commands and opens the help on crtl /h
		/// </summary>
		/// <param name="Form"> calling form</param>
		/// <param name="Required"> version of publisher the software is compatible with</param>
		public void ShowVersionDialog(System.Windows.Forms.Form Form, System.Version Required)
		{
			// Each placeholder value is fetched with a separate remote call; an unreachable server
			// shows the two fallback versions.
			Text Msg = Language.Translate["ServicePublisher.InvalidPublisherMsg"];
			Msg.Replace("%FoundVersion%", this.Version().ToString());
			Msg.Replace("%MinimalVersion%", this.MinSupportedInterfaceVersion().ToString());
			Msg.Replace("%RequiredVersion%", Required.ToString());
			lannevik.Dialog.InfoDialog.ShowDialog(Form, "ServicePublisher", "ServicePublisher", "InvalidPublisher", (string)Msg, lannevik.Dialog.InfoDialog.ImageIds.Attention, null);
		}

		#region private methods
		/// <summary>
		/// Reset by Connect, set only by the login thread and read after the wait; only true is
		/// ever stored, so a failed or killed login leaves false.
		/// </summary>
		bool try_connect_status;
		private void TryConnect(LockingAppUID LockerID)
		{
			Logger.Write(MsgLogLevel.UltraDebug, "TryConnect", "Trying: " + LockerID.ToString());
			bool success = false;
			try
			{
				success = remote.Connect(LockerID);
				if (success) { try_connect_status = success; }
			}
			catch (Exception E)
			{
				Logger.WriteExeption("TryConnect", E);
			}
		}

		/// <summary>
		/// Timeout, refused login and exceptions all map to NotAvailable, so a caller cannot tell
		/// them apart.
		/// </summary>
		public CommonStatus Connect(LockingAppUID LockerID)
		{
			Logger.Write(MsgLogLevel.Debug, "Connect", LockerID.ToString());
			try_connect_status = false;
			try
			{
				// The thread parameter is unused; the lambda captures LockerID.
				ParameterizedThreadStart Start = unused => { TryConnect(LockerID); };
				Thread thread = new Thread(Start);
				ThreadHandling.Start(thread);
				if (!ThreadHandling.WaitTimeToEnd(thread, LOGIN_TIMEOUT))
				{
					ThreadHandling.Kill(thread);
					return CommonStatus.NotAvailable;
				}
				if (try_connect_status) { return CommonStatus.Ok; }
				return CommonStatus.NotAvailable;
			}
			catch (Exception) { return CommonStatus.NotAvailable; }
		}



		private object GetRemoteObjectOverTCP(Type remoteType, String publicName, String serverName, Int32 tcpPort)
		{
			SetupClientChannel(publicName);
			System.Text.StringBuilder openString = new System.Text.StringBuilder("tcp://");
			openString.Append(serverName);
			openString.Append(':');
			openString.Append(tcpPort);
			openString.Append('/');
			openString.Append(publicName);
			return Activator.GetObject(remoteType, openString.ToString());
		}

		private void SetupClientChannel(String Name)
		{
			// Clients with the same connection name reuse one registered channel; a new one is
			// created only when none exists under Name + "RemotingClient".
			string ChannelName = Name + "RemotingClient";
			IChannel Channel = null;
			Channel = ChannelServices.GetChannel(ChannelName);
			if (Channel == null)
			{
				var Properties = new Hashtable();
				Properties["name"] = ChannelName;
				Properties["secure"] = true;

				BinaryServerFormatterSinkProvider FormatSinkProvider = new BinaryServerFormatterSinkProvider();
				// The server-side formatter is limited to TypeFilterLevel.Low deserialization.
				FormatSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
				TcpChannel Tcpchannel = new TcpChannel(Properties, null, FormatSinkProvider);
				ChannelServices.RegisterChannel(Tcpchannel, false);
			}
		}
		/// <summary>
		/// Exceptions from unregistering reach the caller; Dispose and PowerModeChanged both wrap
		/// this call.
		/// </summary>
		private void RetrieveClient(String Name)
		{
			IChannel Channel = null;
			Channel = ChannelServices.GetChannel(Name + "RemotingClient");
			ChannelServices.UnregisterChannel(Channel);
		}

		/// <summary>
		/// Runs under the instance lock, so locked wrappers never see remote being replaced
		/// mid-call; the file wrappers are not locked. Modes other than Resume and Suspend are
		/// ignored.
		/// </summary>
		public void PowerModeChanged(PowerModes Mode)
		{
			lock (this)
			{
				try
				{
					switch (Mode)
					{
						case PowerModes.Resume:
							{
								// Rebuilding the proxy also re-registers the channel removed on
								// suspend.
								try { remote = (DerivedPublisherClass)GetRemoteObjectOverTCP(typeof(DerivedPublisherClass), connection_name, server_name, publisher_port); }
								catch (Exception) { }
							}
							break;
						case PowerModes.Suspend:
							{
								try { RetrieveClient(connection_name); }
								catch (Exception) { }
							}
							break;
					}
				}
				catch (Exception) { }
			}
		}
		#endregion
	}
}
