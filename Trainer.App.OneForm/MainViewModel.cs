using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Timers;
using System.Threading.Tasks;
using DataAccess.CommonBinding;
using DataAccess.Service;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.CustomEventArgs;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;
using Trainer.InputDialogs.StandartDialogs;
using Trainer.Model;
using Trainer.Model.Project;
using Trainer.Model.Project.Interface;
using Shared.CustomProgress.ViewModel;
using Trainer.Model.Form;
using Trainer.Model.Form.Interface;
using Trainer.Model.Form.ViewModel;
using Trainer.Model.Item.Interfaces;
using Shared.MvvmHelpers;
using Trainer.Model.ViewModel;
using WelraDor.CurrentTrends.Component.Wpf.Views;
using Trainer.Settings;
using Trainer.Settings.Common;
using Trainer.Trend.Storage.AmbientContext;
using Trainer.UserTasksEngine.AmbientContext;
using Trainer.UserTasksEngine.Views;
using Trainer.UserTasksEngine.ViewModel;
using Trainer.Model.Project.ViewModel;

namespace Trainer.App.OneForm
{
    /// <summary>
    /// Класс ViewModel главного окна.
    /// </summary>
    public sealed partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Объект хранения настроек приложения.
        /// </summary>
        TrainerViewerSettings _settings = TrainerViewerSettings.Open();
        /// <summary>
        /// Объект связывания с текущим проектом.
        /// </summary>
        private ModelProject _currentProject;
        /// <summary>
        /// Список интерфейсов над моделью редактирования на тренажере.
        /// </summary>
        private IProjectViewModel _currentProjectViewModel;
        /// <summary>
        /// Список текущих открытых форм.
        /// </summary>
        private LinkedList<BaseFormViewModel> _movementHistory = new LinkedList<BaseFormViewModel>();
        /// <summary>
        /// ViewModel контрола оповещений.
        /// </summary>
        AlarmsViewModel _alarmsViewModel;
        /// <summary>
        /// ViewModel контрола пользовательских операций.
        /// </summary>
        UserActionsViewModel _userActionsViewModel;
        /// <summary>
        /// Текущая форма.
        /// </summary>
        private BaseFormViewModel _currentForm;
        /// <summary>
        /// Текущей форма в истории перемещения по формам.
        /// </summary>
        private LinkedListNode<BaseFormViewModel> _currentFormInMovementHistory;
        private WeakEventsBus _eventsBus;
        /// <summary>
        /// Флаг <c>true</c>, если нужно отобразить второю нижнюю панель. Иначе <c>false</c>.
        /// </summary>
        private bool _isVisibleBottomPanel2 = false;
        /// <summary>
        /// Флаг <c>true</c>, если нужно отобразить нижнюю панель Alarm. Иначе <c>false</c>.
        /// </summary>
        private bool _isVisibleBottomPanelAlarm = false;
        /// <summary>
        /// Делегат инициализации контекста сервисов по открытому проекту.
        /// </summary>
        private Action<ModelProject> _serviceContextInitializer;
        /// <summary>
        /// Текущее время.
        /// </summary>
        private DateTime _currentTime = DateTime.Now;
        /// <summary>
        /// Флаг <c>true</c>, если нужно отобразить первую нижнюю панель. Иначе <c>false</c>.
        /// </summary>
        private bool _isVisibleBottomPanel1 = true;
        /// <summary>
        /// Время запуска приложения.
        /// </summary>
        private DateTime _appTimeStarted = DateTime.MinValue;
        /// <summary>
        /// Возвращает или задаёт текущее время.
        /// </summary>
        public DateTime CurrentTime
        {
            get
            {
                return _currentTime;
            }
            set
            {
                SetValue(ref _currentTime, value);
            }
        }

        /// <summary>
        /// Возвращает или задаёт список интерфейсов над моделью редактирования на тренажере.
        /// </summary>
        public IProjectViewModel CurrentProject
        {
            get => _currentProjectViewModel;
            set => SetValue(ref _currentProjectViewModel, value);
        }

        /// <summary>
        /// Возвращает ViewModel контрола Progress.
        /// </summary>
        public ProgressViewModel Progress { get; private set; }

        /// <summary>
        /// Возвращает или задаёт ViewmModel контрола оповещений.
        /// </summary>
        public AlarmsViewModel AlarmsViewModel
        {
            get { return _alarmsViewModel; }
            set { SetValue(ref _alarmsViewModel, value); }
        }

