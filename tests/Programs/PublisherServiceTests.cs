using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Channels;
using System.Threading;
using lannevik.Framework;
using lannevik.Sys.Network;
using lannevik.Sys.Services;
using lannevik.Types;
using lannevik.Universal;
using PublisherService;
using SpecialPathes = lannevik.IO.SpecialPathes;
using Xunit;

namespace Tests.Programs
{
	// The publisher service. The two MonoService tests start PublisherService.exe under mono-service; the other tests
	// publish their own PublisherServer and talk to it through a PublisherClient over loopback
	// remoting. Under Mono the virtual-machine check refuses every sign-in (the check stays in force); the
	// lock table behind it is reached through the server's own protected members.
	public class PublisherServiceTests : IDisposable
	{
		class Server : PublisherServer
		{
			public Dictionary<string, LockState> Locks => record_locks;
			public void Clean() => Cleaner();
		}

		// A fresh port for each test: on Linux a port left in TIME_WAIT by the last test's connections
		// cannot be listened on again at once.
		readonly int port = FreePort();
		readonly Server server = new Server();
		readonly PublisherClient client;
		readonly LockingAppUID app = new LockingAppUID("A" + Guid.NewGuid().ToString("N"), "App A");

		public PublisherServiceTests()
		{
			server.Start(Firm.PUBLISHER_SERVICE_NAME, port);
			// Mono's TCP channel opens its listener on its own thread.
			WaitFor(() => Listening(port), 5000);
			client = new PublisherClient("127.0.0.1", Firm.PUBLISHER_SERVICE_NAME, port);
		}

		public void Dispose()
		{
			client.Dispose();
			server.Stop();
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int free = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return free;
		}

		static bool Listening(int Port)
		{
			return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == Port);
		}

		static bool WaitFor(Func<bool> Condition, int Milliseconds)
		{
			var watch = Stopwatch.StartNew();
			while (!Condition())
			{
				if (watch.ElapsedMilliseconds > Milliseconds)
					return false;
				Thread.Sleep(100);
			}
			return true;
		}

		// Runs the built PublisherService.exe under mono-service in the foreground; it writes its pid to LockFile.
		static Process StartMonoService(string LockFile)
		{
			string exe = Path.Combine(Path.GetDirectoryName(typeof(PublisherServiceTests).Assembly.Location), "PublisherService.exe");
			return Process.Start(new ProcessStartInfo("mono-service", "--no-daemon -l:" + LockFile + " -d:" + Path.GetDirectoryName(exe) + " " + exe) { UseShellExecute = false });
		}

		[Fact]
		public void MonoServiceStartsOnFirstFreePortAndStopsOnSignal()
		{
			int expected = Discover.GetFreePortNumber(Firm.PUBLISHER_PORTS);
			string lockFile = Path.Combine(Path.GetTempPath(), "PublisherService" + Guid.NewGuid().ToString("N") + ".lock");
			var service = StartMonoService(lockFile);
			try
			{
				Assert.True(WaitFor(() => Listening(expected) && File.Exists(lockFile), 30000));
				Process.Start("kill", File.ReadAllText(lockFile).Trim()).WaitForExit(5000);
				Assert.True(service.WaitForExit(15000));
				Assert.False(Listening(expected));
			}
			finally
			{
				if (!service.HasExited)
					service.Kill();
				File.Delete(lockFile);
			}
		}

		[Fact]
		public void MonoServiceEndsWhenNoPortIsFree()
		{
			var taken = Firm.PUBLISHER_PORTS.Where(p => !Listening(p)).Select(p => new TcpListener(IPAddress.Any, p)).ToList();
			taken.ForEach(l => l.Start());
			string lockFile = Path.Combine(Path.GetTempPath(), "PublisherService" + Guid.NewGuid().ToString("N") + ".lock");
			var service = StartMonoService(lockFile);
			try
			{
				// Start fails on the port search: the service must end, not run without a publisher.
				Assert.True(service.WaitForExit(30000));
				Assert.NotEqual(0, service.ExitCode);
			}
			finally
			{
				if (!service.HasExited)
					service.Kill();
				taken.ForEach(l => l.Stop());
				File.Delete(lockFile);
			}
		}

