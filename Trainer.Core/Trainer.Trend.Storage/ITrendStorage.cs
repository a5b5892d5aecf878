using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Trainer.Trend.Storage
{
    /// <summary>
    /// Хранилище трендов: точки переменных за последние TrendDurationSec секунд.
    /// </summary>
    public interface ITrendStorage
    {
        /// <summary>Глубина хранения, с.</summary>
        uint TrendDurationSec { get; set; }

        /// <summary>Предельный размер файла хранилища, МБ.</summary>
        int TrendStorageMaximumSizeInMb { get; set; }

        /// <summary>Папка проекта, в которой лежит файл хранилища.</summary>
        string ProjectDirectory { get; set; }

        /// <summary>Запись выключена; при включении подписывается на привязки чтения поставщика данных.</summary>
        bool IsDisabled { get; set; }

        /// <summary>Новая прочитанная точка.</summary>
        event EventHandler<TrendItemEventArgs> NewItemEvent;

        /// <summary>Точки переменной source с from по to, по времени.</summary>
        IEnumerable<TrendItem> Get(string source, DateTime from, DateTime to);

        /// <summary>Удаляет все точки.</summary>
        Task ResetAsync();

        /// <summary>Записывает накопленное и закрывает файл.</summary>
        Task CloseAsync();
    }
}
