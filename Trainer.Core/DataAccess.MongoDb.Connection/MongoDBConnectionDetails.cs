using System;

namespace DataAccess.MongoDb.Connection
{
    /// <summary>
    /// Параметры подключения к MongoDB для хранилища сообщений.
    /// </summary>
    [Serializable]
    public class MongoDBConnectionDetails
    {
        /// <summary>
        /// Строка подключения, например mongodb://localhost:27017.
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Database holding the message collections, one per item ItemFullName.
        /// </summary>
        public string DatabaseName { get; set; }
    }
}
