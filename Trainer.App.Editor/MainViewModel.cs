/*
 * Backs the editor window for a trainer project. It creates, opens, saves, imports and exports a
 * project file, keeps the list of open form tabs and the selected tree entity, and searches form
 * and canvas-item names. The constructor points static hooks on BaseViewModel and
 * TagBindingViewModel at this instance, builds every command, attaches handlers to a WeakEventsBus
 * and starts loading the last opened project without waiting for it. Project models live in
 * _projects, while their view models are exposed through Projects and CurrentOpenedProject.
 * Several edit commands forward to the matching command of the selected form or item, and a
 * one-second timer refreshes CurrentTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Shared.CustomProgress.ViewModel;
using Shared.MvvmHelpers;
using Timer = System.Timers.Timer;
using Trainer.CustomEventArgs;
using Trainer.Helpers;
using Trainer.Model;
using Trainer.Model.Form.Interface;
using Trainer.Model.Form.ViewModel;
using Trainer.Model.GroupItems.ViewModel;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Project;
using Trainer.Model.Project.Interface;
using Trainer.Model.ViewModel;
using Trainer.Settings;
using Trainer.Settings.Common;
using DataAccess.ViewService;
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.ViewModel;
using Trainer.InputDialogs.StandartDialogs;
using Trainer.Model.Interface;

namespace Trainer.App.Editor
{
    /// <summary>
    /// Registered as BaseViewModel.EditorMainViewModel in its constructor, so every view model can
    /// reach the editor through that static reference.
    /// </summary>
    public sealed class MainViewModel : ViewModelBase, IEditorMainViewModel
    {
        /// <summary>
        /// Текущее время
        /// </summary>
        private DateTime _currentTime;
        /// <summary>
        /// Written both through the SelectedOpenedForm setter and directly by SetOpenedForm; the
        /// direct write skips the setter's Selected flag.
        /// </summary>
        private BaseViewModel _selectedOpenedForm;
        /// <summary>
        /// Tree selection. The paste, rename, remove and new-item checks each branch on its runtime
        /// type to decide where the command goes.
        /// </summary>
        private BaseViewModel _selectedEntity;
        /// <summary>
        /// Текущий открытый проект
        /// </summary>
        private IProjectViewModel _currentOpenedProject;
        /// <summary>
        /// Models behind the Projects view models. New and Open each clear it before adding their
        /// project. Save walks every entry, while export, import, reload and the data-access hooks
        /// use its first entry.
        /// </summary>
        private List<ModelProject> _projects = new List<ModelProject>();
        /// <summary>
        /// Passed to each project view model through GetViewModel; its handler slots are filled in
        /// the constructor.
        /// </summary>
        private WeakEventsBus _eventsBus;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the clock update does
        /// not run on the UI thread.
        /// </summary>
        private Timer _editorTimer;
        /// <summary>
        /// Editor settings read once when the instance is created; LastOpenedProject,
        /// LastOpenedImport and ViewerExecutable are read and written through it.
        /// </summary>
        private TrainerEditorSettings _settings = TrainerEditorSettings.Open();
        /// <summary>
        /// Квери поиска
        /// </summary>
        private string _searchQuery = string.Empty;
        /// <summary>
        /// Текущий результат поиска
        /// </summary>
        private LinkedListNode<BaseViewModel> _currentSearchResult;
        /// <summary>
        /// Результаты поиска
        /// </summary>
        private LinkedList<BaseViewModel> _searchResults = new LinkedList<BaseViewModel>();
        private bool _isMultiSelected;
        

        #region Properties

        /// <summary>
        /// Текущее время
        /// </summary>
        public DateTime CurrentTime
        {
            get => _currentTime;
            set => SetValue(ref _currentTime, value);
        }

        /// <summary>
        /// Доступные проекты
        /// </summary>
        public ObservableCollection<IProjectViewModel> Projects { get; set; } = new ObservableCollection<IProjectViewModel>();

        /// <summary>
        /// Открытые формы
        /// </summary>
        public ObservableCollection<BaseViewModel> OpenedForms { get; set; } = new ObservableCollection<BaseViewModel>();

        /// <summary>
        /// Выбранная форма из открытых форм
        /// </summary>
        public BaseViewModel SelectedOpenedForm
        {
            get => _selectedOpenedForm;
            set
            {
                // After the value is stored, the new form gets Selected set to true. The
                // previously selected form is not touched here, and a null value only clears the
                // field.
                SetValue(ref _selectedOpenedForm, value);

                if (_selectedOpenedForm != null)
                {
                    _selectedOpenedForm.Selected = true;
                }
            }
        }

        /// <summary>
        /// Выбранная сущность
        /// </summary>
        public BaseViewModel SelectedEntity
        {
            get => _selectedEntity;
            set => SetValue(ref _selectedEntity, value);
        }

        /// <summary>
        /// Текущий открытый проект
        /// </summary>
        public IProjectViewModel CurrentOpenedProject
        {
            get => _currentOpenedProject;
            set
            {
                SetValue(ref _currentOpenedProject, value);

                // Title is computed from CurrentOpenedProject and has no field of its own, so its
                // change must be announced every time the project changes.
                OnPropertyChanged(nameof(Title));

                // Подменяем настройки нового проекта
                LocalSettings.SettingsTrainerViewer.SetNoWindowsForms(_currentOpenedProject?.NoWindowForms);
            }
        }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title
        {
            get
            {
                // Example: with AppVersion 1.2 and FileName a.project the title is "v1.2
                // [a.project]"; with no project the bracket holds the not-loaded text.
                return CurrentOpenedProject is not null
                    ? $"v{ModelProject.AppVersion} [{CurrentOpenedProject.FileName}]"
                    : $"v{ModelProject.AppVersion} [Проект не загружен]";
            }
        }

        /// <summary>
        /// Прогресс
        /// </summary>
        public ProgressViewModel Progress { get; private set; }

        /// <summary>
        /// Заблокирован ли редактор
        /// </summary>
        public bool IsLockedItems
        {
            // Reads false when no project is open, whatever the global lock holds.
            get => CurrentOpenedProject != null && CurrentOpenedProject.IsLockedItems;
            set
            {
                // Without a project the assignment is ignored and no change is raised, so
                // BaseViewModel.IsGlobalLockedItems keeps its previous value.
                if (CurrentOpenedProject is not null)
                {
                    CurrentOpenedProject.IsLockedItems = value;

                    // устанавливаем глобальную блокировку
                    BaseViewModel.IsGlobalLockedItems = value;

                    OnPropertyChanged(nameof(IsLockedItems));
                }
            }
        }

        /// <summary>
        /// Created in the constructor before the project starts loading, because the
        /// CurrentOpenedProject setter dereferences its SettingsTrainerViewer.
        /// </summary>
        public SettingsViewModel LocalSettings { get; }

        #endregion

        #region Search Properties

        /// <summary>
        /// История запросов поиска
        /// </summary>
        public ObservableCollection<string> SearchHistory { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// Квери поиска
        /// </summary>
        public string SearchQuery
        {
            get => _searchQuery;
            set => SetValue(ref _searchQuery, value);
        }

        public bool IsMultiSelected
        {
            get { return _isMultiSelected; }
            set { SetValue(ref _isMultiSelected, value); }
        }

        /// <summary>
        /// Выделенные сущности
        /// </summary>
        public ObservableCollection<BaseViewModel> SelectedEntities { get; set; } = new ObservableCollection<BaseViewModel>();

        /// <summary>
        /// Выделенные группы
        /// </summary>
        public List<BaseViewModel> SelectedGroups { get; private set; } = new List<BaseViewModel>();

        /// <summary>
        /// Выделенные элементы
        /// </summary>
        public ObservableCollection<BaseViewModel> SelectedItems { get; set; } = new ObservableCollection<BaseViewModel>();

        #endregion

        #region Commands

        public ICommand NewCommand { get; set; }

        public ICommand OpenCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand NewItemCommand { get; set; }
        

        #endregion

        #region New/Open/Save Items

        public ICommand ExportCommand { get; set; }

        public ICommand ImportCommand { get; set; }

        public ICommand RunViewerCommand { get; set; }

        #endregion


        #region Edit Items

        public ICommand CatchItemsCommand { get; set; }

        public ICommand CopyItemCommand { get; set; }

        public ICommand PasteItemCommand { get; set; }

        public ICommand RenameItemCommand { get; set; }

        public ICommand RemoveEntityCommand { get; set; }

        public ICommand LockItemsCommand { get; set; }

        public ICommand UnlockItemsCommand { get; set; }

        #endregion

        #region Settings

        /// <summary>
        /// Открыть настройки
        /// </summary>
        public ICommand OpenSettingsCommand { get; set; }

        #endregion


        #region Search Commands

        /// <summary>
        /// Команда поиска
        /// </summary>
        public ICommand SearchQueryCommand { get; set; }

        /// <summary>
        /// Команда следующего результата поиска
        /// </summary>
        public ICommand NextSearchResultCommand { get; set; }

        #endregion

        public MainViewModel()
        {
            // The static editor flag and editor reference are set first, before OpenAsync builds
            // any project view model.
            BaseViewModel.UsedInEditor = true;

            Progress = new ProgressViewModel();

            _eventsBus = new WeakEventsBus();

            LocalSettings = new SettingsViewModel();

            // Задаем ссылку на редактор для базового класса
            BaseViewModel.EditorMainViewModel = this;

            // Задаем ссылки на методы работы с настройками Data Access к источнику
            TagBindingViewModel.GetSourceBinding = GetSourceBinding;
            // Both hooks resolve against the first entry of _projects, so they return null or
            // false until a project has been added there.
            TagBindingViewModel.CheckDataAccessSourceRequestAsync = CheckDataAccessSourceRequestAsync;

            // Set once here so a time is shown before the timer's first tick, one second later.
            CurrentTime = DateTime.Now;

            // Each command pairs an Execute method with the CanExecute predicate defined below it.
            NewCommand = new ViewCommand(ExecuteNewCommand, CanExecuteNewCommand);
            OpenCommand = new ViewCommand(ExecuteOpenCommand, CanExecuteOpenCommand);
            SaveCommand = new ViewCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
            NewItemCommand = new ViewCommand(ExecuteNewItemCommand, CanExecuteNewItemCommand);
            ExportCommand = new ViewCommand(ExecuteExportCommand, CanExecuteExportCommand);
            ImportCommand = new ViewCommand(ExecuteImportCommand, CanExecuteImportCommand);
            RunViewerCommand = new ViewCommand(ExecuteRunViewerCommand, CanExecuteRunViewerCommand);
            CatchItemsCommand = new ViewCommand(ExecuteCatchItemsCommand, CanExecuteCatchItemsCommand);
            CopyItemCommand = new ViewCommand(ExecuteCopyItemCommand, CanExecuteCopyItemCommand);
            PasteItemCommand = new ViewCommand(ExecutePasteItemCommand, CanExecutePasteItemCommand);
            RenameItemCommand = new ViewCommand(ExecuteRenameItemCommand, CanExecuteRenameItemCommand);
            RemoveEntityCommand = new ViewCommand(ExecuteRemoveEntity, CanRemoveEntity);
            LockItemsCommand = new ViewCommand(ExecuteLockItemsCommand, CanExecuteLockItemsCommand);
            UnlockItemsCommand = new ViewCommand(ExecuteUnlockItemsCommand, CanExecuteUnlockItemsCommand);
            OpenSettingsCommand = new ViewCommand(ExecuteOpenSettings, CanExecuteOpenSettings);

            SearchQueryCommand = new ViewCommand(ExecuteSearchQueryCommand, CanExecuteSearchQueryCommand);
            NextSearchResultCommand = new ViewCommand(ExecuteNextSearchResultCommand, CanExecuteNextSearchResultCommand);

            #region Subscribe to Events

            // The bus holds one handler per event kind. The editor reacts to tabs opening and
            // closing and to transitions by form name.
            _eventsBus.FormCloseTabEventHandler = FormCloseTabEventHandler;
            _eventsBus.OpenTabFormEventHandler = OpenTabFormEventHandler;

            _eventsBus.TransitionToFormEventHandler = TransitionToFormEventHandler;
            _eventsBus.BackwardToFormEventHandler = BackwardToFormEventHandler;
            _eventsBus.ForwardToFormEventHandler = ForwardToFormEventHandler;
            _eventsBus.PreviousToFormEventHandler = PreviousToFormEventHandler;
            _eventsBus.NextToFormEventHandler = NextToFormEventHandler;

            _eventsBus.AcknowledgeAllEventHandler = AcknowledgeAllEventHandler;

            _eventsBus.ToAssociatedFormEventHandler = ToAssociatedFormEventHandler;

            _eventsBus.TransitionToAlarmsEventHandler = TransitionToAlarmsEventHandler;

            #endregion

            // Not awaited: the constructor goes on to start the timer while the last opened
            // project is still loading.
            OpenAsync();

            // 1000 ms interval; Elapsed calls EditorTimerElapsedHandler on every tick until the
            // timer is stopped.
            _editorTimer = new Timer(1000);
            _editorTimer.Elapsed += EditorTimerElapsedHandler;
            _editorTimer.Start();
        }

        #region Open/Save File

        /// <summary>
        /// Асинхронно открываем последний открытый проект
        /// </summary>
        private async void OpenAsync()
        {
            // async void lets the constructor start loading without blocking. An empty
            // LastOpenedProject makes OpenProjectAsync return without changing any state.
            await OpenProjectAsync(_settings.LastOpenedProject);
        }

        /// <summary>
        /// Асинхронно открываем файл по переданному пути
        /// </summary>
        /// <param name="filePath">Путь к файлу</param>
        private async void OpenAsync(string filePath)
        {
            // Lets the Open command start loading without waiting; control comes back to the
            // caller once OpenProjectAsync reaches an await that does not complete at once.
            await OpenProjectAsync(filePath);
        }

        #endregion

        /// <summary>
        /// Найти
        /// </summary>
        private void Search()
        {
            // The previous result list and position are dropped first, so NextSearchResult only
            // ever walks the latest query.
            _currentSearchResult = null;
            _searchResults.Clear();

            // Runs only through the search command, whose check requires an open project. Forms
            // are walked in project order and each form's canvas items right after it, so a
            // matching form precedes its own matching items. string.Contains compares ordinally
            // and case-sensitively, so "Pump" does not match "pump".
            foreach (var form in CurrentOpenedProject.Forms)
            {
                if (form.Name.Contains(SearchQuery))
                {
                    _searchResults.AddLast(form as BaseViewModel);
                }

                foreach (var item in form.CanvasItems)
                {
                    if (item.Name.Contains(SearchQuery))
                    {
                        _searchResults.AddLast(item as BaseViewModel);
                    }
                }

            }

            // Each distinct query is kept once in history, even when it found nothing.
            if (!SearchHistory.Contains(SearchQuery))
            {
                SearchHistory.Add(SearchQuery);
            }

            // Null when nothing matched, which disables NextSearchResult and leaves the selection
            // as it was.
            _currentSearchResult = _searchResults.First;
        }

        #region New/Open/Save Command

        private bool CanExecuteNewCommand(object parameter) => true;

        private void ExecuteNewCommand(object parameter)
        {
            // A null or empty path leaves the current project and lists untouched.
            string filePath = WindowsDialogs.SelectFilePathToSave(name: "project",
                filter: "Файл проекта тренажера (*.project)|*.project");

            if (!string.IsNullOrEmpty(filePath))
            {
                // Чистим результаты предыдущего проекта
                Projects.Clear();
                // Both lists are cleared together so the view model list and the model list keep
                // describing the same project.
                _projects.Clear();

                // Builds a fresh project for the chosen path. Unlike OpenProjectAsync, this path
                // neither registers bindings in the factory nor changes
                // CommonSettings.ProjectDirectory.
                var project = ModelProject.New(filePath);
                Projects.Add(project.GetViewModel(_eventsBus));
                _projects.Add(project);

                // Setting this raises Title and pushes the project's NoWindowForms into the viewer
                // settings.
                CurrentOpenedProject = project.ViewModel;
                // The global lock follows the new project's own flag, so IsLockedItems and
                // BaseViewModel.IsGlobalLockedItems agree.
                BaseViewModel.IsGlobalLockedItems = project.IsLockedItems;

                // Tabs and tree selection left from the previous project are dropped.
                OpenedForms.Clear();
                SelectedEntity = null;

                if (_settings is not null)
                {
                    // Stored so the next start of the editor opens this project.
                    _settings.LastOpenedProject = project.FileName;
                }
            }
        }

        /// <summary>
        /// Можно ли выполнить открытие
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteOpenCommand(object parameter) => true;

        /// <summary>
        /// Выполнить открытие
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteOpenCommand(object parameter)
        {
            // The dialog starts at the last opened project path.
            string filePath = WindowsDialogs.SelectFileToOpen(path: _settings.LastOpenedProject, name: "project",
                filter: "Файл проекта тренажера (*.project)|*.project");
            if (string.IsNullOrEmpty(filePath)) return;

            // Loading goes on after this returns, so the tab and selection reset below runs right
            // away, possibly while the new project is still loading.
            OpenAsync(filePath);

            OpenedForms.Clear();
            SelectedEntity = null;
        }

        /// <summary>
        /// Можно ли выполнить сохранение
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteSaveCommand(object parameter) => true;

        /// <summary>
        /// Выполнить сохранение
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private async void ExecuteSaveCommand(object parameter)
        {
            // Projects are saved one after another, each awaited, with the shared Progress view
            // model reporting. Because the method is async void, the command's caller never sees
            // completion.
            foreach (var project in _projects)
            {
                await project.SaveAsync(Progress);
            }
        }

        #endregion

        #region New Items Command

        /// <summary>
        /// Можно ли выполнить новую форму/виджет
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns></returns>
        private bool CanExecuteNewItemCommand(object parameter)
        {
            // Если выбрана форма, то узнаем код выполнения
            if (SelectedEntity is IFormViewModel formViewModel)
            {
                // A selected form decides for itself whether a new item can be added.
                return formViewModel.NewItemCommand.CanExecute(parameter);
            }

            // Если виджет, то узнаем также код выполнения
            if (SelectedEntity is IFormItemViewModel itemViewModel)
            {
                // A selected item defers to its parent form, so a new item goes into the same
                // form. An item whose parent is not a form gives false.
                if (itemViewModel.Parent is IFormViewModel parentFormViewModel)
                {
                    return parentFormViewModel.NewItemCommand.CanExecute(parameter);
                }
            }

            return false;
        }

        /// <summary>
        /// Выполнить новую форму/виджет
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteNewItemCommand(object parameter)
        {
            // Mirrors CanExecuteNewItemCommand: either the selected form or the selected item's
            // parent form receives the new item.
            if (SelectedEntity is IFormViewModel formViewModel)
            {
                formViewModel.NewItemCommand.Execute(parameter);
            }

            if (SelectedEntity is IFormItemViewModel itemViewModel)
            {
                if (itemViewModel.Parent is IFormViewModel parentFormViewModel)
                {
                    parentFormViewModel.NewItemCommand.Execute(parameter);
                }
            }
        }

        #endregion

        #region Export Command

        /// <summary>
        /// Можно ли выполнить экспорт проекта
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteExportCommand(object parameter)
        {
            // Export and import both need an open project with at least one form; a project with
            // zero forms disables them.
            return CurrentOpenedProject is not null && CurrentOpenedProject.Forms.Count > 0;
        }

        /// <summary>
        /// Выполнить экспорт
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteExportCommand(object parameter)
        {
            // The two filter strings are joined with '|' into one dialog filter, and the chosen
            // file's type then picks the exporter.
            var filters = new List<string>();
            filters.Add(Trainer.OPC.CSV.Export.WindowsDialogsFilter);
            filters.Add(Trainer.Model.Item.XLSX.Export.WindowsDialogsFilter);

            string filePath = WindowsDialogs.SelectFilePathToSave(
                filter: string.Join('|', filters));

            if (!string.IsNullOrEmpty(filePath))
            {
                // для экспорта CSV
                if (IOHelper.IsCSV(filePath))
                {
                    // Each format has its own try, so an error ends up in a message box instead of
                    // escaping the command.
                    try
                    {
                        // The exporter receives the first model project, not its view model.
                        var export = new Trainer.OPC.CSV.Export(_projects.FirstOrDefault());
                        export.Save(filePath);

                        System.Windows.MessageBox.Show($"Экспорт CSV выполнен в файл {Environment.NewLine} {filePath}", 
                            "Экспорт CSV", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "Ошибка экспорта CSV", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // для экспорта XLSX
                if (IOHelper.IsXLSX(filePath))
                {
                    try
                    {
                        var export = new Trainer.Model.Item.XLSX.Export(_projects.FirstOrDefault());
                        export.Save(filePath);
                        // For XLSX, Close follows Save; the CSV export path makes no such call.
                        export.Close();

                        System.Windows.MessageBox.Show($"Экспорт XLSX выполнен в файл {Environment.NewLine} {filePath}", 
                            "Экспорт XLSX", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "Ошибка экспорта XLSX", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        #endregion

        #region Import Command

        /// <summary>
        /// Можно ли выполнить импорт проекта
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteImportCommand(object parameter)
        {
            return CurrentOpenedProject is not null && CurrentOpenedProject.Forms.Count > 0;
        }

        /// <summary>
        /// Выполнить импорт
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteImportCommand(object parameter)
        {
            var filters = new List<string>();
            filters.Add(Trainer.OPC.CSV.Import.WindowsDialogsFilter);
            filters.Add(Trainer.Model.Item.XLSX.Import.WindowsDialogsFilter);

            // The dialog starts from the last imported file.
            string filePath = WindowsDialogs.SelectFileToOpen(
                path: _settings.LastOpenedImport, 
                filter: string.Join('|', filters));

            if (!string.IsNullOrEmpty(filePath))
            {
                // для импорта CSV
                if (IOHelper.IsCSV(filePath))
                {
                    try
                    {
                        // CSV import runs in three steps: parse the file, apply its bindings to
                        // the model, then ReloadProject so the view models show the new tags.
                        var csv = new Trainer.OPC.CSV.Import(_projects.FirstOrDefault());
                        csv.Parse(filePath);
                        csv.SetBindings();
                        ReloadProject();

                        // Stored only after the import steps finish without throwing.
                        _settings.LastOpenedImport = filePath;

                        System.Windows.MessageBox.Show($"Импорт CSV выполнен из файла {Environment.NewLine} {filePath}", 
                            "Импорт CSV", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "Ошибка импорта CSV", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // для импорта XLSX
                if (IOHelper.IsXLSX(filePath))
                {
                    try
                    {
                        var import = new Trainer.Model.Item.XLSX.Import(_projects.FirstOrDefault());
                        import.Load(filePath);
                        // The project is reloaded before HasError is checked, so whatever Load
                        // changed is shown even when an error was recorded.
                        ReloadProject();

                        _settings.LastOpenedImport = filePath;

                        // A recorded error still counts as a finished import and is shown as a
                        // warning; only thrown exceptions reach the error box below.
                        if (import.HasError)
                        {
                            System.Windows.MessageBox.Show($"Импорт XLSX выполнен из файла {Environment.NewLine} {filePath} " +
                                $"{Environment.NewLine} Ошибка при импорте: {import.Error}", "Импорт XLSX", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show($"Импорт XLSX выполнен из файла {Environment.NewLine} {filePath}", 
                                "Импорт XLSX", MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                        import.Close();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "Ошибка импорта XLSX", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        #endregion

        #region Run Viewer

        /// <summary>
        /// Можно ли выполнить запуск Viewer
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteRunViewerCommand(object parameter)
        {
            // Needs a project and, when the editor's local viewer settings are in debug mode, a
            // selected tab to debug. Example: debug on with no tab gives false; debug off runs
            // with or without a tab.
            return CurrentOpenedProject is not null &&
                   (SelectedOpenedForm is not null || !LocalSettings.SettingsTrainerViewer.DebugMode);
        }

        /// <summary>
        /// Выполнить запуск Viewer
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteRunViewerCommand(object parameter)
        {
            string executableFilePath = string.Empty;
            
            // A stored path that still exists is used directly; otherwise the user picks a file
            // matching Trainer.App.*.exe.
            if (File.Exists(_settings.ViewerExecutable))
            {
                executableFilePath = _settings.ViewerExecutable;
            }
            else
            {

                executableFilePath = WindowsDialogs.SelectFileToOpen(path: _settings.ViewerExecutable, name: "Trainer.App.*.exe",
                    filter: "Исполняемый файл Viewer|Trainer.App.*.exe");
                // A path that does not exist, including an empty one, ends the command with
                // nothing saved or started.
                if (!File.Exists(executableFilePath))
                {
                    return;
                }
            }

            // The setting is written only when the path changed.
            if (_settings.ViewerExecutable != executableFilePath)
            {
                _settings.ViewerExecutable = executableFilePath;
            }

            // The viewer's settings file is read from the folder of the viewer executable; the
            // editor passes the project and debug form to the viewer through that file.
            var viewerSettings = TrainerViewerSettings.Open(
                Path.Combine(Path.GetDirectoryName(_settings.ViewerExecutable), TrainerViewerSettings.SettingsFile), true);

            viewerSettings.Project = CurrentOpenedProject.FileName;

            // This check reads DebugMode from the viewer's own settings file, while
            // CanExecuteRunViewerCommand reads the editor's LocalSettings copy.
            if (viewerSettings.DebugMode)
            {
                // Null when no tab is selected.
                viewerSettings.DebugForm = SelectedOpenedForm?.Name;
            }

            // Saved before the process starts so the viewer reads the updated project path.
            TrainerViewerSettings.Save(viewerSettings);

            // Disposing the Process object after Start releases only this handle; the started
            // viewer keeps running.
            using (Process myProcess = new Process())
            {
                myProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(_settings.ViewerExecutable);
                // Starts the viewer through the shell as a separate program, with the executable's
                // folder as its working directory.
                myProcess.StartInfo.UseShellExecute = true;				
                myProcess.StartInfo.FileName = _settings.ViewerExecutable;
                myProcess.Start();
            }
        }

        #endregion


        #region Edit Commands

        /// <summary>
        /// Можно ли выполнить перехват
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteCatchItemsCommand(object parameter)
        {
            return CurrentOpenedProject is not null;
        }

        /// <summary>
        /// Выполнить перехват
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteCatchItemsCommand(object parameter)
        {
            // Flips Catched on every canvas item of every form one at a time. A mix of caught and
            // free items therefore becomes the opposite mix, not all one state.
            foreach (var formViewModel in CurrentOpenedProject.Forms)
            {
                foreach (var itemViewModel in formViewModel.CanvasItems)
                {
                    itemViewModel.Catched = !itemViewModel.Catched;
                }
            }
        }

        /// <summary>
        /// Можно ли выполнить копирование
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteCopyItemCommand(object parameter)
        {
            if (SelectedItems != null)
            {
                // Enumerable.All returns true on an empty sequence, so copy is enabled even with
                // nothing selected; otherwise every selected entry must be a form item or a group.
                return SelectedItems.All(e => e is IFormItemViewModel || e is GroupViewModel);
            }

            return false;
        }

        /// <summary>
        /// Выполнить копирование
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteCopyItemCommand(object parameter)
        {
            // Groups and plain items go into two separate static arrays on CopyService, which
            // paste reads later; each copy replaces the previous one.
            CopyService.GroupCopies = SelectedItems.Where(e => e is GroupViewModel).ToArray();
            CopyService.ItemCopies = SelectedItems.Where(e => e is IFormItemViewModel).ToArray();
        }

        /// <summary>
        /// Можно ли выполнить вставку
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecutePasteItemCommand(object parameter)
        {
            if (SelectedEntity is null)
            {
                return false;
            }

            // The project node itself never accepts a paste.
            if (SelectedEntity is IProjectViewModel)
            {
                return false;
            }

            if (SelectedEntity is IFormViewModel formViewModel)
            {
                // A selected form decides through its own PasteCommand, before the copy buffers
                // are looked at.
                return formViewModel.PasteCommand.CanExecute(parameter);
            }

            // For other selections, paste is enabled when either buffer exists and holds only its
            // expected type; an empty array also passes All.
            if (CopyService.ItemCopies is not null && CopyService.ItemCopies.All(e => e is IFormItemViewModel))
            {
                return true;
            }

            if (CopyService.GroupCopies is not null && CopyService.GroupCopies.All(e => e is GroupViewModel))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Выполнить вставку
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecutePasteItemCommand(object parameter)
        {
            if (SelectedEntity is IFormItemViewModel itemViewModel)
            {
                // An item pastes into its parent form; if the parent is not a form, nothing is
                // pasted.
                if (itemViewModel.Parent is IFormViewModel parentFormViewModel)
                {
                    parentFormViewModel.PasteCommand.Execute(parameter);
                }
            }

            if (SelectedEntity is GroupViewModel group)
            {
                // A group also pastes into its parent form, the same way as a single item.
                if (group.Parent is IFormViewModel parentFormViewModel)
                {
                    parentFormViewModel.PasteCommand.Execute(parameter);
                }
            }

            if (SelectedEntity is IFormViewModel formViewModel)
            {
                // A selected form receives the paste directly.
                formViewModel.PasteCommand.Execute(parameter);
            }
        }

        /// <summary>
        /// Можно ли выполнить переименование
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteRenameItemCommand(object parameter)
        {
            if (SelectedEntity is null)
            {
                return false;
            }

            // The project node is never renamed here; forms and items decide through their own
            // RenameCommand.
            if (SelectedEntity is IProjectViewModel)
            {
                return false;
            }

            if (SelectedEntity is IFormViewModel formViewModel)
            {
                return formViewModel.RenameCommand.CanExecute(parameter);
            }

            if (SelectedEntity is IFormItemViewModel itemViewModel)
            {
                return itemViewModel.RenameCommand.CanExecute(parameter);
            }

            return false;
        }

        /// <summary>
        /// Выполнить переименование
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteRenameItemCommand(object parameter)
        {
            // Only forms and form items are renamed; a selected group or any other type does
            // nothing.
            if (SelectedEntity is IFormViewModel formViewModel)
            {
                formViewModel.RenameCommand.Execute(parameter);
            }

            if (SelectedEntity is IFormItemViewModel itemViewModel)
            {
                itemViewModel.RenameCommand.Execute(parameter);
            }
        }

        /// <summary>
        /// Можно ли выполнить удаление
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanRemoveEntity(object parameter)
        {
            if (SelectedEntity is null)
            {
                return false;
            }

            // The project node is never removed here; forms and items decide through their own
            // RemoveCommand.
            if (SelectedEntity is IProjectViewModel)
            {
                return false;
            }

            if (SelectedEntity is IFormViewModel formViewModel)
            {
                return formViewModel.RemoveCommand.CanExecute(parameter);
            }

            if (SelectedEntity is IFormItemViewModel itemViewModel)
            {
                return itemViewModel.RemoveCommand.CanExecute(parameter);
            }

            return false;
        }

        /// <summary>
        /// Выполнить удаление
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteRemoveEntity(object parameter)
        {
            // Deletion is delegated to the RemoveCommand of the selected form or item.
            if (SelectedEntity is IFormViewModel formViewModel)
            {
                formViewModel.RemoveCommand.Execute(parameter);
            }

            if (SelectedEntity is IFormItemViewModel itemViewModel)
            {
                itemViewModel.RemoveCommand.Execute(parameter);
            }
        }

        /// <summary>
        /// Можно ли выполнить блокировку
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteLockItemsCommand(object parameter)
        {
            // The lock and unlock checks are complementary, so at most one of the two commands is
            // enabled at a time, and neither without a project.
            return CurrentOpenedProject != null && !IsLockedItems;
        }

        /// <summary>
        /// Выполнить блокировку
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteLockItemsCommand(object parameter)
        {
            // Goes through the property so the project's flag and
            // BaseViewModel.IsGlobalLockedItems are set together.
            IsLockedItems = true;
        }

        /// <summary>
        /// Можно ли выполнить разблокировку
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteUnlockItemsCommand(object parameter)
        {
            return CurrentOpenedProject is not null && IsLockedItems;
        }

        /// <summary>
        /// Выполнить разблокировку
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteUnlockItemsCommand(object parameter)
        {
            // Same path as locking: the property clears both the project flag and the global flag.
            IsLockedItems = false;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Можно ли открыть настройки
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteOpenSettings(object parameter)
        {
            return CurrentOpenedProject is not null;
        }

        /// <summary>
        /// Открывает окно настроек
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteOpenSettings(object parameter)
        {
            // Modal dialog over LocalSettings, the same object whose viewer settings the
            // CurrentOpenedProject setter updates.
            SettingsView.ShowDialog(LocalSettings);
        }

        #endregion


        #region Search Commands

        /// <summary>
        /// Можно ли выполнить запрос поиска
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteSearchQueryCommand(object parameter)
        {
            // Requires at least two characters: "a" is refused and "ab" is accepted. IsNullOrEmpty
            // comes first so Length is never read on null.
            return CurrentOpenedProject is not null && !string.IsNullOrEmpty(SearchQuery) && SearchQuery.Length > 1;
        }

        /// <summary>
        /// Выполнение запроса поиска
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteSearchQueryCommand(object parameter)
        {
            // Rebuilds the result list and sets the position to its first node.
            Search();

            if (_currentSearchResult is not null)
            {
                // The first match is marked Selected; with no matches nothing changes.
                _currentSearchResult.Value.Selected = true;
            }
        }

        /// <summary>
        /// Можно ли выполнить запрос следующего результата поиска
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Возвращает, если можно выполнить команду</returns>
        private bool CanExecuteNextSearchResultCommand(object parameter)
        {
            // A non-null current node means the list has a first node, so this is true whenever
            // the last search found at least one match.
            return _currentSearchResult is not null && (_currentSearchResult.Next is not null || _searchResults.First is not null);
        }

        /// <summary>
        /// Выполнение перемещения на следующий результат поиска
        /// </summary>
        /// <param name="parameter">Параметр</param>
        private void ExecuteNextSearchResultCommand(object parameter)
        {
            // Moves forward and wraps to the first match after the last one. Example: with matches
            // A, B, C and current C, the next step goes to A.
            if (_currentSearchResult.Next is not null)
            {
                _currentSearchResult = _currentSearchResult.Next;
            }
            else if (_searchResults.First is not null)
            {
                _currentSearchResult = _searchResults.First;
            }

            if (_currentSearchResult is not null)
            {
                _currentSearchResult.Value.Selected = true;
            }
        }

        #endregion


        #region EventsBus Handler

        private void FormCloseTabEventHandler(object sender, EventArgs args)
        {
            // Only BaseFormViewModel senders are handled; Remove does nothing when the form is not
            // open.
            if (sender is BaseFormViewModel formViewModel)
            {
                OpenedForms.Remove(formViewModel);
            }
        }

        private void OpenTabFormEventHandler(object sender, EventArgs args)
        {
            if (sender is BaseFormViewModel formViewModel)
            {
                // A form that is already open is not added twice, only selected.
                if (!OpenedForms.Contains(formViewModel))
                {
                    OpenedForms.Add(formViewModel);
                }

                SelectedOpenedForm = formViewModel;
            }
        }

        private void TransitionToFormEventHandler(object sender, TransitionToFormEventArgs args)
        {
            if (_currentOpenedProject is not null)
            {
                // Takes the first form whose name equals the requested name exactly. An unknown
                // name or no open project leaves the tabs unchanged.
                var formViewModel = _currentOpenedProject.Forms.FirstOrDefault(e => e.Name == args.FormName) as BaseFormViewModel;

                if (formViewModel is not null)
                {
                    if (!OpenedForms.Contains(formViewModel))
                    {
                        OpenedForms.Add(formViewModel);
                    }

                    SelectedOpenedForm = formViewModel;
                }
            }
        }

        private void BackwardToFormEventHandler(object sender, EventArgs args)
        {
        }

        private void ForwardToFormEventHandler(object sender, EventArgs args)
        {
        }

        private void PreviousToFormEventHandler(object sender, EventArgs args)
        {
        }

        private void NextToFormEventHandler(object sender, EventArgs args)
        {
        }

        private void AcknowledgeAllEventHandler(object sender, EventArgs args)
        {
        }

        private void ToAssociatedFormEventHandler(object sender, EventArgs args)
        {
        }

        private void TransitionToAlarmsEventHandler(object sender, TransitionToAlarmsEventArgs args)
        {
        }

        #endregion


        /// <summary>
        /// Обновляем текущее время по таймеру
        /// </summary>
        private void EditorTimerElapsedHandler(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer's thread-pool thread, not the UI thread.
            CurrentTime = DateTime.Now;
        }

        /// <summary>
        /// Установить форму открытой при смене вкладки
        /// </summary>
        /// <param name="form">Форма</param>
        public void SetOpenedForm(BaseViewModel form)
        {
            // Null, or the form that is already selected, is ignored.
            if (form is not null && form != SelectedOpenedForm)
            {
                if (!OpenedForms.Contains(form))
                {
                    OpenedForms.Add(form);
                }

                // Writes the field instead of using the setter, so the form's Selected flag is not
                // set; the change notification is raised by hand.
                _selectedOpenedForm = form;
                OnPropertyChanged(nameof(SelectedOpenedForm));
            }
        }

        /// <summary>
        /// Пересоздаёт модели представления проекта из его модели (после импорта или копирования настроек),
        /// чтобы панели свойств показали новые теги; открытые вкладки форм открываются снова.
        /// </summary>
        public void ReloadProject()
        {
            // Works on the first model project; without one nothing changes.
            var project = _projects.FirstOrDefault();
            if (project is null) return;

            // Open tabs are remembered by name and matched again against the forms of the view
            // model that GetViewModel returns.
            var openedNames = OpenedForms.OfType<IFormViewModel>().Select(e => e.Name).ToList();
            Projects.Clear();
            Projects.Add(project.GetViewModel(_eventsBus));
            // Raises Title and reapplies NoWindowForms, as any project change does.
            CurrentOpenedProject = project.ViewModel;
            SelectedEntity = null;
            OpenedForms.Clear();
            // Reopened tabs follow the project's form order, not the former tab order. Example:
            // tabs B, A with forms ordered A, B come back as A, B; forms sharing an open name all
            // reopen.
            foreach (var form in CurrentOpenedProject.Forms.Where(e => openedNames.Contains(e.Name)).OfType<BaseViewModel>())
            {
                OpenedForms.Add(form);
            }
        }

        /// <summary>
        /// Развернуть визуальное дерево навигации проекта, для выбора сущности, при поиске объекта
        /// </summary>
        /// <param name="viewModel"></param>
        public void Expand(BaseViewModel viewModel)
        {
            // Project entries are skipped; anything else is handed to the open project's Expand.
            if(_currentOpenedProject is not null && viewModel is not IProjectViewModel)
            {
                _currentOpenedProject.Expand(viewModel);
            }
        }

        /// <summary>
        /// Метод для открытия проекта
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private async Task OpenProjectAsync(string filePath)
        {
            // A null or empty path leaves the current project, lists and settings as they were.
            if (!string.IsNullOrEmpty(filePath))
            {
                // Чистим результаты предыдущего проекта
                Projects.Clear();
                // Cleared before loading, so both lists stay empty when the load returns null.
                _projects.Clear();

                // Устанавливаем в общие настройки папку с проектом
                CommonSettings.ProjectDirectory = Path.GetDirectoryName(filePath);

                // Runs with the shared Progress view model; CommonSettings.ProjectDirectory
                // already points at the file's folder during the load, even if the load returns
                // null.
                var project = await ModelProject.OpenAsync(filePath, Progress);

                if (project is not null)
                {
                    if (_settings is not null)
                    {
                        // Stored only for a project that loaded.
                        _settings.LastOpenedProject = filePath;
                    }

                    // добавляем все источники данных в фабрику
                    await project.AddAllBindingsToFactoryAsync();
                    
                    // Bindings are registered before the model is added, so from here on
                    // GetSourceBinding and the source check find a fully prepared project.
                    _projects.Add(project);
                    Projects.Add(project.GetViewModel(_eventsBus));
                    CurrentOpenedProject = project.ViewModel;

                    // устанавливаем глобальную полную блокировку при открытии проекта
                    // так как в текущей логике, когда открывается редактор теги не работают
                    BaseViewModel.IsGlobalLockedItems = project.IsLockedItems;
                }
                else
                {
                    // With no project, commands that need one are disabled and Title shows the
                    // not-loaded text.
                    CurrentOpenedProject = null;
                }
            }
        }

        /// <summary>
        /// Получить привязку
        /// </summary>
        private TagBinding GetSourceBinding()
        {
            // последний открытый проект
            var project = _projects.FirstOrDefault();

            if (project is null)
            {
                return null;
            }

            // OPC and MQ projects each pass their own connection; any other ConnectionType gives
            // null.
            switch(project.ConnectionType)
            {
                case DataAccessEngineType.OPC:
                    return ViewServiceContext.GetSourceBinding(project.OpcConnection);

                case DataAccessEngineType.MQ:
                    return ViewServiceContext.GetSourceBinding(project.MqConnection);
            }

            return null;
        }

        /// <summary>
        /// Проверяет источник данных
        /// </summary>
        /// <param name="assets"></param>
        /// <returns></returns>
        private async Task<bool> CheckDataAccessSourceRequestAsync(CheckSourceAssets assets)
        {
            // последний открытый проект
            var project = _projects.FirstOrDefault();

            if (project is null)
            {
                return false;
            }

            // Same choice as GetSourceBinding; any other connection type reports false.
            switch (project.ConnectionType)
            {
                case DataAccessEngineType.OPC:
                    return await ViewServiceContext.CheckDataAccessSourceAsync(assets, project.OpcConnection);

                case DataAccessEngineType.MQ:
                    return await ViewServiceContext.CheckDataAccessSourceAsync(assets, project.MqConnection);
            }

            return false;
        }
    }
}
