using System;

namespace DataAccess.OpcConnection
{
    /// <summary>
    /// Параметры подключения к OPC DA серверу модели процесса (хранятся в файле проекта).
    /// </summary>
    [Serializable]
    public class OpcConnectionDetails
    {
        /// <summary>
        /// Узел, на котором работает OPC-сервер.
        /// </summary>
        public string ServerHost { get; set; }

        /// <summary>
        /// Имя (ProgID) OPC-сервера.
        /// </summary>
        public string ServerName { get; set; }

        public OpcConnectionDetails()
        {
            ServerHost = "localhost";
            ServerName = string.Empty;
        }
    }
}
