using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Shared.MvvmHelpers;

namespace DataAccess.OpcConnection.Wpf.ViewModel
{
    /// <summary>
    /// Параметры подключения к OPC-серверу в настройках проекта.
    /// </summary>
    public class OpcConnectionDetailsViewModel : ViewModelBase
    {
        private readonly OpcConnectionDetails _details;

        /// <summary>
        /// Узел OPC-сервера.
        /// </summary>
        public string ServerHost
        {
            get => _details.ServerHost;
            set { _details.ServerHost = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Имя (ProgID) OPC-сервера.
        /// </summary>
        public string ServerName
        {
            get => _details.ServerName;
            set { _details.ServerName = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Загрузить список переменных сервера в фабрику привязок.
        /// </summary>
        public ICommand FetchSourcesCommand { get; }

        /// <param name="details">Параметры подключения проекта.</param>
        /// <param name="fetchSourcesAsync">Загрузка списка переменных по этим параметрам.</param>
        public OpcConnectionDetailsViewModel(OpcConnectionDetails details, Func<Task> fetchSourcesAsync)
        {
            _details = details;
            FetchSourcesCommand = new ViewCommand(async _ => await fetchSourcesAsync(), _ => true);
        }
    }
}
