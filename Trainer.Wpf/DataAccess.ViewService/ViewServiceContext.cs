/*
 * Lets the editor pick a variable from an OPC or MQ source and check or list that source's
 * variables. Every public method passes its work to ServiceContext. GetSourceBinding starts
 * fetching the names and opens a modal selection window at once; the window fills in when the
 * names arrive.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataAccess.CommonBinding;
using DataAccess.OpcConnection;
using DataAccess.Service;
using DataAccess.ViewService.View;
using Trainer.MQ.Connection;

namespace DataAccess.ViewService
{
    /// <summary>
    /// Работа редактора с источником данных: выбор переменной из списка источника, проверка и получение всех переменных.
    /// </summary>
    public static class ViewServiceContext
    {
        /// <summary>
        /// The fetch task is passed while it is still running, so the dialog can open before the
        /// list is ready.
        /// </summary>
        public static TagBinding GetSourceBinding(OpcConnectionDetails details)
        {
            return SelectSource(ServiceContext.FetchAllDataAccessSourcesAsync(details));
        }

        public static TagBinding GetSourceBinding(MqConnectionDetails details)
        {
            return SelectSource(ServiceContext.FetchAllDataAccessSourcesAsync(details));
        }

        /// <summary>
        /// Only forwards to ServiceContext; the OPC and MQ overloads differ only in the type of the
        /// connection details.
        /// </summary>
        public static Task<bool> CheckDataAccessSourceAsync(CheckSourceAssets assets, OpcConnectionDetails details)
        {
            return ServiceContext.CheckDataAccessSourceAsync(assets, details);
        }

        public static Task<bool> CheckDataAccessSourceAsync(CheckSourceAssets assets, MqConnectionDetails details)
        {
            return ServiceContext.CheckDataAccessSourceAsync(assets, details);
        }

        public static Task<List<string>> FetchAllDataAccessSourcesAsync(OpcConnectionDetails details)
        {
            return ServiceContext.FetchAllDataAccessSourcesAsync(details);
        }

        public static Task<List<string>> FetchAllDataAccessSourcesAsync(MqConnectionDetails details)
        {
            return ServiceContext.FetchAllDataAccessSourcesAsync(details);
        }

        /// <summary>
        /// Показывает переменные источника и возвращает привязку к выбранной или null при отмене.
        /// </summary>
        private static TagBinding SelectSource(Task<List<string>> sources)
        {
            var window = new SelectSourceWindow(sources);
            // ShowDialog returns true only after Select is clicked with a name chosen; closing the
            // window any other way yields null. The chosen name is turned into a binding through
            // TagBindingFactory.
            return window.ShowDialog() == true ? TagBindingFactory.GetOrAdd(window.SelectedSource) : null;
        }
    }
}
