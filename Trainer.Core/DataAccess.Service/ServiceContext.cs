using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using DataAccess.CommonBinding;
using DataAccess.OpcConnection;
using Trainer.MQ.Connection;

namespace DataAccess.Service
{
    /// <summary>
    /// Службы доступа к данным модели процесса: подключение и поставщики данных вьювера,
    /// проверка и получение переменных источника для редактора.
    /// </summary>
    public static class ServiceContext
    {
        private const int CheckSourcePollIntervalMs = 50;

        /// <summary>
        /// Поставщик переменных форм, элементов и фейсплейтов.
        /// </summary>
        public static DataAccessProvider DataAccessProvider { get; set; }

        /// <summary>
        /// Поставщик системных переменных (признак подготовки модели).
        /// </summary>
        public static DataAccessProvider SystemDataAccessProvider { get; set; }

        /// <summary>
        /// Подключение к источнику данных, общее для обоих поставщиков.
        /// </summary>
        public static DataAccessClient DataAccessClient { get; set; }

        /// <summary>
        /// Создаёт подключение выбранного вида и поставщики данных с периодом чтения readInterval мс.
        /// </summary>
        public static void Initialize(DataAccessEngineType connectionType, OpcConnectionDetails opcConnection,
            MqConnectionDetails mqConnection, int readInterval)
        {
            DataAccessClient = connectionType == DataAccessEngineType.MQ
                ? new MqDataAccessClient(mqConnection)
                : new OpcDataAccessClient(opcConnection);
            DataAccessProvider = new DataAccessProvider(DataAccessClient, readInterval);
            SystemDataAccessProvider = new DataAccessProvider(DataAccessClient, readInterval);
        }

        public static Task<bool> CheckDataAccessSourceAsync(CheckSourceAssets assets, OpcConnectionDetails details)
        {
            return CheckAsync(() => new OpcDataAccessClient(details), assets);
        }

        public static Task<bool> CheckDataAccessSourceAsync(CheckSourceAssets assets, MqConnectionDetails details)
        {
            return CheckAsync(() => new MqDataAccessClient(details), assets);
        }

        public static Task<List<string>> FetchAllDataAccessSourcesAsync(OpcConnectionDetails details)
        {
            return FetchAsync(() => new OpcDataAccessClient(details));
        }

        public static Task<List<string>> FetchAllDataAccessSourcesAsync(MqConnectionDetails details)
        {
            return FetchAsync(() => new MqDataAccessClient(details));
        }

        /// <summary>
        /// Переменная есть на источнике и читается в пределах assets.Timeout мс; неверный адрес источника — false.
        /// </summary>
        private static Task<bool> CheckAsync(Func<DataAccessClient> createClient, CheckSourceAssets assets)
        {
            return Task.Run(() =>
            {
                var stopwatch = Stopwatch.StartNew();
                DataAccessClient client = null;
                try
                {
                    client = createClient();
                    do
                    {
                        var descriptor = client.Resolve(assets.Source);
                        client.Read(new[] { descriptor });
                        if (!descriptor.IsFailed)
                        {
                            return true;
                        }
                        Thread.Sleep(CheckSourcePollIntervalMs);
                    }
                    while (stopwatch.ElapsedMilliseconds < assets.Timeout);
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    client?.Close();
                }
            });
        }

        /// <summary>
        /// Все переменные источника; пустой список, если источник недоступен или его адрес неверен.
        /// </summary>
        private static Task<List<string>> FetchAsync(Func<DataAccessClient> createClient)
        {
            return Task.Run(() =>
            {
                DataAccessClient client = null;
                try
                {
                    client = createClient();
                    return client.FetchAllSources();
                }
                catch (Exception)
                {
                    return new List<string>();
                }
                finally
                {
                    client?.Close();
                }
            });
        }
    }
}
