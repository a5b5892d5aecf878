/*
 * Talks to an OPC DA server through one Server object that connects lazily. Every read, write and
 * browse goes through Connected, which connects on first use or again after Close. Per-item
 * failures are recorded in the descriptor's IsFailed flag rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess.CommonBinding.VariableDescriptor;
using DataAccess.Service;
using Opc;
using Opc.Da;

namespace DataAccess.OpcConnection
{
    /// <summary>
    /// Подключение к OPC DA серверу: чтение, запись и просмотр переменных.
    /// </summary>
    public class OpcDataAccessClient : DataAccessClient
    {
        private readonly Server _server;
        private readonly object _lock = new object();

        public OpcDataAccessClient(OpcConnectionDetails details)
        {
            _server = new Server(new URL($"opcda://{details.ServerHost}/{Uri.EscapeDataString(details.ServerName ?? string.Empty)}"));
        }

        public override DescriptorBase Resolve(string source)
        {
            // The descriptor is returned even if the item is missing; the single read sets
            // IsFailed so callers can tell.
            var descriptor = new OpcVariableDescriptor { Item = new Item { ItemName = source } };
            Read(new DescriptorBase[] { descriptor });
            return descriptor;
        }

        public override IComparable[] Read(IList<DescriptorBase> descriptors)
        {
            var results = Connected().Read(descriptors.Select(e => ((OpcVariableDescriptor)e).Item).ToArray());
            for (int i = 0; i < results.Length; i++)
            {
                // Result i sets the failure flag of descriptor i.
                descriptors[i].IsFailed = !results[i].ResultID.Succeeded();
            }
            // Values that are not IComparable come back as null.
            return results.Select(e => e.Value as IComparable).ToArray();
        }

        public override void Write(DescriptorBase descriptor, IComparable value)
        {
            var item = ((OpcVariableDescriptor)descriptor).Item;
            var result = Connected().Write(new[] { new ItemValue { ItemName = item.ItemName, Value = value } });
            descriptor.IsFailed = !result[0].ResultID.Succeeded();
        }

        public override List<string> FetchAllSources()
        {
            return Connected().Browse().Select(e => e.ItemName).ToList();
        }

        public override void Close()
        {
            lock (_lock)
            {
                _server.Disconnect();
            }
        }

        private Server Connected()
        {
            // The lock makes the connection check and Connect one step, so concurrent callers
            // connect only once; the calls made on the returned server run outside the lock.
            lock (_lock)
            {
                if (!_server.IsConnected)
                {
                    _server.Connect();
                }
                return _server;
            }
        }
    }
}
