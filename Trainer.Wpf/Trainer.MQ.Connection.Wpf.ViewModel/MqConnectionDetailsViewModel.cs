using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Shared.MvvmHelpers;

namespace Trainer.MQ.Connection.Wpf.ViewModel
{
    /// <summary>
    /// Параметры подключения к MQTT-брокеру в настройках проекта.
    /// </summary>
    public class MqConnectionDetailsViewModel : ViewModelBase
    {
        private readonly MqConnectionDetails _details;

        /// <summary>
        /// Узел брокера.
        /// </summary>
        public string Host
        {
            get => _details.Host;
            set { _details.Host = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Порт брокера.
        /// </summary>
        public int Port
        {
            get => _details.Port;
            set { _details.Port = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Имя пользователя брокера.
        /// </summary>
        public string Username
        {
            get => _details.Username;
            set { _details.Username = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Пароль пользователя брокера.
        /// </summary>
        public string Password
        {
            get => _details.Password;
            set { _details.Password = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Префикс тем переменных.
        /// </summary>
        public string TopicPrefix
        {
            get => _details.TopicPrefix;
            set { _details.TopicPrefix = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Загрузить список переменных брокера в фабрику привязок.
        /// </summary>
        public ICommand FetchSourcesCommand { get; }

        /// <param name="details">Параметры подключения проекта.</param>
        /// <param name="fetchSourcesAsync">Загрузка списка переменных по этим параметрам.</param>
        public MqConnectionDetailsViewModel(MqConnectionDetails details, Func<Task> fetchSourcesAsync)
        {
            _details = details;
            FetchSourcesCommand = new ViewCommand(async _ => await fetchSourcesAsync(), _ => true);
        }
    }
}
