using System;

namespace Trainer.MQ.Connection
{
    /// <summary>
    /// Параметры подключения к MQTT-брокеру модели процесса (хранятся в файле проекта).
    /// Значение каждой переменной — сообщение в теме «TopicPrefix/источник» (или «источник» без префикса).
    /// </summary>
    [Serializable]
    public class MqConnectionDetails
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string TopicPrefix { get; set; }

        public MqConnectionDetails()
        {
            Host = "localhost";
            Port = 1883;
        }
    }
}
