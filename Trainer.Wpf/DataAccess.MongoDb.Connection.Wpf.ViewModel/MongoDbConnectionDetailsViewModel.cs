using Shared.MvvmHelpers;

namespace DataAccess.MongoDb.Connection.Wpf.ViewModel
{
    /// <summary>
    /// Параметры подключения к MongoDB (хранилище сообщений) в настройках проекта.
    /// </summary>
    public class MongoDbConnectionDetailsViewModel : ViewModelBase
    {
        private readonly MongoDBConnectionDetails _details;

        /// <summary>
        /// Строка подключения.
        /// </summary>
        public string Address
        {
            get => _details.Address;
            set { _details.Address = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Имя базы данных.
        /// </summary>
        public string DatabaseName
        {
            get => _details.DatabaseName;
            set { _details.DatabaseName = value; OnPropertyChanged(); }
        }

        public MongoDbConnectionDetailsViewModel(MongoDBConnectionDetails details)
        {
            _details = details;
        }
    }
}
