// Замена (stand-in) OPC DA сервера модели процесса: таблица тегов в памяти этого процесса.
// Отвечает на чтение хранимыми значениями, сохраняет записанные значения, перечисляет теги при просмотре.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Opc.StandIn
{
    /// <summary>
    /// OPC-сервер, работающий в памяти процесса под узлом и именем сервера.
    /// </summary>
    public sealed class StandInServer
    {
        private static readonly ConcurrentDictionary<string, StandInServer> Servers =
            new ConcurrentDictionary<string, StandInServer>(StringComparer.OrdinalIgnoreCase);

        private readonly ConcurrentDictionary<string, object> _tags = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Запускает сервер (или возвращает уже запущенный) на узле host под именем serverName.
        /// </summary>
        public static StandInServer Start(string host, string serverName)
        {
            return Servers.GetOrAdd(Key(host, serverName), _ => new StandInServer());
        }

        /// <summary>
        /// Задаёт значение тега, добавляя тег, если его не было (так модель процесса объявляет свои теги).
        /// </summary>
        public void SetValue(string itemName, object value)
        {
            _tags[itemName] = value;
        }

        internal IEnumerable<string> ItemNames => _tags.Keys.OrderBy(name => name, StringComparer.Ordinal);

        internal bool TryRead(string itemName, out object value)
        {
            return _tags.TryGetValue(itemName, out value);
        }

        internal void Write(string itemName, object value)
        {
            _tags[itemName] = value;
        }

        private static string Key(string host, string serverName) => $"{host}/{serverName}";
    }
}
