/*
 * Static helpers that stop, start and query Windows services on the local machine through
 * ServiceController and log each attempt. Every method turns any exception, including a wait that
 * runs out of time, into a false result after logging it. Callers therefore get a plain bool and
 * must not expect exceptions; ServiceServer passes these calls through to its remote clients.
 */
using System;
using System.ServiceProcess;
using lannevik.Framework;
using lannevik.Sys.Log;
using lannevik.Threads;

namespace lannevik.Sys.Services
{
    public class ServiceHandling
    {
        public static bool StopService(string Name, int TimeoutInSeconds, int DelayTimeOutInSeconds)
        {
            Logger.Write(MsgLogLevel.normal, "StopService", "Stopping service initiated on: " + Name);
            // An optional pause before the stop request; 5 sleeps the calling thread for 5000 ms.
            if (DelayTimeOutInSeconds > 0)
                ThreadHandling.Sleep(DelayTimeOutInSeconds * 1000);
            try
            {
                ServiceController sc = new ServiceController(Name);
                sc.Stop();
                // Blocks for at most TimeoutInSeconds, so 30 waits up to 30 seconds. If the
                // service has not reached Stopped by then, WaitForStatus throws and the catch
                // returns false.
                sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, TimeoutInSeconds));
                return (sc.Status == ServiceControllerStatus.Stopped);
            }
            catch (Exception ex)
            {
                Logger.Write(MsgLogLevel.error, "StopService", "Stopping service failed: " + Name);
                Logger.WriteExeption("StopService", ex);
                return false;
            }
        }
        public static bool StartService(string Name, int TimeoutInSeconds)
        {
            Logger.Write(MsgLogLevel.normal, "StartService", "Starting service initiated on: " + Name);
            try
            {
                ServiceController sc = new ServiceController(Name);
                sc.Start();
                // A service that is already running makes Start throw, so it reports false here
                // even though the service is up.
                sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, TimeoutInSeconds));
                return (sc.Status == ServiceControllerStatus.Running);
            }
            catch (Exception ex)
            {
                Logger.Write(MsgLogLevel.error, "StartService", "Starting service failed: " + Name);
                Logger.WriteExeption("StartService", ex);
                return false;
            }
        }
        public static bool IsServiceRunning(string Name)
        {
            try
            {
                ServiceController sc = new ServiceController(Name);
                // An unknown service name throws when Status is read, which yields false, the same
                // result as a stopped service.
                return (sc.Status == ServiceControllerStatus.Running);
            }
            catch (Exception ex)
            {
                Logger.Write(MsgLogLevel.error, "Service", "Check service status failed: " + Name);
                Logger.WriteExeption("IsServiceRunning", ex);
                return false;
            }
        }
    }
}