        /// <summary>
        /// Возвращает или задаёт текущую форму.
        /// </summary>
        public BaseFormViewModel CurrentForm
        {
            get
            {
                return _currentForm;
            }
            set
            {
                SetValue(ref _currentForm, value);
                // Setting the form also updates the checked top screen. A null form clears all
                // checks. CurrentProject must be set before any assignment.
                if (_currentForm is not null)
                {
                    CurrentProject.TopScreens.CheckScreen(_currentForm.Name);
                }
                else
                {
                    CurrentProject.TopScreens.UncheckAllScreens();
                }
            }
        }
        /// <summary>
        /// Возвращает или задаёт флаг нужно ли отображать первую нижнюю панель.
        /// </summary>
        public bool IsVisibleBottomPanel1
        {
            get
            {
                return _isVisibleBottomPanel1;
            }
            set
            {
                SetValue(ref _isVisibleBottomPanel1, value);
            }
        }
        /// <summary>
        /// Возвращает или задаёт флаг нужно ли отображать вторую нижнюю панель.
        /// </summary>
        public bool IsVisibleBottomPanel2
        {
            get
            {
                return _isVisibleBottomPanel2;
            }
            set
            {
                SetValue(ref _isVisibleBottomPanel2, value);
            }
        }
        /// <summary>
        /// Возвращает или задаёт флаг нужно ли отображать нижнюю панель Alarm.
        /// </summary>
        public bool IsVisibleBottomPanelAlarm
        {
            get
            {
                return _isVisibleBottomPanelAlarm;
            }
            set
            {
                SetValue(ref _isVisibleBottomPanelAlarm, value);
            }
        }
        /// <summary>
        /// Возвращает или задаёт делегат закрытия окна.
        /// </summary>
        public Action Close { get; set;  }
        /// <summary>
        /// Возвращает или задаёт делегат получения указателя на текущее окно.
        /// </summary>
        public Func<Window> GetWindow { get; set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F1.
        /// </summary>
        public ICommand F1Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F2.
        /// </summary>
        public ICommand F2Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F3.
        /// </summary>
        public ICommand F3Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F4.
        /// </summary>
        public ICommand F4Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F5.
        /// </summary>
        public ICommand F5Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F6.
        /// </summary>
        public ICommand F6Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F7.
        /// </summary>
        public ICommand F7Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F8.
        /// </summary>
        public ICommand F8Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F9.
        /// </summary>
        public ICommand F9Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F10.
        /// </summary>
        public ICommand F10Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F11.
        /// </summary>
        public ICommand F11Command { get; private set; }
        /// <summary>
        /// Возвращает карту Функциональной клавиши F12.
        /// </summary>
        public ICommand F12Command { get; private set; }
        /// <summary>
        /// Возвращает карту команды закрытия.
        /// </summary>
        public ICommand CloseCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему.
        /// </summary>
        public ICommand TransitionToFormCommand { get; private set; }
        /// <summary>
        /// Событие срабатывает при открытии проекта,
        /// указатель передает ViewModel контекст главного окна.
        /// </summary>
        public event EventHandler ProjectOpened;
        /// <summary>
        /// Возвращает карту команды выведения тренда текущего значения.
        /// </summary>
        public ICommand ShowTrendCommand { get; private set; }
        /// <summary>
        /// Отобразить список всех сообщений в панели сообщений.
        /// </summary>
        public ICommand ShowAlarmsListCommand { get; private set; }
        /// <summary>
        /// Отобразить список новых сообщений в панели сообщений.
        /// </summary>
        public ICommand ShowIncomingAlarmsListCommand { get; private set; }
        /// <summary>
        /// Отобразить список неквитированных сообщений в панели сообщений.
        /// </summary>
        public ICommand ShowUnacknowledgedAlarmsListCommand { get; private set; }
        /// <summary>
        /// Отобразить список квитированных сообщений в панели сообщений.
        /// </summary>
        public ICommand ShowAcknowledgedAlarmsListCommand { get; private set; }
        /// <summary>
        /// Отобразить список ушедших сообщений в панели сообщений.
        /// </summary>
        public ICommand ShowGoneAlarmsListCommand { get; private set; }
        /// <summary>
        /// Отобразить список затененных сообщений в панели сообщений.
        /// </summary>
        public ICommand ShowShelvedAlarmsListCommand { get; private set; }
        /// <summary>
        /// Отобразить список активных сообщений в панели сообщений.
        /// </summary>
        public ICommand ShowActiveAlarmsListCommand { get; private set; }
        /// <summary>
        /// Отобразить список действий оператора в панели сообщений.
        /// </summary>
        public ICommand ShowOperatorActionsListCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему ассоциированную с сообщением.
        /// </summary>
        public ICommand TransitionToAlarmAssociatedFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода ко 2 панели мнемосхемы.
        /// </summary>
        public ICommand GoToBottomPanel2Command { get; private set; }
        /// <summary>
        /// Возвращает карту команды входа в систему.
        /// </summary>
        public ICommand LoginCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Журнал операций".
        /// </summary>
        public ICommand ShowAllReportsCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему ассоциированную с элементом.
        /// </summary>
        public ICommand TransitionToItemAssociatedFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему по имени.
        /// </summary>
        public ICommand TransitionToFormByNameCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему левее в том же уровне.
        /// </summary>
        public ICommand TransitionToLeftFormInCurrentLevelCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему выше.
        /// </summary>
        public ICommand TransitionToUpFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему ниже.
        /// </summary>
        public ICommand TransitionToDownFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на мнемосхему правее в том же уровне.
        /// </summary>
        public ICommand TransitionToRightFormInCurrentLevelCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на назад.
        /// </summary>
        public ICommand BackwardToFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода на вперед.
        /// </summary>
        public ICommand ForwardToFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Сохранить мнемосхему".
        /// </summary>
        public ICommand SaveFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Показать сохранённую мнемосхему".
        /// </summary>
        public ICommand ShowSavedFormCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Открыть мнемосхему по имени".
        /// </summary>
        public ICommand ShowScreenPresetCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Сохранить мнемосхему по имени".
        /// </summary>
        public ICommand SaveScreenPresetCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Удалить мнемосхему по имени".
        /// </summary>
        public ICommand RemoveScreenPresetCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды Квитировать звуковой сигнал сообщений или блинкер.
        /// </summary>
        public ICommand AcknowledgeSoundAlarmsCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды Квитировать видимые сообщения на экране.
        /// </summary>
        public ICommand AcknowledgeScreenAlarmsCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды перехода к 1 панели мнемосхемы.
        /// </summary>
        public ICommand GoToBottomPanel1Command { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Порлючить/откл генерацию сообщений".
        /// </summary>
        public ICommand LockMessagesCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Выполнить PERFORM".
        /// </summary>
        public ICommand UnlockMessagesCommand { get; private set; }
        /// <summary>
        /// Возвращает карту команды "Выход из программы".
        /// </summary>
        public ICommand ExitCommand { get; private set; }
        /// <summary>
        /// Конструктор ViewModel главного окна.
        /// </summary>
        /// <param name="alarmsViewModel">ViewModel контрола оповещений.</param>
        /// <param name="userActionsViewModel">ViewModel контрола пользовательских операций.</param>
        /// <param name="serviceContextInitializer">Делегат инициализации контекста сервисов.</param>
        public MainViewModel(AlarmsViewModel alarmsViewModel, UserActionsViewModel userActionsViewModel,
            Action<ModelProject> serviceContextInitializer)
        {
            // This is a static flag on BaseViewModel, so it affects every view model in the
            // process. AcknowledgeAllEventHandler checks it.
            BaseViewModel.UsedInViewer = true;
            Progress = new ProgressViewModel().AddToDirector();
            _alarmsViewModel = alarmsViewModel;
            _userActionsViewModel = userActionsViewModel;
            _serviceContextInitializer = serviceContextInitializer;

            // The bus goes to the project view model in OpenProjectAsync, so its handlers must be
            // attached before the project is opened.
            _eventsBus = new WeakEventsBus();
            _eventsBus.FormCloseTabEventHandler = FormCloseTabEventHandler;
            _eventsBus.OpenTabFormEventHandler = OpenTabFormEventHandler;
            _eventsBus.TransitionToFormEventHandler = TransitionToFormEventHandler;
            _eventsBus.TransitionToItemEventHandler = TransitionToItemEventHandler;
            _eventsBus.BackwardToFormEventHandler = BackwardToFormEventHandler;
            _eventsBus.ForwardToFormEventHandler = ForwardToFormEventHandler;
            _eventsBus.PreviousToFormEventHandler = PreviousToFormEventHandler;
            _eventsBus.NextToFormEventHandler = NextToFormEventHandler;
            _eventsBus.AcknowledgeAllEventHandler = AcknowledgeAllEventHandler;
            _eventsBus.ToAssociatedFormEventHandler = ToAssociatedFormEventHandler;
            _eventsBus.TransitionToAlarmsEventHandler = TransitionToAlarmsEventHandler;

            CloseCommand = new ViewCommand(ExecuteCloseCommand, CanExecuteCloseCommand);
            TransitionToFormCommand = new ViewCommand(ExecuteTransitionToFormCommand, CanExecuteTransitionToFormCommand);
            ShowTrendCommand = new ViewCommand(ExecuteShowTrendCommand, CanExecuteShowTrendCommand);
            ShowAlarmsListCommand = new ViewCommand(ShowAlarmsList, CanShowAlarmsList);
            ShowIncomingAlarmsListCommand = new ViewCommand(ShowIncomingAlarmsList, CanShowIncomingAlarmsList);
            ShowUnacknowledgedAlarmsListCommand = new ViewCommand(ShowUnacknowledgedAlarmsList, CanShowUnacknowledgedAlarmsList);
            ShowAcknowledgedAlarmsListCommand = new ViewCommand(ShowAcknowledgedAlarmsList, CanShowAcknowledgedAlarmsList);
            ShowGoneAlarmsListCommand = new ViewCommand(ShowGoneAlarmsList, CanShowGoneAlarmsList);
            ShowShelvedAlarmsListCommand = new ViewCommand(ShowShelvedAlarmsList, CanShowShelvedAlarmsList);
            ShowActiveAlarmsListCommand = new ViewCommand(ShowActiveAlarmsList, CanShowActiveAlarmsList);
            ShowOperatorActionsListCommand = new ViewCommand(ShowOperatorActionsList, CanShowOperatorActionsList);
            TransitionToAlarmAssociatedFormCommand = new ViewCommand(TransitionToAlarmAssociatedForm, CanTransitionToAlarmAssociatedForm);
            GoToBottomPanel2Command = new ViewCommand(GoToBottomPanel2, CanGoToBottomPanel2);
            LoginCommand = new ViewCommand(Login, CanLogin);
            ShowAllReportsCommand = new ViewCommand(ShowAllReports, CanShowAllReports);
            TransitionToItemAssociatedFormCommand = new ViewCommand(TransitionToItemAssociatedForm, CanTransitionToItemAssociatedForm);
            TransitionToFormByNameCommand = new ViewCommand(TransitionToFormByName, CanTransitionToFormByName);
            TransitionToLeftFormInCurrentLevelCommand = new ViewCommand(TransitionToLeftFormInCurrentLevel, CanTransitionToLeftFormInCurrentLevel);
            TransitionToUpFormCommand = new ViewCommand(TransitionToUpForm, CanTransitionToUpForm);
            TransitionToDownFormCommand = new ViewCommand(TransitionToDownForm, CanTransitionToDownForm);
            TransitionToRightFormInCurrentLevelCommand = new ViewCommand(TransitionToRightFormInCurrentLevel, CanTransitionToRightFormInCurrentLevel);
            BackwardToFormCommand = new ViewCommand(BackwardToForm, CanBackwardToForm);
            ForwardToFormCommand = new ViewCommand(ForwardToForm, CanForwardToForm);
            SaveFormCommand = new ViewCommand(SaveForm, CanSaveForm);
            ShowSavedFormCommand = new ViewCommand(ShowSavedForm, CanShowSavedForm);
            ShowScreenPresetCommand = new ViewCommand(ShowScreenPreset, CanShowScreenPreset);
            SaveScreenPresetCommand = new ViewCommand(SaveScreenPreset, CanSaveScreenPreset);
            RemoveScreenPresetCommand = new ViewCommand(RemoveScreenPreset, CanRemoveScreenPreset);
            AcknowledgeSoundAlarmsCommand = new ViewCommand(AcknowledgeSoundAlarms, CanAcknowledgeSoundAlarms);
            AcknowledgeScreenAlarmsCommand = new ViewCommand(AcknowledgeScreenAlarms, CanAcknowledgeScreenAlarms);
            GoToBottomPanel1Command = new ViewCommand(GoToBottomPanel1, CanGoToBottomPanel1);
            LockMessagesCommand = new ViewCommand(LockMessages, CanLockMessages);
            UnlockMessagesCommand = new ViewCommand(UnlockMessages, CanUnlockMessages);
            ExitCommand = new ViewCommand(Exit, CanExit);

            string projectPath = string.Empty;
            // The saved project is reused only if the file still exists; otherwise the user picks
            // one in the dialog. If the path is empty, nothing is opened, but ProjectOpened is
            // still raised.
            if (!string.IsNullOrEmpty(_settings.Project) && File.Exists(_settings.Project))
            {
                projectPath = _settings.Project;
            }
            else
            {
                projectPath = WindowsDialogs.SelectFileToOpen(_settings.Project, "project",
                    "Файл проекта тренажера (*.project)|*.project", 1);
            }
            // This is async void, so the constructor returns before the project is loaded.
            // Bindings see a null CurrentProject until loading completes.
            OpenProjectAsync(projectPath);
        }
        /// <summary>
        /// Обработчик команды закрытия.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanExecuteCloseCommand(object arg)
        {
            return true;
        }
        /// <summary>
        /// Метод вызывается при вызове команды закрытия.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ExecuteCloseCommand(object obj)
        {
            Close?.Invoke();
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanExecuteTransitionToFormCommand(object arg)
        {
            // Only a non-empty string argument enables the command; ExecuteTransitionToFormCommand
            // ignores anything else.
            if (!string.IsNullOrEmpty(arg as string))
                return true;

            return false;
        }
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ExecuteTransitionToFormCommand(object obj)
        {
            if (obj is string formName)
            {
                TransitionToFormEventHandler(null, new TransitionToFormEventArgs(
                    formName));
            }
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanExecuteShowTrendCommand(object arg)
        {
            return true;
        }
        /// <summary>
        /// Метод вызывается при вызове команды выведения тренда текущего значения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ExecuteShowTrendCommand(object obj)
        {
            // GetWindow must be set before this command runs, because it supplies the owner
            // window.
            CurrentTrendsWindow.Show(GetWindow());
        }

        /// <summary>
        /// Перейти к панели оповещения.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanShowAlarmsList(object arg)
        {
            return _isVisibleBottomPanel1;

        }
        /// <summary>
        /// Перейти к панели оповещения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowAlarmsList(object obj)
        {
            // The alarm panel opens only from panel 1.
            if (_isVisibleBottomPanel1)
            {
                IsVisibleBottomPanel1 = false;
                IsVisibleBottomPanelAlarm = true;

                // The page chosen earlier is kept. The unacknowledged list is used only when no
                // page has been chosen yet.
                if (AlarmsViewModel.CurrentPage == AlarmsListPage.None)
                {
                    AlarmsViewModel.CurrentPage = AlarmsListPage.UnacknowledgedBasic;
                }
            }
        }
        /// <summary>
        /// Обработчик команды отображения новых сообщений.
        /// </summary>
        private bool CanShowIncomingAlarmsList(object arg)
        {
            return (AlarmsViewModel != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды отобразить новые сообщения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowIncomingAlarmsList(object obj)
        {
            if (AlarmsViewModel != null)
            {
                AlarmsViewModel.CurrentPage = AlarmsListPage.Incoming;
            }
        }
        /// <summary>
        /// Обработчик команды отображения неквитированных сообщений.
        /// </summary>
        private bool CanShowUnacknowledgedAlarmsList(object arg)
        {
            return (AlarmsViewModel != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды отобразить неквитированные сообщения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowUnacknowledgedAlarmsList(object obj)
        {
            if (AlarmsViewModel != null)
            {
                AlarmsViewModel.CurrentPage = AlarmsListPage.UnacknowledgedBasic;
            }
        }
        /// <summary>
        /// Обработчик команды отображения квитированных сообщений.
        /// </summary>
        private bool CanShowAcknowledgedAlarmsList(object arg)
        {
            return (AlarmsViewModel != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды отобразить квитированные сообщения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowAcknowledgedAlarmsList(object obj)
        {
            if (AlarmsViewModel != null)
            {
                AlarmsViewModel.CurrentPage = AlarmsListPage.Acknowledged;
            }
        }
        /// <summary>
        /// Обработчик команды отображения ушедших сообщений.
        /// </summary>
        private bool CanShowGoneAlarmsList(object arg)
        {
            return (AlarmsViewModel != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды отобразить ушедшие сообщения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowGoneAlarmsList(object obj)
        {
            if (AlarmsViewModel != null)
            {
                AlarmsViewModel.CurrentPage = AlarmsListPage.Gone;
            }
        }
        /// <summary>
        /// Обработчик команды отображения затененных сообщений.
        /// </summary>
        private bool CanShowShelvedAlarmsList(object arg)
        {
            return (AlarmsViewModel != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды отобразить затененные сообщения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowShelvedAlarmsList(object obj)
        {
            if (AlarmsViewModel != null)
            {
                AlarmsViewModel.CurrentPage = AlarmsListPage.Shelved;
            }
        }
        /// <summary>
        /// Обработчик команды отображения активных сообщений.
        /// </summary>
        private bool CanShowActiveAlarmsList(object arg)
        {
            return (AlarmsViewModel != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды отобразить активные сообщения.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowActiveAlarmsList(object obj)
        {
            if (AlarmsViewModel != null)
            {
                AlarmsViewModel.CurrentPage = AlarmsListPage.Active;
            }
        }
        /// <summary>
        /// Обработчик команды отображения действий оператора.
        /// </summary>
        private bool CanShowOperatorActionsList(object arg)
        {
            return (AlarmsViewModel != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды отобразить действия оператора.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowOperatorActionsList(object obj)
        {
            if (AlarmsViewModel != null)
            {
                AlarmsViewModel.CurrentPage = AlarmsListPage.OperatorActions;
            }
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему связанную с сообщением.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanTransitionToAlarmAssociatedForm(object arg)
        {
            return (AlarmsViewModel.HighPriorityAlarm != null);
        }
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему ассоциированную с сообщением.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void TransitionToAlarmAssociatedForm(object obj)
        {
            // Enabled only while there is a highest-priority alarm. Its item name must also be
            // non-empty for a transition to happen.
            if (AlarmsViewModel.HighPriorityAlarm != null)
            {
                if (!string.IsNullOrEmpty(AlarmsViewModel.HighPriorityAlarm.ItemFullName))
                {
                    TransitionToItem(AlarmsViewModel.HighPriorityAlarm.ItemFullName);
                }
            }
        }


        /// <summary>
        /// Перейти к панели 2.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanGoToBottomPanel2(object arg)
        {
            return _isVisibleBottomPanel1;
        }
        /// <summary>
        /// Перейти к панели 2.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void GoToBottomPanel2(object obj)
        {
            // Panel 2 opens only from panel 1.
            if (_isVisibleBottomPanel1)
            {
                IsVisibleBottomPanel1 = false;
                IsVisibleBottomPanel2 = true;
            }
        }
        /// <summary>
        /// Обработчик команды входа в систему.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanLogin(object arg)
        {
            return false;
        }
        /// <summary>
        /// Метод вызывается при вызове команды входа в систему.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void Login(object obj)
        {

        }
        /// <summary>
        /// Обработчик команды "Журнал операций".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanShowAllReports(object arg)
        {
            return true;
        }
        /// <summary>
        /// Метод вызывается при вызове команды "Журнал операций".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowAllReports(object obj)
        {
            UserActionsWindow.ShowDialog(_userActionsViewModel);
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему ассоциированную с элементом.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanTransitionToItemAssociatedForm(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему ассоциированную с элементом.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void TransitionToItemAssociatedForm(object obj)
        {
        }

        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему, в которой есть элемент.
        /// </summary>
        private void TransitionToItem(string itemFullName)
        {
            if (CurrentForm is null || !CurrentForm.ContainsItem(itemFullName))
            {
                // The current form is kept if it already shows the item. Otherwise the first form
                // in project order that contains it is used.
                IFormViewModel form = CurrentProject.Forms.FirstOrDefault(e => e.ContainsItem(itemFullName));
                if (form is not null)
                {
                    // Window forms open in their own window and never enter the movement history.
                    if (!form.IsWindowForm)
                    {
                        CurrentForm = form as BaseFormViewModel;
                        // This needs a current history node, since LinkedList.AddAfter rejects
                        // null. Forward entries are then dropped, as in a browser. Example: A,B,C
                        // with the current node at A; going to D leaves A,D.
                        _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory,
                            CurrentForm);
                        CutOffAfter(_movementHistory, _currentFormInMovementHistory);

                        // The visited form is saved, so debug mode can reopen it on the next
                        // start.
                        _settings.DebugForm = CurrentForm.Name;
                        TrainerViewerSettings.Save(_settings);
                    }
                    else
                    {
                        FormWindow.Show(form, GetWindow?.Invoke());
                    }
                }
            }
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему, имеющую заданное имя.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanTransitionToFormByName(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему, имеющую заданное имя.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void TransitionToFormByName(object obj)
        {
        }
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему, имеющую заданное имя.
        /// </summary>
        private void TransitionToForm(string formName)
        {
            // Choosing the form that is already current does nothing. The lookup uses Forms, so a
            // window form found by name opens as a window.
            if (CurrentForm is null || formName != CurrentForm.Name)
            {
                // If several forms share a name, the first one in project order is used.
                IFormViewModel form = CurrentProject.Forms.FirstOrDefault(e => e.Name == formName);
                if (form is not null)
                {
                    if (!form.IsWindowForm)
                    {
                        CurrentForm = form as BaseFormViewModel;
                        _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory,
                            CurrentForm);
                        CutOffAfter(_movementHistory, _currentFormInMovementHistory);

                        _settings.DebugForm = CurrentForm.Name;
                        TrainerViewerSettings.Save(_settings);
                    }
                    else
                    {
                        FormWindow.Show(form, GetWindow?.Invoke());
                    }
                }
            }
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему левее в том же уровне.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanTransitionToLeftFormInCurrentLevel(object arg) => (CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetLeftScreen(CurrentForm.Name) != null);
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему левее в том же уровне.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void TransitionToLeftFormInCurrentLevel(object obj)
        {
            if (CurrentProject != null && CurrentForm != null)
            {
                // The neighbour is queried again because the screen layout may have changed since
                // CanExecute ran.
                IBaseScreenViewModel screen = CurrentProject.TopScreens.GetLeftScreen(CurrentForm.Name);
                if (screen is not null)
                {
                    TransitionToForm(screen.FormName);
                }
            }
        }

        /// <summary>
        /// Обработчик команды перехода на мнемосхему выше.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanTransitionToUpForm(object arg) => (CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetUpScreen(CurrentForm.Name) != null);
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему выше.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void TransitionToUpForm(object obj)
        {
            if (CurrentProject != null && CurrentForm != null)
            {
                // Same as for the left neighbour: the screen is queried again before the
                // transition.
                IBaseScreenViewModel screen = CurrentProject.TopScreens.GetUpScreen(CurrentForm.Name);
                if (screen is not null)
                {
                    TransitionToForm(screen.FormName);
                }
            }
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему ниже.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanTransitionToDownForm(object arg) => CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetDownScreen(CurrentForm.Name) != null;
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему ниже.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void TransitionToDownForm(object obj)
        {
            if (CurrentProject != null && CurrentForm != null)
            {
                // Same as for the left neighbour: the screen is queried again before the
                // transition.
                var screen = CurrentProject.TopScreens.GetDownScreen(CurrentForm.Name);
                if (screen is not null)
                {
                    TransitionToForm(screen.FormName);
                }
            }
        }
        /// <summary>
        /// Обработчик команды перехода на мнемосхему правее в том же уровне.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanTransitionToRightFormInCurrentLevel(object arg) => (CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetRightScreen(CurrentForm.Name) != null);
        /// <summary>
        /// Метод вызывается при вызове команды перехода на мнемосхему правее в том же уровне.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void TransitionToRightFormInCurrentLevel(object obj)
        {
            if (CurrentProject != null && CurrentForm != null)
            {
                // Same as for the left neighbour: the screen is queried again before the
                // transition.
                IBaseScreenViewModel screen = CurrentProject.TopScreens.GetRightScreen(CurrentForm.Name);
                if (screen is not null)
                {
                    TransitionToForm(screen.FormName);
                }
            }
        }

        /// <summary>
        /// Обработчик команды перехода на назад.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanBackwardToForm(object arg) => (_currentFormInMovementHistory is not null && _currentFormInMovementHistory.Previous is not null);
        /// <summary>
        /// Метод вызывается при вызове команды перехода на назад.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void BackwardToForm(object obj)
        {
            BackwardToForm();
        }
        /// <summary>
        /// Метод вызывается при вызове команды перехода на назад.
        /// </summary>
        private void BackwardToForm()
        {
            if (_currentFormInMovementHistory is not null && _currentFormInMovementHistory.Previous is not null)
            {
                // Only the pointer moves and the list is kept, so Forward can return to the newer
                // forms.
                _currentFormInMovementHistory = _currentFormInMovementHistory.Previous;
                CurrentForm = _currentFormInMovementHistory.Value;

                _settings.DebugForm = CurrentForm.Name;
                TrainerViewerSettings.Save(_settings);
            }
        }

        /// <summary>
        /// Обработчик команды перехода на вперед.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanForwardToForm(object arg) => ((_currentFormInMovementHistory is not null && _currentFormInMovementHistory.Next is not null));
        /// <summary>
        /// Метод вызывается при вызове команды перехода на вперед.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ForwardToForm(object obj)
        {
            ForwardToForm();
        }
        /// <summary>
        /// Метод вызывается при вызове команды перехода на вперед.
        /// </summary>
        private void ForwardToForm()
        {
            if ((_currentFormInMovementHistory is not null && _currentFormInMovementHistory.Next is not null))
            {
                // Only the pointer moves, so Back still reaches the earlier entries.
                _currentFormInMovementHistory = _currentFormInMovementHistory.Next;
                CurrentForm = _currentFormInMovementHistory.Value;

                _settings.DebugForm = CurrentForm.Name;
                TrainerViewerSettings.Save(_settings);
            }
        }
        /// <summary>
        /// Обработчик команды "Сохранить мнемосхему".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanSaveForm(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды "Сохранить мнемосхему".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void SaveForm(object obj)
        {
        }
        /// <summary>
        /// Обработчик команды "Показать сохранённую мнемосхему".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanShowSavedForm(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды "Показать сохранённую мнемосхему".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void ShowSavedForm(object obj)
        {
        }
        /// <summary>
        /// Обработчик команды "Открыть мнемосхему по имени".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanShowScreenPreset(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды "Открыть мнемосхему по имени".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод</param>
        private void ShowScreenPreset(object obj)
        {
        }
        /// <summary>
        /// Обработчик команды "Сохранить мнемосхему по имени".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanSaveScreenPreset(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды "Сохранить мнемосхему по имени".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void SaveScreenPreset(object obj)
        {
        }
        /// <summary>
        /// Обработчик команды "Удалить мнемосхему по имени".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanRemoveScreenPreset(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды "Удалить мнемосхему по имени".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void RemoveScreenPreset(object obj)
        {

        }
        /// <summary>
        /// Обработчик команды квитировать звуковой сигнал сообщений или блинкер.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanAcknowledgeSoundAlarms(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды квитировать звуковой сигнал сообщений или блинкер.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void AcknowledgeSoundAlarms(object obj)
        {
        }
        /// <summary>
        /// Обработчик команды квитировать видимые сообщения на экране.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanAcknowledgeScreenAlarms(object arg)
        {
            // When the alarm panel is visible, the current alarm page is acknowledged; otherwise
            // the current form is.
            if (IsVisibleBottomPanelAlarm)
            {
                return AlarmsViewModel.AcknowledgePageCommand.CanExecute(arg);
            }
            else
            {
                return CurrentForm != null;
            }
        }
        /// <summary>
        /// Метод вызывается при вызове команды квитировать видимые сообщения на экране.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void AcknowledgeScreenAlarms(object obj)
        {
            if (IsVisibleBottomPanelAlarm)
            {
                AlarmsViewModel.AcknowledgePage();
            }
            else
            {
                if (CurrentForm != null)
                {
                    CurrentForm.Acknowledge();
                }
            }
        }
        /// <summary>
        /// Обработчик команды перехода к 1 панели мнемосхемы.
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanGoToBottomPanel1(object arg)
        {
            return (IsVisibleBottomPanel2 || IsVisibleBottomPanelAlarm);
        }
        /// <summary>
        /// Метод вызывается при вызове команды перехода к 1 панели мнемосхемы.
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void GoToBottomPanel1(object obj)
        {
            // These commands keep exactly one of the three panels visible, starting from panel 1.
            // Panel 2 and the alarm panel both return to panel 1.
            if (IsVisibleBottomPanel2 || IsVisibleBottomPanelAlarm)
            {
                IsVisibleBottomPanelAlarm = false;
                IsVisibleBottomPanel2 = false;
                IsVisibleBottomPanel1 = true;
            }
        }
        /// <summary>
        /// Обработчик команды "Включить/откл генерацию сообщений".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanLockMessages(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды "Включить/откл генерацию сообщений".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void LockMessages(object obj)
        {
        }
        /// <summary>
        /// Обработчик команды "Выполнить PERFORM".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanUnlockMessages(object arg) => false;
        /// <summary>
        /// Метод вызывается при вызове команды "Выполнить PERFORM".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void UnlockMessages(object obj)
        {
        }
        /// <summary>
        /// Обработчик команды "Выход из программы".
        /// </summary>
        /// <param name="arg">Аргумент.</param>
        private bool CanExit(object arg) => true;
        /// <summary>
        /// Метод вызывается при вызове команды "Выход из программы".
        /// </summary>
        /// <param name="obj">Объект по которому был вызван метод.</param>
        private void Exit(object obj)
        {
            Close?.Invoke();
        }
        /// <summary>
        /// Обработчик события "Закрыть таб".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void FormCloseTabEventHandler(object sender, EventArgs args)
        {
        }
        /// <summary>
        /// Обработчик события "Открыть таб".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void OpenTabFormEventHandler(object sender, EventArgs args)
        {
        }
        /// <summary>
        /// Обработчик события "Перейти к мнемосхеме по имени".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void TransitionToFormEventHandler(object sender, TransitionToFormEventArgs args)
        {
            TransitionToForm(args.FormName);
        }
        /// <summary>
        /// Обработчик события "Перейти к мнемосхеме по привязке".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void TransitionToItemEventHandler(object sender, TransitionToItemEventArgs args)
        {
            TransitionToItem(args.ItemFullName);
        }
        /// <summary>
        /// Обработчик события "Перейти к сообщению".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void TransitionToAlarmsEventHandler(object sender, TransitionToAlarmsEventArgs args)
        {
        }
        /// <summary>
        /// Обработчик события "Перейти на форму назад".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void BackwardToFormEventHandler(object sender, EventArgs args)
        {
            BackwardToForm();
        }
        /// <summary>
        /// Обработчик события "Перейти на форму вперед".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void ForwardToFormEventHandler(object sender, EventArgs args)
        {
            ForwardToForm();
        }
        /// <summary>
        /// Обработчик события "Перейти на предыдущую форму".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void PreviousToFormEventHandler(object sender, EventArgs args)
        {
            // Navigation goes by position in NoWindowForms, not by screen layout. Example: with
            // forms A,B,C and B current, Previous goes to A.
            int currentIndex = CurrentProject.NoWindowForms.IndexOf(CurrentForm);
            // A form that is not in the list, such as null, restarts from the first non-window
            // form. That form is added at the head of the history.
            if (currentIndex < 0)
            {
                CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault() as BaseFormViewModel;
                _currentFormInMovementHistory = _movementHistory.AddFirst(CurrentForm);

                _settings.DebugForm = CurrentForm.Name;
                TrainerViewerSettings.Save(_settings);
            }
            else
            {
                // Переходим на предыдущую форму, если та существует.
                if (currentIndex > 0)
                {
                    CurrentForm = CurrentProject.NoWindowForms[currentIndex - 1] as BaseFormViewModel;
                    _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory,
                        CurrentForm);
                    CutOffAfter(_movementHistory, _currentFormInMovementHistory);

                    _settings.DebugForm = CurrentForm.Name;
                    TrainerViewerSettings.Save(_settings);
                }
            }
        }
        /// <summary>
        /// Обработчик события "Перейти на следующую форму".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void NextToFormEventHandler(object sender, EventArgs args)
        {
            // Example: with forms A,B,C, Next from B goes to C; from C it stays, since index 2
            // equals Count − 1.
            int currentIndex = CurrentProject.NoWindowForms.IndexOf(CurrentForm);
            // As in the previous-form handler, an unknown current form restarts from the first
            // non-window form.
            if (currentIndex < 0)
            {
                CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault() as BaseFormViewModel;
                _currentFormInMovementHistory = _movementHistory.AddFirst(CurrentForm);

                _settings.DebugForm = CurrentForm.Name;
                TrainerViewerSettings.Save(_settings);
            }
            else
            {
                // Переходим на следующую форму, если та существует.
                if (currentIndex < CurrentProject.NoWindowForms.Count - 1)
                {
                    CurrentForm = CurrentProject.NoWindowForms[currentIndex + 1] as BaseFormViewModel;
                    _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory,
                        CurrentForm);
                    CutOffAfter(_movementHistory, _currentFormInMovementHistory);

                    _settings.DebugForm = CurrentForm.Name;
                    TrainerViewerSettings.Save(_settings);
                }
            }
        }
        /// <summary>
        /// Обработчик события "Квитировать все".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void AcknowledgeAllEventHandler(object sender, EventArgs args)
        {
            // Only the current page of the alarm list is acknowledged, and only in the viewer.
            if (BaseViewModel.UsedInViewer && AlarmsViewModel != null)
            {
                AlarmsViewModel.AcknowledgePage();
            }
        }
        /// <summary>
        /// Обработчик события "Перейти к ассоциированной форме.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="args">Аргумент события.</param>
        private void ToAssociatedFormEventHandler(object sender, EventArgs args)
        {
            // A transition happens only if the active faceplate's data context is a process view
            // model with a non-empty item name.
            Window faceplateWindow = FaceplateWindowSlot.GetActiveFaceplate();
            if (faceplateWindow != null)
            {
                BaseControlProcessViewModel faceplateDataContext = faceplateWindow.DataContext as BaseControlProcessViewModel;
                if (faceplateDataContext != null && !string.IsNullOrEmpty(faceplateDataContext.ItemFullName))
                {
                    TransitionToItem(faceplateDataContext.ItemFullName);
                }
            }
        }
        /// <summary>
        /// Обработчик события милисекундного таймера (1 с).
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Аргументы события.</param>
        private void OneSecondPulseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CurrentTime = DateTime.Now;

            if (CurrentProject is not null)
            {
                int lifetime = CurrentProject.GetExtension().Lifetime;
                // Если <= 0 то бессрочное, иначе время жизни приложения в минутах.
                if (lifetime > 0)
                {
                    // The lifetime is in minutes. Example: with 30 and a start at 10:00, the stop
                    // happens on the first tick at or after 10:30.
                    if ((CurrentTime - _appTimeStarted).TotalMinutes >= lifetime)
                    {
                        // MaxValue makes the elapsed time negative from now on, so the lifetime
                        // stop runs once.
                        _appTimeStarted = DateTime.MaxValue;
                        // Unsubscribing keeps a later flag read of 0 from restarting the provider
                        // after the lifetime has expired.
                        CurrentProject.ModelPreparationFlagBinding.ValueReaded -= ModelPreparationFlagBinding_ValueReaded;
                        CurrentProject.UserTaskBinding.ValueReaded -= UserTaskBindingReadedHandler;
                        CurrentProject.CurrentTaskTimeSecondsBinding.ValueReaded -= CurrentTaskTimeSecondsReadedHandler;
                        CurrentProject.ClearMessagesInvokerBinding.ValueReaded -= ClearMessagesInvokerHandler;

                        if (ServiceContext.DataAccessProvider.IsStarted)
                        {
                            Stop();
                        }
                    }
                }
            }
        }
        private void ModelPreparationFlagBinding_ValueReaded(object sender, ValueReadedEventArgs args)
        {
            // 0 starts and 1 stops; other values are ignored. The IsStarted checks make repeated
            // reads of the same value do nothing.
            switch (args.ToInt())
            {
                case 0:
                    if (!ServiceContext.DataAccessProvider.IsStarted)
                    {
                        Start();
                    }
                    break;
                case 1:
                    if (ServiceContext.DataAccessProvider.IsStarted)
                    {
                        Stop();
                    }
                    break;
            }
        }
        private void UserTaskBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            if (CurrentProject != null)
            {
                // 0 stops the task engine and 2 starts it and initializes the project actions. 1
                // and any other value change nothing.
                switch (args.ToInt())
                {
                    case 0:
                        TasksContext.Instance.Stop();
                        break;
                    case 1:
                        {
                            // Иначе пользователь уже мог начать работу с задачей,
                            // но CRM не успели записать в эту привязку
                            break;
                        }
                    case 2:
                        TasksContext.Instance.Start();
                        CurrentProject.InitActions();
                        break;
                }
            }
        }
        private void CurrentTaskTimeSecondsReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Time values read while no task is current are dropped.
            if (TasksContext.Instance.CurrentTask != null)
            {
                TasksContext.Instance.CurrentTask.TimeSeconds = args.ToInt();
            }
        }

        private void ClearMessagesInvokerHandler(object sender, ValueReadedEventArgs args)
        {
            // Only the value 1 clears messages. The storage is reset before the view model, so the
            // view model does not reload the old entries.
            if (args.ToInt() == 1)
            {
                AlarmStorageContext.Storage.Reset();
                AlarmsViewModel.Reset();
            }
        }
        /// <summary>
        /// Асинхронный метод запуска процесса открытия проекта.
        /// </summary>
        private async void OpenProjectAsync(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                CommonSettings.ProjectDirectory = Path.GetDirectoryName(filePath);
                // The project directory is set before loading, so it is already in place while the
                // project opens.
                _currentProject = await ModelProject.OpenAsync(filePath, Progress, Model.OpenStages.All);
                if (_currentProject is not null)
                {
                    _currentProject.Extension.IsVersionCompatibility(true);
                    // This must run before the read bindings are added below, because it creates
                    // DataAccessProvider. For a second window it changes nothing, and the services
                    // keep the first project's settings.
                    _serviceContextInitializer?.Invoke(_currentProject);
                    // The project gives minutes and the storage takes seconds. Example: 10 becomes
                    // 600.
                    TrendStorageContext.Storage.TrendDurationSec = _currentProject.TrendDuration * 60;
                    TrendStorageContext.Storage.TrendStorageMaximumSizeInMb = _currentProject.TrendStorageMaximumSizeInMb;
                    TrendStorageContext.Storage.ProjectDirectory = Path.GetDirectoryName(_currentProject.FileName);

                    //Применение настроек сообщений
                    CommonSettings.MessagesStorageDepthInSeconds = _currentProject.AlarmsDepthStorage * 60;
                    CommonSettings.UseLocalFileDbForMessages = _currentProject.UseLocalFileDbForMessages;
                    CommonSettings.MessagesDbConnection = _currentProject.MessagesDbConnection;

                    if (_currentProject.IsEnabledOfLoadingLogics)
                    {
                        LoadLogics();
                    }

                    // The settings are saved only when the project path has changed.
                    if (_settings.Project != filePath)
                    {
                        _settings.Project = filePath;
                        TrainerViewerSettings.Save(_settings);
                    }
                    CurrentProject = _currentProject.GetViewModel(_eventsBus);

                    AlarmsViewModel.ShowOnlyUnacknowledgedAlarms = _currentProject.ShowOnlyUnacknowledgedAlarms;

                    // Distinct, non-empty descriptions of non-window forms become the location
                    // filter choices in the alarm list.
                    var locations = CurrentProject.NoWindowForms.Where(form => !string.IsNullOrEmpty(form.Description))
                                                                .Select(form => form.Description).Distinct();

                    AlarmsViewModel.SetUserFilters.SetLocations(locations);
                }
            }

            if (CurrentProject is not null)
            {
                // Start form priority: the last visited form in debug mode, then the configured
                // start form, then the first non-window form. A name that matches nothing gives
                // null and falls through to the next choice.
                if (_settings.DebugMode && !string.IsNullOrEmpty(_settings.DebugForm))
                {
                    CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault(e => e.Name == _settings.DebugForm) as BaseFormViewModel;
                }
                else if (!string.IsNullOrEmpty(_settings.StartForm))
                {
                    CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault(e => e.Name == _settings.StartForm) as BaseFormViewModel;
                }

                // If every form is a window form, FirstOrDefault returns null and no form is
                // shown. DebugForm is saved only in this fallback.
                if (CurrentForm == null && CurrentProject.Forms.Count > 0)
                {
                    CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault() as BaseFormViewModel;
                    if (CurrentForm is not null)
                    {
                        _settings.DebugForm = CurrentForm.Name;
                        TrainerViewerSettings.Save(_settings);
                    }
                }
                if (CurrentForm is not null)
                {
                    // History starts with the start form. If there is none, the history node stays
                    // null, and Back and Forward remain disabled.
                    _currentFormInMovementHistory = _movementHistory.AddFirst(CurrentForm);
                }
                // This needs _currentProject, which is set whenever CurrentProject is non-null
                // here.
                InitFuncKeyCommands();

                foreach (IFormViewModel formViewModel in CurrentProject.Forms)
                {
                    foreach (IFormItemViewModel itemViewModel in formViewModel.CanvasItems)
                    {
                        // Every item on every form gets the project's function keys, not only the
                        // items on the visible form.
                        itemViewModel.ControlProcessViewModel?.InitFuncKeyCommands(_currentProject.FuncKeys);
                    }
                }

                // Read bindings are registered now, before the provider is started in
                // MainStartAsync. Recording subscribes to the read bindings that exist at start.
                if (CurrentProject.UserTaskBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(CurrentProject.UserTaskBinding.CurrentBinding);
                    CurrentProject.UserTaskBinding.ValueReaded += UserTaskBindingReadedHandler;
                }

                if (CurrentProject.CurrentTaskTimeSecondsBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(CurrentProject.CurrentTaskTimeSecondsBinding.CurrentBinding);
                    CurrentProject.CurrentTaskTimeSecondsBinding.ValueReaded += CurrentTaskTimeSecondsReadedHandler;
                }

                if (CurrentProject?.ClearMessagesInvokerBinding.IsSet == true)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(CurrentProject.ClearMessagesInvokerBinding.CurrentBinding);
                    CurrentProject.ClearMessagesInvokerBinding.ValueReaded += ClearMessagesInvokerHandler;
                }

                // The alarm storage exists by now, because the service context initializer
                // assigned it above.
                AlarmStorageContext.Storage.Connect();

                AlarmsViewModel.Run();
                _userActionsViewModel.Run();
            }

            // The start time is set before the timer subscription. With its initial MinValue, any
            // positive lifetime would count as already expired.
            _appTimeStarted = DateTime.Now;

            if (BaseViewModel.OneSecondPulseTimer != null)
            {
                BaseViewModel.OneSecondPulseTimer.Elapsed += OneSecondPulseTimer_Elapsed;
            }

            // This is raised even when no project was opened, so the App can still see that every
            // window has reported.
            ProjectOpened?.Invoke(this, EventArgs.Empty);
        }

        public async void MainStartAsync()
        {
            if (CurrentProject is not null)
            {
                // If the extension id check fails, neither provider is started.
                if (!_currentProject.ExtensionIdVerificationIsSuccess())
                {
                    return;
                }

                // With a preparation flag, only the system provider starts here. The data provider
                // waits until the flag reads 0 in ModelPreparationFlagBinding_ValueReaded.
                if (CurrentProject.ModelPreparationFlagBinding.IsSet)
                {
                    ServiceContext.SystemDataAccessProvider.AddReadBinding(CurrentProject.ModelPreparationFlagBinding.CurrentBinding);
                    CurrentProject.ModelPreparationFlagBinding.ValueReaded += ModelPreparationFlagBinding_ValueReaded;
                    // LongRunning hints the scheduler to use a dedicated thread, because resolving
                    // variables can block. Awaiting returns to the caller's context afterwards.
                    await Task.Factory.StartNew(() =>
                        {
                            ServiceContext.SystemDataAccessProvider.Start().ResolveVariables();
                        },
                        TaskCreationOptions.LongRunning);
                }
                else
                {
                    await Task.Factory.StartNew(Start, TaskCreationOptions.LongRunning);
                }
            }
        }
        private void WriteSetpoints()
        {
            if (CurrentProject is not null)
            {
                // A start enables messages and sets trend recording from the project. This undoes
                // the disabling done in Stop.
                Trainer.Trend.Storage.AmbientContext.TrendStorageContext.Storage.IsDisabled =
                    !CurrentProject.IsEnabledTrend;
                Trainer.Settings.Common.CommonSettings.MessagesStorageIsDisabled = false;

                // Setpoints are written for the items of every form, window forms included, and
                // not only for the visible one.
                foreach (IFormViewModel formViewModel in CurrentProject.Forms)
                {
                    foreach (IFormItemViewModel itemViewModel in formViewModel.CanvasItems)
                    {
                        itemViewModel.WriteSetpointsToServer();
                    }
                }
            }
        }
        private void Stop()
        {
            // The provider is stopped first, so no new values arrive while bindings and items are
            // reset.
            ServiceContext.DataAccessProvider.Stop();
            // Dispatcher.Invoke is synchronous. Stop is reached from the timer, read handlers or
            // worker threads, and binding values and item state must be changed on the UI thread.
            GetWindow().Dispatcher.Invoke(() =>
            {
                foreach (TagBinding binding in ServiceContext.DataAccessProvider.GetReadBindings())
                {
                    binding.ResetValue();
                }
            }
            );
            GetWindow().Dispatcher.Invoke(
                () =>
                {
                    if (CurrentProject is not null)
                    {
                        foreach (Trainer.Model.Form.Interface.IFormViewModel formViewModel in
                            CurrentProject.Forms)
                        {
                            foreach (Trainer.Model.Item.Interfaces.IFormItemViewModel itemViewModel in
                                formViewModel.CanvasItems)
                            {
                                itemViewModel.ResetState();
                                if (itemViewModel.ControlProcessViewModel != null)
                                {
                                    itemViewModel.ControlProcessViewModel.ResetState();
                                }
                            }
                        }
                    }
                }
            );
            //настройки отбоя тренда
            Trainer.Trend.Storage.AmbientContext.TrendStorageContext.Storage.IsDisabled = true;
            //выключение сообщений
            Trainer.Settings.Common.CommonSettings.MessagesStorageIsDisabled = true;
            // Trend and message storage are disabled above before being reset, so nothing is
            // recorded into them during the reset.
            TrendStorageContext.Storage.ResetAsync();
            AlarmStorageContext.Storage.Reset();

            GetWindow().Dispatcher.Invoke(() =>
            {
                // The alarm view model is reset on the UI thread after its storage, which matches
                // the order in ClearMessagesInvokerHandler.
                AlarmsViewModel.Reset();
            }
            );
        }
        /// <summary>
        /// Метод загружает внешние логики.
        /// </summary>
        private void LoadLogics()
        {
            if (File.Exists(_settings.LogicsViewExecutable))
            {
                // With shell execute, the program starts in its own folder. Disposing the Process
                // object right after the start leaves the launched program running. If the file is
                // missing, nothing is started.
                using (Process logicsViewer = new Process())
                {
                    logicsViewer.StartInfo.WorkingDirectory = Path.GetDirectoryName(_settings.LogicsViewExecutable);
                    logicsViewer.StartInfo.UseShellExecute = true;
                    logicsViewer.StartInfo.FileName = _settings.LogicsViewExecutable;
                    logicsViewer.Start();
                }
            }
        }
        /// <summary>
        /// Метод удаляет все пункты списка следующие за заданным.
        /// </summary>
        private void CutOffAfter<T>(LinkedList<T> source, LinkedListNode<T> afterNode)
        {
            // A node from another list is ignored. Otherwise entries are removed from the tail
            // until the node is last. Example: A,B,C cut after A leaves A.
            if (afterNode.List == source)
            {
                while (source.Last != afterNode)
                {
                    source.RemoveLast();
                }
            }
        }

        private void InitFuncKeyCommands()
        {
            // The commands are created after the project loads, not in the constructor. This is
            // why each one raises a property change below.
            F1Command = GetFuncKeyCommand(Key.F1);
            F2Command = GetFuncKeyCommand(Key.F2);
            F3Command = GetFuncKeyCommand(Key.F3);
            F4Command = GetFuncKeyCommand(Key.F4);
            F5Command = GetFuncKeyCommand(Key.F5);
            F6Command = GetFuncKeyCommand(Key.F6);
            F7Command = GetFuncKeyCommand(Key.F7);
            F8Command = GetFuncKeyCommand(Key.F8);
            F9Command = GetFuncKeyCommand(Key.F9);
            F10Command = GetFuncKeyCommand(Key.F10);
            F11Command = GetFuncKeyCommand(Key.F11);
            F12Command = GetFuncKeyCommand(Key.F12);

            OnPropertyChanged(nameof(F1Command));
            OnPropertyChanged(nameof(F2Command));
            OnPropertyChanged(nameof(F3Command));
            OnPropertyChanged(nameof(F4Command));
            OnPropertyChanged(nameof(F5Command));
            OnPropertyChanged(nameof(F6Command));
            OnPropertyChanged(nameof(F7Command));
            OnPropertyChanged(nameof(F8Command));
            OnPropertyChanged(nameof(F9Command));
            OnPropertyChanged(nameof(F10Command));
            OnPropertyChanged(nameof(F11Command));
            OnPropertyChanged(nameof(F12Command));
        }

        private ICommand GetFuncKeyCommand(Key funcKey)
        {
            // If a key appears more than once, the first binding wins. A key without a binding
            // gives a null command.
            var projectFuncKey = _currentProject.FuncKeys.FirstOrDefault(e => e.KeyValue == funcKey);
            if (projectFuncKey != null)
            {
                return projectFuncKey.ViewModel.ExecuteCommand;
            }
            return null;
        }
    }
}
