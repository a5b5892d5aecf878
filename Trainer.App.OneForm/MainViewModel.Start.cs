using DataAccess.Service;

namespace Trainer.App.OneForm
{
    public sealed partial class MainViewModel
    {
        /// <summary>
        /// Запускает поставщик данных (находит переменные привязок на источнике) и записывает уставки элементов;
        /// уставки включают запись трендов, которая подписывается на уже зарегистрированные привязки чтения.
        /// </summary>
        private void Start()
        {
            // This runs on a worker thread from MainStartAsync, or from the preparation flag
            // handler when the flag reads 0.
            ServiceContext.DataAccessProvider.Start().ResolveVariables();
            WriteSetpoints();
        }
    }
}
