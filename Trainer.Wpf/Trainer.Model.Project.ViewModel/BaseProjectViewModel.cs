/*
 * Base project view model that holds the project-wide settings edited in the UI, plus the forms,
 * window-less forms and function-key collections. Nearly every setting is a virtual auto-property,
 * so a subclass can redirect it to a backing model. Here the settings only store values.
 * GetExtension and PasteForm throw NotSupportedException, and the action hooks do nothing. Callers
 * that need a real project must therefore hold an override.
 */
using Trainer.MQ.Connection.Wpf.ViewModel;
using Trainer.Model.Form;
using Trainer.Model.Form.Interface;
using Trainer.Model.Form.ViewModel;
using Trainer.Model.Project.Interface;
using Trainer.Model.ViewModel;
using System.Collections.ObjectModel;
using Trainer.Settings;
using DataAccess.OpcConnection;
using DataAccess.OpcConnection.Wpf;
using DataAccess.OpcConnection.Wpf.ViewModel;
using DataAccess.CommonBinding.ViewModel;
using DataAccess.CommonBinding;
using DataAccess.MongoDb.Connection;
using DataAccess.MongoDb.Connection.Wpf.ViewModel;

namespace Trainer.Model.Project.ViewModel
{
    public class BaseProjectViewModel : BaseViewModel, IProjectViewModel 
    {
        public virtual bool UsingFullPaths { get; set; }
        public virtual float Pulse { get; set; }
        public virtual byte MaxShowedFaceplates { get; set; }
        public virtual byte MaxPinnedFaceplates { get; set; }

        public virtual bool IsEnabledTrend { get; set; }
        public virtual uint TrendDuration { get; set; }
        public virtual uint AlarmsDepthStorage { get; set; }
        public virtual bool IsEnabledOfLoadingLogics { get; set; }
        public virtual bool ShowOnlyUnacknowledgedAlarms { get; set; }
        public virtual bool IsLockedItems { get; set; }
        public virtual TagBindingViewModel ModelPreparationFlagBinding { get; set; }
        public virtual TagBindingViewModel UserTaskBinding { get; set; }
        public virtual TagBindingViewModel CurrentTaskTimeSecondsBinding { get; set; }
        public virtual TagBindingViewModel ClearMessagesInvokerBinding { get; set; }

        public virtual NumberDecimalSeparators NumberDecimalSeparator { get; set; }

        /// <summary>
        /// Initialized inline and only replaceable by subclasses, so consumers can bind and
        /// subscribe without null checks.
        /// </summary>
        public ObservableCollection<IFormViewModel> Forms { get; protected set; } = new ObservableCollection<IFormViewModel>();
        public ObservableCollection<IFormViewModel> NoWindowForms { get; protected set; } = new ObservableCollection<IFormViewModel>();
        public ObservableCollection<FuncKeyViewModel> FuncKeys { get; protected set; } = new ObservableCollection<FuncKeyViewModel>();
        /// <summary>
        /// Getter-only with no backing value, so this base returns null unless a subclass overrides
        /// it.
        /// </summary>
        public virtual string FileName { get; }
        public virtual long ElapsedTimeOfReadProcessInMs { get; protected set; }
        /// <summary>
        /// Like FileName, this has no value in the base class and is meaningful only when
        /// overridden.
        /// </summary>
        public virtual string Title { get; }

        public virtual OpcConnectionDetailsViewModel OpcConnection { get; set; }
        public virtual MqConnectionDetailsViewModel MqConnection { get; set; }

        public virtual DataAccessEngineType ConnectionType { get; set; }
        public virtual bool UseLocalFileDbForMessages { get; set; }
        public virtual MongoDbConnectionDetailsViewModel MessagesDbConnection { get; set; }
        public virtual int ReadInterval { get; set; }
        public virtual int TrendStorageMaximumSizeInMb { get; set; }

        /// <summary>
        /// Not virtual and not set here; it stays null until some caller assigns a panel.
        /// </summary>
        public ITopScreensPanelViewModel TopScreens { get; set; }

        public BaseProjectViewModel()
        {
            // Sets the inherited Expanded flag, so a project node starts out expanded.
            Expanded = true;
        }

        /// <summary>
        /// Empty hook; subclasses override it to wire up their actions.
        /// </summary>
        public virtual void InitActions()
        {
            
        }

        /// <summary>
        /// Empty counterpart of InitActions, which subclasses override to undo what they wired up.
        /// </summary>
        public virtual void ClearAllActions()
        {
            
        }

        /// <summary>
        /// Лицензионное расширение проекта. У проекта без модели его нет.
        /// </summary>
        public virtual ProjectExtension GetExtension()
        {
            // Any caller that reaches this base implementation gets an exception, so licensing
            // code must run against an override.
            throw new System.NotSupportedException("У проекта нет модели.");
        }

        /// <summary>
        /// Вставляет копию формы в проект. У проекта без модели вставлять некуда.
        /// </summary>
        public virtual void PasteForm(BaseFormViewModel copy)
        {
            throw new System.NotSupportedException("У проекта нет модели.");
        }

        public override string ToString()
        {
            // Returns a fixed label regardless of the project's name or file.
            return "Project";
        }
    }
}
