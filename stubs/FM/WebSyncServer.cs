// Stand-in for FM.WebSync.Server (Frozen Mountain WebSync server): an in-process publish/subscribe
// server. Clients are connected with Connect, bind records with Bind and subscribe to channels with
// Subscribe; Publish hands a publication to every client subscribed to its channel, where it is kept
// in the order received (ClientReference.Received). State is per AppDomain.
using System;
using System.Collections.Generic;
using System.Linq;
using FM.WebSync;

namespace FM.WebSync.Server
{
    /// <summary>A client connected to the in-process server.</summary>
    public class ClientReference
    {
        internal readonly List<Record> records = new List<Record>();
        internal readonly List<Subscription> subscriptions = new List<Subscription>();
        internal readonly List<Publication> received = new List<Publication>();

        internal ClientReference()
        {
        }

        public Subscription[] Subscriptions
        {
            get { lock (WebSyncServer.sync) return subscriptions.ToArray(); }
        }

        /// <summary>The publications delivered to this client, oldest first.</summary>
        public Publication[] Received
        {
            get { lock (WebSyncServer.sync) return received.ToArray(); }
        }
    }

    public static class WebSyncServer
    {
        internal static readonly object sync = new object();
        private static readonly List<ClientReference> clients = new List<ClientReference>();

        public static ClientReference Connect()
        {
            var client = new ClientReference();
            lock (sync) clients.Add(client);
            return client;
        }

        public static void Disconnect(ClientReference client)
        {
            lock (sync) clients.Remove(client);
        }

        /// <summary>Binds the record to the client, replacing any record bound under the same key.</summary>
        public static void Bind(ClientReference client, Record record)
        {
            lock (sync)
            {
                client.records.RemoveAll(r => r.Key == record.Key);
                client.records.Add(record);
            }
        }

        public static void Subscribe(ClientReference client, string channel)
        {
            lock (sync)
            {
                if (!client.subscriptions.Any(s => s.Channel == channel))
                    client.subscriptions.Add(new Subscription(channel));
            }
        }

        /// <summary>The connected clients that have this record bound.</summary>
        public static ClientReference[] GetBoundClients(Record record)
        {
            lock (sync) return clients.Where(c => c.records.Contains(record)).ToArray();
        }

        public static int GetSubscribedClientCount(string channel)
        {
            lock (sync) return clients.Count(c => c.subscriptions.Any(s => s.Channel == channel));
        }

        public static void Publish(string channel, string dataJson)
        {
            Publish(new Publication { Channel = channel, DataJson = dataJson });
        }

        /// <summary>Delivers a copy of the publication to every client subscribed to its channel.</summary>
        public static void Publish(Publication publication)
        {
            lock (sync)
            {
                foreach (var client in clients.Where(c => c.subscriptions.Any(s => s.Channel == publication.Channel)))
                    client.received.Add(new Publication { Channel = publication.Channel, DataJson = publication.DataJson });
            }
        }
    }

    /// <summary>The request a WebSync call came in on; OriginalContext is the host's own context
    /// (an HttpContextBase under ASP.NET).</summary>
    public class WebSyncContext
    {
        public WebSyncContext(object originalContext)
        {
            OriginalContext = originalContext;
        }

        public object OriginalContext { get; private set; }
    }

    /// <summary>The server's configuration. Server.Timeout is the client timeout setting in
    /// milliseconds; this in-process server itself keeps a client until Disconnect.</summary>
    public class Config
    {
        private static Config current = new Config();

        public static Config Current
        {
            get { return current; }
            set { current = value; }
        }

        public ServerConfig Server { get; set; } = new ServerConfig();
    }

    public class ServerConfig
    {
        public int Timeout { get; set; } = 60000;
    }
}
