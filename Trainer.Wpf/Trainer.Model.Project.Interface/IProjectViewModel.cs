/*
 * Defines what the editor can read from a project view model: its windowed and windowless forms,
 * the top screens panel, the lock and trend flags, four tag bindings, setup of its actions and
 * retrieval of its extension.
 */
using System.Collections.ObjectModel;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Model.Form.Interface;
using Trainer.Model.Interface;

namespace Trainer.Model.Project.Interface
{
    /// <summary>
    /// Модель представления проекта.
    /// </summary>
    public interface IProjectViewModel : IBaseViewModel
    {
        ObservableCollection<IFormViewModel> Forms { get; }
        ObservableCollection<IFormViewModel> NoWindowForms { get; }
        string FileName { get; }
        bool IsLockedItems { get; set; }
        bool IsEnabledTrend { get; set; }
        ITopScreensPanelViewModel TopScreens { get; set; }
        TagBindingViewModel ModelPreparationFlagBinding { get; set; }
        TagBindingViewModel UserTaskBinding { get; set; }
        TagBindingViewModel CurrentTaskTimeSecondsBinding { get; set; }
        TagBindingViewModel ClearMessagesInvokerBinding { get; set; }

        void InitActions();
        ProjectExtension GetExtension();
    }
}
