/*
 * Wraps a loaded ModelProject for the editor and viewer UI. Most settings properties read and
 * write the model directly and raise change notification, and a few also push their value into
 * shared global settings. The constructor builds one view model per form, sorted by name, and
 * registers each in Forms, _formsDictionary and ProjectFormsNames, with weak handlers for removal,
 * rename and description changes. Creating a form with the new-form command or pasting one repeats
 * that registration, and the handlers keep the lookup, the name list and the top screens in step.
 * In viewer mode a pulse timer toggles Blink and refreshes the read time shown in Title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.Extensions;
using DataAccess.CommonBinding.ViewModel;
using DataAccess.MongoDb.Connection.Wpf.ViewModel;
using DataAccess.OpcConnection.Wpf.ViewModel;
using DataAccess.Service;
using Trainer.Alarm.Storage;
using Trainer.CustomEventArgs;
using Trainer.Helpers;
using Trainer.InputDialogs.InputStringDialog.ViewModel;
using Trainer.Model.Form;
using Trainer.Model.Form.Interface;
using Trainer.Model.Form.ViewModel;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Interface;
using Trainer.Model.ViewModel;
using Trainer.MQ.Connection.Wpf.ViewModel;
using Trainer.SelectedDialogs.CopyItemSettingsDialog.ViewModel;
using Trainer.SelectedDialogs.SelectedItemDialog.ViewModel;
using Shared.MvvmHelpers;

namespace Trainer.Model.Project.ViewModel
{
    public class ProjectViewModel : BaseProjectViewModel
    {
        /// <summary>
        /// Holds every persisted setting this view model exposes; the constructor guarantees it is
        /// non-null.
        /// </summary>
        private readonly ModelProject _modelProject;
        /// <summary>
        /// Refreshed on each pulse tick from the data access provider; shown in Title only in debug
        /// mode.
        /// </summary>
        private long _elapsedTimeOfReadProcessInMs;
        private WeakEventsBus _eventsBus;
        /// <summary>
        /// Name-to-form lookup used by GetForm and GetItem. Its keys must match the names in Forms,
        /// so form names must be unique, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<string, IFormViewModel> _formsDictionary;

        #region BaseProjectViewModel

        public override string Title
        {
            // The read time changes on every pulse, and the ElapsedTimeOfReadProcessInMs setter
            // raises Title so the debug caption stays current.
            get => _settingsViewer.DebugMode
                ? $"v{ModelProject.AppVersion} {FileName} -- Чтение переменных заняло {ElapsedTimeOfReadProcessInMs} мс"
                : $"v{ModelProject.AppVersion} {FileName}";
        }

        public override string Name
        {
            get => _modelProject.Name;
            set
            {
                _modelProject.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public override bool Selected
        {
            get => _selected;
            set
            {
                if (_selected != value)
                {
                    SetValue(ref _selected, value, nameof(Selected));

                    // Selecting the project clears all other selection, so the project becomes the
                    // only selected entity.
                    if (_selected)
                    {
                        // Iterates a snapshot because deselecting an entity can remove it from
                        // SelectedEntities, as this class's own else branch does, and changing a
                        // collection during enumeration throws.
                        foreach (var model in EditorMainViewModel.SelectedEntities.ToArray())
                            model.Selected = false;
                        foreach (var group in EditorMainViewModel.SelectedGroups.ToArray())
                            group.Selected = false;

                        // Clears any entries whose Selected setter did not remove them.
                        EditorMainViewModel.SelectedEntities.Clear();

                        EditorMainViewModel.Expand(this);

                        EditorMainViewModel.SelectedEntities.Add(this);
                        EditorMainViewModel.SelectedEntity = this;
                    }
                    else EditorMainViewModel.SelectedEntities.Remove(this);
                }
            }
        }

        /// <summary>
        /// Pushes the flag to every form already loaded; forms added later receive it when they are
        /// registered.
        /// </summary>
        public override bool UsingFullPaths
        {
            get => _modelProject.UsingFullPaths;
            set
            {
                _modelProject.UsingFullPaths = value;
                OnPropertyChanged(nameof(UsingFullPaths));

                foreach (var form in Forms)
                    form.UsingFullPaths = UsingFullPaths;
            }
        }

        public override float Pulse
        {
            get => _modelProject.Pulse;
            set
            {
                _modelProject.Pulse = value;
                OnPropertyChanged(nameof(Pulse));
            }
        }

        /// <summary>
        /// Also updates the global limit, so the change takes effect without reloading the project.
        /// </summary>
        public override byte MaxShowedFaceplates
        {
            get => _modelProject.MaxShowedFaceplates;
            set
            {
                _modelProject.MaxShowedFaceplates = value;
                OnPropertyChanged(nameof(MaxShowedFaceplates));

                GlobalMaxShowedFaceplates = value;
            }
        }

        public override byte MaxPinnedFaceplates
        {
            get => _modelProject.MaxPinnedFaceplates;
            set
            {
                _modelProject.MaxPinnedFaceplates = value;
                OnPropertyChanged(nameof(MaxPinnedFaceplates));

                GlobalMaxPinnedFaceplates = value;
            }
        }

        public override bool IsEnabledTrend
        {
            get => _modelProject.IsEnabledTrend;
            set
            {
                _modelProject.IsEnabledTrend = value;
                OnPropertyChanged(nameof(IsEnabledTrend));
            }
        }

        public override uint TrendDuration
        {
            get => _modelProject.TrendDuration;
            set
            {
                _modelProject.TrendDuration = value;
                OnPropertyChanged(nameof(TrendDuration));
            }
        }

        public override uint AlarmsDepthStorage
        {
            get => _modelProject.AlarmsDepthStorage;
            set
            {
                _modelProject.AlarmsDepthStorage = value;
                OnPropertyChanged(nameof(AlarmsDepthStorage));
            }
        }

        public override bool IsEnabledOfLoadingLogics
        {
            get => _modelProject.IsEnabledOfLoadingLogics;
            set
            {
                _modelProject.IsEnabledOfLoadingLogics = value;
                OnPropertyChanged(nameof(IsEnabledOfLoadingLogics));
            }
        }

        public override bool ShowOnlyUnacknowledgedAlarms
        {
            get => _modelProject.ShowOnlyUnacknowledgedAlarms;
            set
            {
                _modelProject.ShowOnlyUnacknowledgedAlarms = value;
                OnPropertyChanged(nameof(ShowOnlyUnacknowledgedAlarms));
            }
        }

        public override bool IsLockedItems
        {
            get => _modelProject.IsLockedItems;
            set
            {
                _modelProject.IsLockedItems = value;
                OnPropertyChanged(nameof(IsLockedItems));
            }
        }

        /// <summary>
        /// Each binding view model below is created in the constructor from the matching *Source
        /// string and writes edits back through that property.
        /// </summary>
        public override TagBindingViewModel ModelPreparationFlagBinding { get; set; }

        public string ModelPreparationFlagSource
        {
            get => _modelProject.ModelPreparationFlagSource;
            set
            {
                _modelProject.ModelPreparationFlagSource = value;
                OnPropertyChanged(nameof(ModelPreparationFlagSource));
            }
        }

        public override TagBindingViewModel UserTaskBinding { get; set; }
        public string UserTaskSource
        {
            get => _modelProject.UserTaskSource;
            set
            {
                _modelProject.UserTaskSource = value;
                OnPropertyChanged(nameof(UserTaskSource));
            }
        }

        public override TagBindingViewModel CurrentTaskTimeSecondsBinding { get; set; }
        public string CurrentTaskTimeSecondsSource
        {
            get => _modelProject.CurrentTaskTimeSecondsSource;
            set
            {
                _modelProject.CurrentTaskTimeSecondsSource = value;
                OnPropertyChanged(nameof(CurrentTaskTimeSecondsSource));
            }
        }

        public override TagBindingViewModel ClearMessagesInvokerBinding { get; set; }
        public string ClearMessagesInvokerSource
        {
            get => _modelProject.ClearMessagesInvokerSource;
            set
            {
                _modelProject.ClearMessagesInvokerSource = value;
                OnPropertyChanged(nameof(ClearMessagesInvokerSource));
            }
        }

        public override NumberDecimalSeparators NumberDecimalSeparator
        {
            get => _modelProject.NumberDecimalSeparator;
            set
            {
                _modelProject.NumberDecimalSeparator = value;
                OnPropertyChanged(nameof(NumberDecimalSeparator));

                // Also updates the shared separator on BaseViewModel so that all view models
                // format numbers the same way.
                BaseViewModel.NumberDecimalSeparator = value;
            }
        }

        public override DataAccessEngineType ConnectionType
        {
            get => _modelProject.ConnectionType;
            set
            {
                _modelProject.ConnectionType = value;
                OnPropertyChanged(nameof(ConnectionType));
            }
        }

        public override bool UseLocalFileDbForMessages
        {
            get => _modelProject.UseLocalFileDbForMessages;
            set
            {
                _modelProject.UseLocalFileDbForMessages = value;
                OnPropertyChanged(nameof(UseLocalFileDbForMessages));
            }
        }

        public override int ReadInterval
        {
            get => _modelProject.ReadInterval;
            set
            {
                _modelProject.ReadInterval = value;
                OnPropertyChanged(nameof(ReadInterval));
            }
        }

        public override int TrendStorageMaximumSizeInMb
        {
            get => _modelProject.TrendStorageMaximumSizeInMb;
            set
            {
                _modelProject.TrendStorageMaximumSizeInMb = value;
                OnPropertyChanged(nameof(TrendStorageMaximumSizeInMb));
            }
        }

        public override string FileName => _modelProject.FileName;

        /// <summary>
        /// Setter is protected and is driven by the pulse timer; it also notifies Title, which
        /// embeds this value.
        /// </summary>
        public override long ElapsedTimeOfReadProcessInMs
        {
            get => _elapsedTimeOfReadProcessInMs;
            protected set
            {
                SetValue(ref _elapsedTimeOfReadProcessInMs, value, nameof(ElapsedTimeOfReadProcessInMs));
                OnPropertyChanged(nameof(Title));
            }
        }
        #endregion

        public ModelProject Project => _modelProject;

        public ICommand NewFormCommand { get; set; }
        public ICommand PasteCommand { get; set; }

        public ProjectViewModel(ModelProject modelProject, WeakEventsBus eventsBus)
        {
            // A null model throws here; eventsBus is stored unchecked and passed on to every form
            // and function key view model.
            _modelProject = modelProject ?? throw new ArgumentNullException($"{nameof(ProjectViewModel)} argument {nameof(modelProject)} is null.");
            _eventsBus = eventsBus;

            _formsDictionary = new Dictionary<string, IFormViewModel>();
            // Starts the name list empty so that only this project's forms are listed.
            ProjectFormsNames.Clear();

            // Each binding is seeded with the model's current source, and its Subscribe callback
            // writes edited sources back into the model.
            ModelPreparationFlagBinding = new TagBindingViewModel(ModelPreparationFlagSource)
                .Subscribe(source => ModelPreparationFlagSource = source);
            UserTaskBinding = new TagBindingViewModel(UserTaskSource)
                .Subscribe(source => UserTaskSource = source);
            CurrentTaskTimeSecondsBinding = new TagBindingViewModel(CurrentTaskTimeSecondsSource)
                .Subscribe(source => CurrentTaskTimeSecondsSource = source);
            ClearMessagesInvokerBinding = new TagBindingViewModel(ClearMessagesInvokerSource)
                .Subscribe(source => ClearMessagesInvokerSource = source);

            BaseViewModel.NumberDecimalSeparator = _modelProject.NumberDecimalSeparator;

            if (UsedInViewer)
            {
                // Pulse is in ticks per second, e.g. Pulse 2 gives 500 ms. Pulse must be greater
                // than zero: 1000f / 0 is infinity, and Timer rejects an interval that is not
                // positive and finite.
                var interval = 1000f / Pulse;
                // An existing timer is reused and only its interval is changed.
                if (PulseTimer == null)
                    PulseTimer = new Timer(interval);
                else PulseTimer.Interval = interval;

                PulseTimer.Elapsed += ProjectPulseTimerHandler;
            }

            // Zero is treated as unset and replaced with defaults of 4 shown and 6 pinned
            // faceplates. The setters write the default back into the model.
            if (MaxShowedFaceplates == 0)
                MaxShowedFaceplates = 4;
            GlobalMaxShowedFaceplates = MaxShowedFaceplates;
            if (MaxPinnedFaceplates == 0)
                MaxPinnedFaceplates = 6;
            GlobalMaxPinnedFaceplates = MaxPinnedFaceplates;

            // Registers the extension's source prefixes so bindings that use them are accepted.
            foreach (var source in _modelProject.Extension.Sources)
                TagBinding.AddSourcePrefixAllowed(source);

            // Forms are ordered by name, so Forms and NoWindowForms list them alphabetically.
            var forms = modelProject.Forms.OrderBy(e => e.Name).Select(e => e.GetViewModel(this, eventsBus)).ToArray();

            foreach (var form in forms)
            {
                form.ProjectForms = Forms;
                form.UsingFullPaths = UsingFullPaths;

                // Weak subscriptions, so a form's events do not keep this project view model
                // alive.
                WeakEventManager<IFormViewModel, EventArgs>.AddHandler(form, "RemovedEvent", FormRemovedEventHandler);
                WeakEventManager<IFormViewModel, RenamedEventArgs>.AddHandler(form, "RenamedEvent", FormRenamedEventHandler);
                WeakEventManager<IFormViewModel, EventArgs>.AddHandler(form, "DescriptionChangedEvent", FormDescriptionChangedEventHandler);

                _formsDictionary.Add(form.Name, form);

                if (!ProjectFormsNames.Contains(form.Name))
                    ProjectFormsNames.Add(form.Name);
            }

            // Alarm wiring must run after the loop above, because GetForm resolves names through
            // _formsDictionary. Each alarm item subscribes to the form named by its FormName,
            // which may be a different form, and unknown names are skipped.
            if (UsedInViewer)
            {
                var alarmViewModels = new List<IEvaluatedAlarmSignsViewModel>();

                foreach (var form in forms)
                    alarmViewModels.AddRange(form.CanvasItems.OfType<IEvaluatedAlarmSignsViewModel>());

                foreach (var alarmViewModel in alarmViewModels)
                {
                    if (GetForm(alarmViewModel.FormName) is IFormViewModel form)
                        form.EvaluatedAlarmSignsEvent += alarmViewModel.EvaluatedAlarmSignsEventHandler;
                }
            }

            foreach (var form in forms)
            {
                // Starts alarm processing for every canvas item that has a control process view
                // model.
                foreach (var item in form.CanvasItems)
                {
                    if (item.ControlProcess?.ViewModel != null)
                        item.ControlProcess.ViewModel.RunAlarms();
                }
            }

            // Forms is filled only after all forms are wired. NoWindowForms leaves out window
            // forms.
            foreach (var form in forms) Forms.Add(form);
            NoWindowForms = new ObservableCollection<IFormViewModel>(forms.Where(e => !e.IsWindowForm));

            // A missing list is created, and an empty list is filled with defaults by
            // InitFuncKeys.
            if (modelProject.FuncKeys == null)
                modelProject.FuncKeys = new List<FuncKey>();

            if (modelProject.FuncKeys is { Count: 0 })
                modelProject.InitFuncKeys();

            var funcKeyViewModels = modelProject.FuncKeys.Select(e => e.GetViewModel(_eventsBus)).ToArray();
            FuncKeys = new ObservableCollection<FuncKeyViewModel>(funcKeyViewModels);

            // Any top screen whose form name passes BindingExtensions.Exists but matches no loaded
            // form is reset to null. This runs before the panel view model is built from these
            // screens.
            for (var i = 0; i < modelProject.TopScreens.Count; i++)
            {
                var formName = modelProject.TopScreens[i].FormName;
                if (BindingExtensions.Exists(formName) && GetForm(formName) == null)
                    modelProject.TopScreens[i].FormName = null;
            }

            TopScreens = new TopScreensPanelViewModel(this, _eventsBus);

            NewFormCommand = new ViewCommand(ExecuteNewFormCommand, _ => true);
            PasteCommand = new ViewCommand(ExecutePasteCommand, CanExecutePasteCommand);

            // Both connection editors receive the model's AddAllBindingsToFactoryAsync as their
            // callback.
            OpcConnection = new OpcConnectionDetailsViewModel(_modelProject.OpcConnection, _modelProject.AddAllBindingsToFactoryAsync);
            MqConnection = new MqConnectionDetailsViewModel(_modelProject.MqConnection, _modelProject.AddAllBindingsToFactoryAsync);
            MessagesDbConnection = new MongoDbConnectionDetailsViewModel(_modelProject.MessagesDbConnection);

            // The timer starts last, so its handler never runs against a half-built view model.
            if (UsedInViewer && !PulseTimer.Enabled)
                PulseTimer.Start();
        }

        #region BaseProjectViewModel methods

        /// <summary>
        /// Accepts only paths of the form "Form\Item", e.g. "Main\Pump1" finds item Pump1 on form
        /// Main. "Main", "Main\A\B", an unknown form, or an item that is not a BaseViewModel all
        /// return null.
        /// </summary>
        public override BaseViewModel GetItem(string itemPath)
        {
            if (!string.IsNullOrEmpty(itemPath))
            {
                var parts = itemPath.Split('\\');
                if (parts.Length > 1)
                {
                    var formName = parts[0];
                    if (_formsDictionary.ContainsKey(formName))
                    {
                        var formViewModel = _formsDictionary[formName];
                        if (parts.Length == 2)
                        {
                            var itemName = parts[1];
                            return formViewModel.Items.FirstOrDefault(e => e.Name == itemName) as BaseViewModel;
                        }
                    }
                }
            }
            return null;
        }

        public override void ShowCopyItemSettings(BaseViewModel viewModel)
        {
            if (viewModel is IFormItemViewModel itemViewModel)
                CopyItemSettingsDialogViewModel.Show(itemViewModel, this);
        }

        /// <summary>
        /// Returns a new list, so callers can change it without affecting Forms.
        /// </summary>
        public override List<BaseViewModel> GetForms()
        {
            return Forms.OfType<BaseViewModel>().ToList();
        }

        public override BaseViewModel ShowSelectedItem()
        {
            return SelectedItemDialogViewModel.Show(this) as BaseViewModel;
        }

        /// <summary>
        /// Null, empty or unknown names return null instead of throwing.
        /// </summary>
        public override BaseViewModel GetForm(string formName)
        {
            if (!string.IsNullOrEmpty(formName) && _formsDictionary.ContainsKey(formName))
                return _formsDictionary[formName] as BaseViewModel;
            return null;
        }

        public override ProjectExtension GetExtension()
        {
            return _modelProject.Extension;
        }

        /// <summary>
        /// Initializes actions on every item of every form; ClearAllActions below walks the same
        /// items to clear them.
        /// </summary>
        public override void InitActions()
        {
            foreach (var form in Forms)
            {
                foreach (var item in form.Items)
                    item.InitActions();
            }
        }

        public override void ClearAllActions()
        {
            foreach (var form in Forms)
            {
                foreach (var item in form.Items)
                    item.ClearActions();
            }
        }

        private void ExecuteNewFormCommand(object parameter)
        {
            // The dialog forbids existing form names. An empty result, for example from a
            // cancelled dialog, creates nothing.
            var formName = new InputStringViewModel("Form") { ForbiddenStrings = Forms.Select(e => e.Name).ToList() }.GetString();
            if (!string.IsNullOrEmpty(formName))
            {
                // The form's file is the chosen name plus the ".form" extension.
                var fileName = formName + ".form";
                var modelForm = _modelProject.NewForm(fileName);
                Forms.Add(modelForm.GetViewModel(this, _eventsBus));
                if (!modelForm.ViewModel.IsWindowForm)
                    NoWindowForms.Add(modelForm.ViewModel);

                // The registration below mirrors the constructor: model list, shared settings,
                // weak handlers, lookup and name list.
                _modelProject.Forms.Add(modelForm);

                modelForm.ViewModel.ProjectForms = Forms;
                modelForm.ViewModel.UsingFullPaths = UsingFullPaths;

                WeakEventManager<IFormViewModel, EventArgs>.AddHandler(modelForm.ViewModel, "RemovedEvent", FormRemovedEventHandler);
                WeakEventManager<IFormViewModel, RenamedEventArgs>.AddHandler(modelForm.ViewModel, "RenamedEvent", FormRenamedEventHandler);
                WeakEventManager<IFormViewModel, EventArgs>.AddHandler(modelForm.ViewModel, "DescriptionChangedEvent", FormDescriptionChangedEventHandler);
                _formsDictionary.Add(modelForm.Name, modelForm.ViewModel);

                if (!ProjectFormsNames.Contains(modelForm.Name))
                    ProjectFormsNames.Add(modelForm.Name);
            }
        }

        private bool CanExecutePasteCommand(object parameter)
        {
            // Paste is enabled only while the copy service holds a form view model.
            return CopyService.Copy != null && CopyService.Copy is BaseFormViewModel;
        }

        private void ExecutePasteCommand(object parameter)
        {
            if (CopyService.Copy is BaseFormViewModel viewModel)
            {
                // Pastes a fresh Copy() of the held form, not the held instance itself.
                PasteForm(viewModel.Copy());
            }
        }

        /// <summary>
        /// Undoes every part of registration: both form lists, the model's list, the lookup and the
        /// name list. A top screen showing the removed form is left without a form.
        /// </summary>
        private void FormRemovedEventHandler(object sender, EventArgs args)
        {
            if (sender is BaseFormViewModel formViewModel)
            {
                Forms.Remove(formViewModel);
                NoWindowForms.Remove(formViewModel);

                formViewModel.RemoveModelFrom(_modelProject.Forms);

                _formsDictionary.Remove(formViewModel.Name);

                ProjectFormsNames.Remove(formViewModel.Name);

                var screen = TopScreens.GetScreen(formViewModel.Name);
                if (screen != null)
                    screen.CurrentScreenForm = null;
            }
        }

        private void FormRenamedEventHandler(object sender, RenamedEventArgs args)
        {
            if (sender is BaseFormViewModel formViewModel)
            {
                // The sender already carries its new name, so the old key comes from args.OldName.
                // Adding the new name throws if another form already uses it.
                _formsDictionary.Remove(args.OldName);
                ProjectFormsNames.Remove(args.OldName);
                _formsDictionary.Add(formViewModel.Name, formViewModel);
                if (!ProjectFormsNames.Contains(formViewModel.Name))
                    ProjectFormsNames.Add(formViewModel.Name);

                // A top screen that showed the form under its old name is pointed at the new name.
                var screen = TopScreens.GetScreen(args.OldName);
                if (screen != null)
                    screen.FormName = formViewModel.Name;
            }
        }

        private void FormDescriptionChangedEventHandler(object sender, EventArgs args)
        {
            if (sender is BaseFormViewModel formViewModel)
            {
                // Keeps the description shown on the form's top screen in step with the form.
                var screen = TopScreens.GetScreen(formViewModel.Name);
                if (screen != null)
                    screen.FormDescription = formViewModel.Description;
            }
        }

        private void ProjectPulseTimerHandler(object sender, ElapsedEventArgs e)
        {
            // Blink is true on even intervals since tick zero. With 500 ms (5,000,000 ticks),
            // signal tick 12,500,000 gives 2 (even, true) and 15,000,000 gives 3 (false).
            // System.Timers.Timer raises Elapsed on a thread-pool thread unless a
            // SynchronizingObject is set.
            Blink = e.SignalTime.Ticks / (long)(PulseTimer.Interval * TimeSpan.TicksPerMillisecond) % 2 == 0;
            ElapsedTimeOfReadProcessInMs = ServiceContext.DataAccessProvider.ElapsedTimeOfReadProcessInMs;
        }

        public override void PasteForm(BaseFormViewModel copy)
        {
            // Renames first, so the file is saved and the form is registered under a name not
            // already in Forms.
            SetCopyName(copy);

            // Saves the copy using the project's file name before it is added to the lists.
            copy.Save(_modelProject.FileName);
            Forms.Add(copy);
            if (!copy.IsWindowForm)
                NoWindowForms.Add(copy);
            copy.AddModelTo(_modelProject.Forms);

            copy.ProjectForms = Forms;
            copy.UsingFullPaths = UsingFullPaths;

            WeakEventManager<IFormViewModel, EventArgs>.AddHandler(copy, "RemovedEvent", FormRemovedEventHandler);
            WeakEventManager<IFormViewModel, RenamedEventArgs>.AddHandler(copy, "RenamedEvent", FormRenamedEventHandler);
            WeakEventManager<IFormViewModel, EventArgs>.AddHandler(copy, "DescriptionChangedEvent", FormDescriptionChangedEventHandler);
            _formsDictionary.Add(copy.Name, copy);

            if (!ProjectFormsNames.Contains(copy.Name))
                ProjectFormsNames.Add(copy.Name);
        }

        /// <summary>
        /// Marks the project node expanded; for a form item, its parent is asked to expand toward
        /// it as well.
        /// </summary>
        public override void Expand(IBaseViewModel viewModel)
        {
            Expanded = true;

            if (viewModel is IFormItemViewModel itemViewModel)
            {
                itemViewModel.Parent?.Expand(viewModel);
            }
        }

        private void SetCopyName(BaseFormViewModel copy)
        {
            // The copy always gets a numbered suffix, even if its original name is unused. If
            // "Main" and "Main [1]" exist, a copy of "Main" becomes "Main [2]".
            var possibleName = copy.Name;

            for (var number = 1; number <= int.MaxValue; number++)
            {
                possibleName = $"{copy.Name} [{number}]";
                if (Forms.All(e => e.Name != possibleName))
                {
                    copy.Name = possibleName;
                    break;
                }
            }
        }
        #endregion
    }
}