		[Fact]
		public void SignInRefusedByTheEnvironmentCheck()
		{
			// Under Mono the WMI query fails, which the check counts as a virtual machine.
			Assert.True(Setting.Environment().Status);
			Assert.Equal(CommonStatus.NotAvailable, client.Connect(app));
			Assert.False(server.Connect(app));
			Assert.False(PublisherClient.ConfirmServicePublisher(app, Firm.PUBLISHER_SERVICE_NAME, "127.0.0.1", new[] { port }).Ok);
		}

		[Fact]
		public void DatabasePublishedButConnectNeedsTheSignIn()
		{
			Assert.True(client.MakeDatabasePublic("Tests", "Db", 2));
			Assert.True(client.MakeDatabasePublic("Tests", "Db", 1));
			Assert.True(client.InitDatabaseName("Db", 27017));
			Assert.False(client.Connect("Db", app).Ok);
		}

		[Fact]
		public void LockHeldByOneAppIsKeptAndExpires()
		{
			var other = new LockingAppUID("B" + Guid.NewGuid().ToString("N"), "App B");
			string held = new RecordId("Db", "Items", "1").ToString();
			server.Locks.Add(held, new LockState(app));

			// A second app: its lock and its release are refused at sign-in, the first app keeps the record.
			var (result, record) = client.Lock("Db", "Items", "1", other);
			Assert.Equal(LockResults.ConnectionFailed, result);
			Assert.Equal(held, record.record_id.ToString());
			Assert.Null(record.lock_state);
			Assert.False(client.Unlock("Db", "Items", "1", other));
			Assert.True(server.Locks[held].locking_app_id == app);

			// A lock taken a day ago is dropped by the cleaner, a fresh one stays.
			var old = new LockState(other);
			old.timestamp.Sub(0, 0, 1, 0, 0, 0);
			server.Locks.Add(new RecordId("Db", "Items", "2").ToString(), old);
			server.Clean();
			Assert.Equal(new[] { held }, server.Locks.Keys.ToArray());
		}

		[Fact]
		public void CountersCountFromOneAndStayOnInit()
		{
			Assert.True(client.InitCounting("Db", "Orders").Ok);
			Assert.Equal(1, client.Counting("Orders"));
			Assert.Equal(2, client.Counting("Orders"));
			client.InitCounting("Db", "Orders");
			Assert.Equal(3, client.Counting("Orders"));
			Assert.Equal(3, client.GetCounting("Orders"));
			Assert.Equal(-1, client.Counting("Unknown"));
			// An unknown counter fails on the server; the client keeps its last good value.
			Assert.Equal(3, client.GetCounting("Unknown"));
		}

		struct Reading
		{
			public int Id;
			public double Value;
			public string Unit;
		}

		[Fact]
		public void SharedValuesArraysAndObjects()
		{
			Assert.True(client.MakeKeyValuePublic("Mode", "On"));
			Assert.True(client.MakeKeyValuePublic("Mode", "Off"));
			Assert.Equal("Off", client.GetPublic("Mode"));
			Assert.Equal("", client.GetPublic("Missing"));

			Assert.Equal(CommonStatus.Ok, client.MakeArrayPublic("Bytes", new byte[] { 1, 2, 3 }));
			Assert.Equal(new byte[] { 1, 2, 3 }, server.GetPublicArray("Bytes").Value);
			Assert.Equal(CommonStatus.NOT_FOUND, server.GetPublicArray("Missing").CommonStatus);

			Assert.Equal(CommonStatus.Ok, client.MakeObjectPublic<Reading>("Reading", new Reading { Id = 7, Value = 2.5, Unit = "kg" }));
			var reading = client.GetPublicObject<Reading>("Reading");
			Assert.True(reading.Ok);
			Assert.Equal(7, reading.Value.Id);
			Assert.Equal(2.5, reading.Value.Value);
			Assert.Equal("kg", reading.Value.Unit);
			Assert.False(client.GetPublicObject<Reading>("Missing").Ok);
		}

		public class Options
		{
			public string Name;
			public int Count;
		}

