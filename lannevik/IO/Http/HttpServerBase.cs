/*
 * Runs a minimal threaded TCP server for HTTP. Start spawns a listener thread, and Listen binds
 * all interfaces on the configured port and passes each accepted client, together with the server
 * itself, to a new Processor that runs on its own thread. Subclasses answer requests through the
 * two abstract GET and POST handlers. The is_active flag is shared by Listen and Stop: Stop clears
 * it and stops the listener, which makes the blocking accept throw and so ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;


namespace lannevik.IO.Http
{
    /// <summary>
    /// Routines for handling HTTP connections
    /// </summary>
    public abstract class HttpServerBase
    {
        /// <summary>
        /// Default port for connection
        /// </summary>
        protected int port;

        /// <summary>
        /// TCP server
        /// </summary>
        TcpListener listener;

        /// <summary>
        /// Flag if server is running or not
        /// </summary>
        bool is_active;

        /// <summary>
        /// Thread of server listener
        /// </summary>
        Thread listener_thread;


        /// <summary>
        /// Constructor, set default port = 8080
        /// </summary>
        public HttpServerBase()
        {
            // 8080 is only the default, and Port must be set before Listen binds because the port
            // is read only at that point.
            this.port = 8080;
        }


        /// <summary>
        /// Get or set server listenening port
        /// </summary>
        public int Port
        {
            get
            {
                return this.port;
            }
            set
            {
                this.port = value;
            }
        }

        /// <summary>
        /// Get server flag
        /// </summary>
        public bool Active
        {
            get
            {
                return this.is_active;
            }
            set
            {
                this.is_active = value;
            }
        }


        /// <summary>
        /// Stat HTTP server
        /// </summary>
        public void Start()
        {
            try
            {
                // Listen runs on this new thread, so Start returns at once, and errors inside
                // Listen are handled there rather than here.
                this.listener_thread = new Thread(Listen);
                this.listener_thread.Start();
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Stop HTTP server
        /// </summary>
        public void Stop()
        {
            is_active = false;
            try
            {
                // The listener is still null if Stop runs before Listen has bound, and the
                // resulting exception is swallowed.
                this.listener.Stop();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Listen routine
        /// </summary>
        public void Listen()
        {
            // The flag is set before binding, so Active reads true during startup; a bind failure,
            // such as a port already in use, sets it back to false.
            this.is_active = true;
            try
            {
                this.listener = new TcpListener(IPAddress.Any, port);
                this.listener.Start();
                while (this.is_active)
                {
                    // AcceptTcpClient blocks until a client connects, and each connection gets its
                    // own Processor and thread, so a slow request does not hold up the accept
                    // loop.
                    Thread thread = new Thread(new Processor(this.listener.AcceptTcpClient(), this).Process);
                    thread.Start();
                    Thread.Sleep(1);
                }
            }
            catch (Exception)
            {
                this.is_active = false;
            }
        }

        /// <summary>
        /// Abstract method for handling GET request
        /// </summary>
        /// <param name="p"></param>
        public abstract void HandleGetRequest(Processor p);
        /// <summary>
        /// Abstract method for handling POST request
        /// </summary>
        /// <param name="p"></param>
        public abstract void handlePOSTRequest(Processor p, StreamReader inputData);
    }


}
