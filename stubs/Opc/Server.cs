// Замена (stand-in) клиента OPC DA Opc.Da.Server из OpcNetApi: подключение, чтение, запись и просмотр тегов.
// Вместо COM-вызовов к удалённому серверу обращается к StandInServer этого процесса для того же узла и имени сервера.
// Правило замены: запись добавляет тег в таблицу сервера, если его не было, поэтому каждая запись отвечает S_OK;
// чтение тега, которого нет в таблице, отвечает E_UNKNOWN_ITEM_NAME.
using System;
using System.Linq;
using Opc.StandIn;

namespace Opc.Da
{
    /// <summary>
    /// Подключение к OPC DA серверу.
    /// </summary>
    public class Server
    {
        private StandInServer _server;

        public URL Url { get; }
        public bool IsConnected => _server != null;

        public Server(URL url)
        {
            Url = url;
        }

        public void Connect()
        {
            _server = StandInServer.Start(Url.HostName, Url.Path);
        }

        public void Disconnect()
        {
            _server = null;
        }

        public ItemValueResult[] Read(Item[] items)
        {
            var server = Connected();
            return items.Select(item =>
            {
                var found = server.TryRead(item.ItemName, out object value);
                return new ItemValueResult
                {
                    ItemName = item.ItemName,
                    Value = value,
                    ResultID = found ? ResultID.S_OK : ResultID.E_UNKNOWN_ITEM_NAME
                };
            }).ToArray();
        }

        public IdentifiedResult[] Write(ItemValue[] values)
        {
            var server = Connected();
            return values.Select(value =>
            {
                server.Write(value.ItemName, value.Value);
                return new IdentifiedResult { ItemName = value.ItemName, ResultID = ResultID.S_OK };
            }).ToArray();
        }

        public BrowseElement[] Browse()
        {
            return Connected().ItemNames.Select(name => new BrowseElement { ItemName = name }).ToArray();
        }

        private StandInServer Connected()
        {
            return _server ?? throw new InvalidOperationException("Нет подключения к OPC-серверу.");
        }
    }
}
