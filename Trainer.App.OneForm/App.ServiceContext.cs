using DataAccess.Service;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.Alarm.Storage.Internal;
using Trainer.Model.Project;

namespace Trainer.App.OneForm
{
    public partial class App
    {
        /// <summary>
        /// Один раз за процесс создаёт по открытому проекту контекст сервисов: подключение и поставщики данных,
        /// хранилище сообщений и хранилище трендов. Окна вызывают его до создания модели представления проекта.
        /// </summary>
        /// <param name="project">Открытый проект; <c>null</c>, если проект не открыт.</param>
        private void ServiceContextInitializer(ModelProject project)
        {
            if (project == null)
            {
                return;
            }
            // The lock and the null check let only the first call with a project create the
            // services. Windows that open a project later reuse them, even when their project
            // settings differ.
            lock (_serviceContextInitializerLock)
            {
                if (ServiceContext.DataAccessProvider != null)
                {
                    return;
                }
                ServiceContext.Initialize(project.ConnectionType, project.OpcConnection, project.MqConnection, project.ReadInterval);
                // The message storage type follows the local-file setting of that first project.
                AlarmStorageContext.Storage = project.UseLocalFileDbForMessages
                    ? new AlarmsStoragesContainer()
                    : new AlarmsMongoStorage();
            }
        }
    }
}
