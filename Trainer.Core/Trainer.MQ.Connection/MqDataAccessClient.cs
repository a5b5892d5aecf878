/*
 * Serves variable reads and writes from an MQTT broker. Resolve, Read, Write and FetchAllSources
 * each first run Connect, which clears the cache, connects and subscribes to the prefix subtree.
 * The receive callback then keeps each topic's latest payload in _values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataAccess.CommonBinding.VariableDescriptor;
using DataAccess.Service;
using MQTTnet;
using MQTTnet.Protocol;

namespace Trainer.MQ.Connection
{
    /// <summary>
    /// Подключение к MQTT-брокеру: подписка на все темы переменных, последние значения хранятся по темам;
    /// запись публикуется в тему переменной с флагом retain.
    /// </summary>
    public class MqDataAccessClient : DataAccessClient
    {
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// FetchAllSources polls every 50 ms, returning once no message has arrived for 500 ms or
        /// 3000 ms have passed.
        /// </summary>
        private const int FetchQuietPeriodMs = 500;
        private const int FetchMaxPeriodMs = 3000;

        private readonly MqConnectionDetails _details;
        private readonly IMqttClient _client;
        /// <summary>
        /// Written by the client's receive callback while Read and Resolve look it up, hence the
        /// concurrent dictionary.
        /// </summary>
        private readonly ConcurrentDictionary<string, IComparable> _values = new ConcurrentDictionary<string, IComparable>();
        /// <summary>
        /// Serializes Connect and Close so concurrent callers neither connect twice nor disconnect
        /// mid-connect.
        /// </summary>
        private readonly object _lock = new object();
        private DateTime _lastMessageTime;

        public MqDataAccessClient(MqConnectionDetails details)
        {
            _details = details;
            _client = new MqttClientFactory().CreateMqttClient();
            _client.ApplicationMessageReceivedAsync += MessageReceivedAsync;
        }

        public override DescriptorBase Resolve(string source)
        {
            Connect();
            var topic = string.IsNullOrEmpty(_details.TopicPrefix) ? source : $"{_details.TopicPrefix}/{source}";
            // No waiting here: IsFailed reflects only messages received so far, which may be none
            // right after a fresh connect.
            return new MqVariableDescriptor { Topic = topic, IsFailed = !_values.ContainsKey(topic) };
        }

        public override IComparable[] Read(IList<DescriptorBase> descriptors)
        {
            Connect();
            return descriptors.Select(descriptor =>
            {
                // Result order matches descriptors; a topic without a value yields null and marks
                // its descriptor failed. Non-MQ descriptors throw on the cast.
                descriptor.IsFailed = !_values.TryGetValue(((MqVariableDescriptor)descriptor).Topic, out var value);
                return value;
            }).ToArray();
        }

        public override void Write(DescriptorBase descriptor, IComparable value)
        {
            Connect();
            // Write does not touch _values; the written value shows up there only when a message
            // on that topic is received.
            var message = new MqttApplicationMessageBuilder()
                .WithTopic(((MqVariableDescriptor)descriptor).Topic)
                .WithPayload(Convert.ToString(value, CultureInfo.InvariantCulture))
                .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                .WithRetainFlag(true)
                .Build();
            _client.PublishAsync(message, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Темы, сохранённые брокером (retain): собираются, пока сообщения идут чаще FetchQuietPeriodMs,
        /// но не дольше FetchMaxPeriodMs (модель может публиковать теги без пауз).
        /// </summary>
        public override List<string> FetchAllSources()
        {
            Connect();
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            // After a fresh connect _lastMessageTime is the connect time, so this waits at least
            // about 500 ms; on an idle existing connection it returns at once.
            while ((DateTime.UtcNow - _lastMessageTime).TotalMilliseconds < FetchQuietPeriodMs && stopwatch.ElapsedMilliseconds < FetchMaxPeriodMs)
            {
                Thread.Sleep(FetchQuietPeriodMs / 10);
            }
            var prefix = string.IsNullOrEmpty(_details.TopicPrefix) ? string.Empty : _details.TopicPrefix + "/";
            // Example: with prefix "plant", key "plant/TI101" becomes "TI101"; results are sorted
            // ordinally.
            return _values.Keys.Select(topic => topic.Substring(prefix.Length)).OrderBy(e => e, StringComparer.Ordinal).ToList();
        }

        public override void Close()
        {
            lock (_lock)
            {
                if (_client.IsConnected)
                {
                    _client.DisconnectAsync(new MqttClientDisconnectOptions(), CancellationToken.None).GetAwaiter().GetResult();
                }
            }
        }

        private void Connect()
        {
            lock (_lock)
            {
                if (_client.IsConnected)
                {
                    return;
                }
                // Clearing first keeps values from a previous session out; the broker's retained
                // messages refill the cache after subscribing.
                _values.Clear();
                var options = new MqttClientOptionsBuilder()
                    .WithTcpServer(_details.Host, _details.Port)
                    .WithTimeout(ConnectTimeout);
                if (!string.IsNullOrEmpty(_details.Username))
                {
                    options.WithCredentials(_details.Username, _details.Password);
                }
                _client.ConnectAsync(options.Build(), CancellationToken.None).GetAwaiter().GetResult();
                // Resetting the timer makes FetchAllSources wait for the retained messages that
                // follow subscription.
                _lastMessageTime = DateTime.UtcNow;
                var filter = string.IsNullOrEmpty(_details.TopicPrefix) ? "#" : _details.TopicPrefix + "/#";
                _client.SubscribeAsync(filter, MqttQualityOfServiceLevel.AtLeastOnce, CancellationToken.None).GetAwaiter().GetResult();
            }
        }

        private Task MessageReceivedAsync(MqttApplicationMessageReceivedEventArgs args)
        {
            var topic = args.ApplicationMessage.Topic;
            var text = args.ApplicationMessage.ConvertPayloadToString();
            if (string.IsNullOrEmpty(text))
            {
                _values.TryRemove(topic, out _); // пустое сообщение снимает сохранённое значение темы
            }
            else
            {
                // Payloads parse as invariant doubles where possible: "12.5" becomes 12.5, while
                // "1,5" or "true" stay strings.
                _values[topic] = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)
                    ? number
                    : text;
            }
            // Removals count as traffic too, extending the quiet-period wait.
            _lastMessageTime = DateTime.UtcNow;
            return Task.CompletedTask;
        }
    }
}
