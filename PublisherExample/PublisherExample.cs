using System;
using lannevik.Sys.Services;
using PublisherService;

namespace PublisherExample
{
    /// <summary>
    /// What a database program does with the publisher: finds it on this machine, signs in, publishes a
    /// database, locks a record, counts, shares a value and checks the versions. Prints each answer.
    /// Usage: PublisherExample.exe [port] (without a sign-in the port of Firm.PUBLISHER_PORTS[0] is used)
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            var app = new LockingAppUID(Guid.NewGuid().ToString("N"), "PublisherExample");
            int port = args.Length > 0 ? int.Parse(args[0]) : Firm.PUBLISHER_PORTS[0];

            var found = PublisherClient.ConfirmServicePublisher(app, Firm.PUBLISHER_SERVICE_NAME, "127.0.0.1", Firm.PUBLISHER_PORTS);
            Console.WriteLine("ConfirmServicePublisher: " + (found.Ok ? found.Value.ToString() : "not confirmed"));
            if (found.Ok)
                port = found.Value.Port;

            using (var client = new PublisherClient("127.0.0.1", Firm.PUBLISHER_SERVICE_NAME, port))
            {
                Console.WriteLine("Connect: " + client.Connect(app));
                Console.WriteLine("MakeDatabasePublic: " + client.MakeDatabasePublic("PublisherExample", "Example", 4));
                Console.WriteLine("InitDatabaseName: " + client.InitDatabaseName("Example", 27017));
                Console.WriteLine("Connect database: " + client.Connect("Example", app).Ok);
                var (result, record) = client.Lock("Example", "Items", "1", app);
                Console.WriteLine("Lock: " + result);
                if (result == LockResults.Ok)
                    Console.WriteLine("Unlock: " + client.Unlock(record));
                client.InitCounting("Example", "Orders");
                Console.WriteLine("Counting: " + client.Counting("Orders"));
                client.MakeKeyValuePublic("Example.Started", DateTime.Now.ToString("s"));
                Console.WriteLine("GetPublic: " + client.GetPublic("Example.Started"));
                Console.WriteLine("Version: " + client.Version() + ", oldest interface: " + client.MinSupportedInterfaceVersion());
                Console.WriteLine("CheckVersion: " + client.CheckVersion(client.Version()));
            }
        }
    }
}