		[Fact]
		public void ServiceFilesStoredRenamedListedAndCleared()
		{
			string service = "PubTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string dir = SpecialPathes.CommonDataLannevikPath + service + "\\";
			try
			{
				byte[] data = { 10, 20, 30, 40 };
				Assert.Equal(CommonStatus.Ok, client.StoreFileData(dir + "a.bin", data, 0, data.Length));
				Assert.Equal(CommonStatus.Ok, client.FileExist(dir + "a.bin"));
				Assert.Equal(CommonStatus.INVALID, client.FileExist(dir + "none.bin"));
				Assert.Equal(data, client.LoadFileData(dir + "a.bin", 0, 0).Value);
				Assert.Equal(CommonStatus.Ok, client.FileRename(service, "a.bin", "b.bin"));
				Assert.Equal(CommonStatus.Ok, client.FileExist(dir + "b.bin"));
				Assert.Equal(CommonStatus.INVALID, client.FileExist(dir + "a.bin"));
				// Names only: a name that leaves the service's folder is refused.
				Assert.Equal(CommonStatus.INVALID, client.FileRename(service, "..\\" + service + "\\b.bin", "c.bin"));
				Assert.Equal(CommonStatus.Ok, client.FileExist(dir + "b.bin"));

				// The service's config files: the ten newest are kept.
				for (int i = 1; i <= 12; i++)
					client.StoreFileData(dir + service + "_" + i.ToString("00") + ".cfg", data, 0, 1);
				Assert.Equal(12, server.ListServiceFiles(service).Value.Count);
				Assert.Equal(CommonStatus.Ok, client.ClearServiceFiles(service));
				var kept = server.ListServiceFiles(service).Value.Select(f => Path.GetFileName(f.Replace('\\', '/'))).ToList();
				Assert.Equal(10, kept.Count);
				Assert.DoesNotContain(service + "_01.cfg", kept);
				Assert.Contains(service + "_12.cfg", kept);

				// A settings object as XML in the newest config file.
				Assert.Equal(CommonStatus.Ok, client.StoreFileData(service, new Options { Name = "Main", Count = 3 }));
				var options = client.LoadFileData<Options>(service);
				Assert.True(options.Ok);
				Assert.Equal("Main", options.Value.Name);
				Assert.Equal(3, options.Value.Count);
			}
			finally
			{
				if (Directory.Exists(dir.Replace('\\', '/')))
					Directory.Delete(dir.Replace('\\', '/'), true);
			}
		}

		[Fact]
		public void VersionIsTheServicesOwnAndChecksTheClient()
		{
			Version own = typeof(PublisherServer).Assembly.GetName().Version;
			Assert.NotEqual(new Version(0, 0, 0, 0), own);
			Assert.Equal(own, client.Version());
			Version min = client.MinSupportedInterfaceVersion();
			Assert.Equal(new Version(1, 0, 0, 0), min);
			Assert.Equal(CommonStatus.Ok, client.CheckVersion(own));
			Assert.Equal(CommonStatus.IncompatibleVersion, client.CheckVersion(new Version(own.Major + 1, 0)));
			Assert.Equal(CommonStatus.IncompatibleVersion, client.CheckVersion(new Version(0, 9)));
		}

		[Fact]
		public void ClientReportsAFailureWhileTheServiceIsGoneAndReconnectsOnResume()
		{
			client.MakeKeyValuePublic("Mode", "On");
			server.Stop();
			Assert.Equal(-1, client.Counting("Orders"));
			Assert.Null(client.GetPublic("Mode"));
			Assert.False(client.MakeKeyValuePublic("Mode", "Off"));
			Assert.Equal(LockResults.TechnicalError, client.Lock("Db", "Items", "1", app).Item1);
			Assert.Equal(new Version(0, 0, 0, 0), client.Version());
			Assert.Equal(CommonStatus.NotConnected, client.CheckVersion(new Version(1, 0)));

			// As the service does on wake: a new server on the same port; the client re-creates its proxy.
			var resumed = new PublisherServer();
			resumed.Start(Firm.PUBLISHER_SERVICE_NAME, port);
			WaitFor(() => Listening(port), 5000);
			try
			{
				client.PowerModeChanged(Microsoft.Win32.PowerModes.Resume);
				Assert.Equal("", client.GetPublic("Mode"));
				client.Dispose();
				Assert.Null(ChannelServices.GetChannel(Firm.PUBLISHER_SERVICE_NAME + "RemotingClient"));
			}
			finally
			{
				resumed.Stop();
			}
		}
	}
}
