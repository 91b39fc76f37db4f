/*
 * Runs the lock publisher as a Windows service. OnStart calls Start, which picks a free port from
 * Firm.PUBLISHER_PORTS and keeps it in the shared static Vars.config. Start then subscribes
 * PowerModeChanged to power events and starts a PublisherServer on that port. On suspend the
 * server is stopped and dropped; on resume a new one is started on the stored port, so Start must
 * have run first. Stop unsubscribes, stops the server and removes the power handler; OnStop and a
 * failed OnStart both use it.
 */
using System;
using System.ServiceProcess;
using lannevik.Framework;
using lannevik.Basic;
using lannevik.Sys;
using lannevik.Sys.Log;
using lannevik.Sys.Network;
using Microsoft.Win32;
using PublisherService.Structure;

namespace PublisherService
{
	public class WinService : ServiceBase

	{
		Configuration config;

		/// <summary>
		/// Null until Start or OnResume creates it; OnSuspend sets it back to null.
		/// </summary>
		private PublisherServer database_publisher;

		public void OnSuspend()
		{
			try
			{
				database_publisher.Stop();
				database_publisher = null;
			}
			catch (Exception exp)
			{
				Logger.WriteExeption("OnSuspend", exp);
			}
		}

		public void OnResume()
		{
			try
			{
				database_publisher = new PublisherServer();
				// This reuses the port chosen in Start; it is not searched again. If another
				// process took the port during sleep, Start throws and the service stops.
				database_publisher.Start(Firm.PUBLISHER_SERVICE_NAME, PublisherService.Structure.Vars.config.ServicePort);
				Logger.Write(MsgLogLevel.high, "OnResume", "Lock-Publisher started.");
				Logger.Write(MsgLogLevel.high, "OnResume", "Lock-Publisher version: " + Credits.Version);
			}
			catch (Exception exp)
			{
				Logger.WriteExeption("OnResume", exp);
				// No publisher is serving: stop the service rather than report it running.
				base.Stop();
			}
		}

		// Versuch, um LSP-Neustart nach Aufwachen
		public void PowerModeChanged(PowerModes Mode)
		{
			// Called through PowerDetection once Start has subscribed it; modes other than Resume
			// and Suspend are only logged.
			switch (Mode)
			{
				case PowerModes.Resume:
					Logger.Write(MsgLogLevel.high, "PowerMode", "Resume requested");
					try
					{
						Logger.Write(MsgLogLevel.high, "PowerMode", "Restart initiated...");
						OnResume();
					}
					catch (Exception exp)
					{
						Logger.Write(MsgLogLevel.top, "PowerMode", "Restarting servive on resume failed");
						Logger.WriteExeption("PowerMode", exp);
					}
					break;

				case PowerModes.Suspend:
					Logger.Write(MsgLogLevel.high, "PowerMode", "Suspend requested");
					try
					{
						OnSuspend();
						Logger.Write(MsgLogLevel.high, "PowerMode", "Service stopped on suspend request");
					}
					catch (Exception exp)
					{
						Logger.Write(MsgLogLevel.top, "PowerMode", "Stopping servive on suspend failed");
						Logger.WriteExeption("PowerMode", exp);
					}

					// Runs whether or not the stop succeeded, after the suspend messages so they
					// are written to the file.
					Logger.CloseLogFile();

					break;

				default:
					Logger.Write(MsgLogLevel.high, "PowerMode", "Request: " + Mode.ToString());
					break;
			}
		}


		/// <summary>
		/// The main entry point for the process
		/// </summary>
		public static void Main(string[] args)
		{
			// Blocks until the service control manager ends the service, calling OnStart and
			// OnStop in between.
			ServiceBase.Run(new WinService());
		}


		/// <summary>
		/// Start the Service
		/// </summary>
		/// <param name="args"></param>
		protected override void OnStart(string[] args)
		{
			Setting.IsService = true;

			try
			{
                config = new Configuration();
				// Start returns false without throwing, so a failed start is turned into an
				// exception here and the service start fails.
				if (Start(config))
				{
					Logger.Write(MsgLogLevel.high, "OnStart", "Successfully started.");
				}
				else
				{
					throw new InvalidOperationException("Start failed.");
				}
			}
			catch (Exception exp)
			{
				Logger.WriteExeption("OnStart", exp);
				// Stop wraps each teardown step in its own try, so it also cleans up after a
				// partial Start; the rethrow reports the failure to the service control manager.
				Stop();
				throw;
			}

		}

		/// <summary>
		/// Returns false on each failure instead of throwing; the chosen port stays in Vars.config,
		/// where OnResume finds it.
		/// </summary>
		public bool Start(Configuration Config)
		{
			LicenseCode.CreateHardwareHashInet();
			Setting.IsService = true;

			PublisherService.Structure.Vars.config.ServicePort = Discover.GetFreePortNumber(Firm.PUBLISHER_PORTS);
			// Zero is treated as no free port, and the service fails to start.
			if (0 == PublisherService.Structure.Vars.config.ServicePort)
			{
				Logger.Write(MsgLogLevel.top, "OnStart", "Fatal error! Unable to find free port to use!");
				return false;
			}

			Logger.Write(MsgLogLevel.high, "OnStart", "Used port: " + PublisherService.Structure.Vars.config.ServicePort.ToString());

			try
			{
				PowerDetection.InstallHandler();
				// From here on, suspend and resume events stop and restart the publisher.
				PowerDetection.SuspendModeChange += new SuspendmodeChangedDelegate(PowerModeChanged);
				Logger.Write(MsgLogLevel.high, "OnStart", "Power mode handler established.");
			}
			catch (Exception exp)
			{
				Logger.Write(MsgLogLevel.high, "OnStart", "Power mode detetection failed.");
				Logger.WriteExeption("OnStart", exp);
				return false;
			}


			try
			{
				database_publisher = new PublisherServer();
				database_publisher.Start(Firm.PUBLISHER_SERVICE_NAME, PublisherService.Structure.Vars.config.ServicePort);
				Logger.Write(MsgLogLevel.high, "OnStart", "Lock-Publisher started.");
			}
			catch (Exception exp)
			{
				Logger.WriteExeption("OnStart", exp);
				return false;
			}

			// Detailed user logging is switched on only after a successful start.
			Logger.UserLogLevel = UserLogLevel.detailed;
			return true;
		}


		protected override void OnStop()
		{
            Logger.Write(MsgLogLevel.high, "OnStop", "Stopping...");

			try
			{
				Stop();
				Logger.Write(MsgLogLevel.high, "OnStop", "Stopped");
			}
			catch (Exception exp)
			{
				Logger.WriteExeption("OnStop", exp);
			}
		}

		/// <summary>
		/// Unsubscribing first keeps a power event during teardown from restarting the publisher; a
		/// new delegate for the same method and instance compares equal, so it removes the one
		/// added in Start.
		/// </summary>
		public void Stop()
		{
			// Power mode handler
			PowerDetection.SuspendModeChange -= new SuspendmodeChangedDelegate(PowerModeChanged);

			try
			{
				database_publisher.Stop();
			}
			catch (Exception exp)
			{
                Logger.WriteExeption("OnStop", exp);
			}

			try
			{
				PowerDetection.RemoveHandler();
			}
			catch (Exception exp)
			{
				Logger.WriteExeption("OnStop", exp);
			}
		}
	}
}
