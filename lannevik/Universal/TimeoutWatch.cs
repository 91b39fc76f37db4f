/*
 * A stopwatch that starts itself on construction and, from a background thread, calls
 * TimeoutEventHandler once when the running time passes TimeoutSeconds, then stops. Pause halts
 * the clock but keeps the watchdog running; Stop ends both.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;

namespace lannevik.Universal {
    public class TimeoutWatch : Stopwatch {
        public event Action TimeoutEventHandler;
        private bool go                                       = true;
        public TimeoutWatch() : base() {
            this.TimeoutSeconds                               = 15;
            new Thread(new ThreadStart(WatchDog)) { IsBackground = true }.Start();
            this.Restart();
        }


		public TimeoutWatch(Action TimeoutEventHandler) : this() {
			this.TimeoutEventHandler = TimeoutEventHandler;
		}
        private void WatchDog() {
            do {
                // The check runs every 500 ms, so with 15 seconds the handler fires after 15000 ms
                // but no later than about 15500 ms.
                Thread.Sleep(500);
                lock (this) {
                    if (go && IsRunning && ElapsedMilliseconds > this.TimeoutSeconds * 1000) {
                        if (this.TimeoutEventHandler != null) {
                            // The handler runs on the watchdog thread while the lock is held, so
                            // Pause and Stop wait for it to finish.
                            TimeoutEventHandler();
                        }
                        go = false;
                    }
                }
            } while (go);
            base.Stop();
        }
        public void Pause() {
            lock (this) {
                base.Stop();
            }
        }
        public new void Stop() {
            lock (this) {
                base.Stop();
                go = false;
            }
        }
        [DefaultValue(15)]
        public int TimeoutSeconds { get; set; }
    }
}
