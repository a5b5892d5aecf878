/*
 * Drives a one-form trainer viewer window. At construction it picks a project file, either from
 * saved settings or from a file dialog, and loads it asynchronously. It then shows one non-window
 * form at a time and exposes commands for navigation, alarm pages, bottom panels and function
 * keys. Navigation requests from forms arrive through a weak event bus whose handler delegates
 * point back into this class. Each in-frame jump updates a linked-list history with a cursor node
 * and saves the form name into viewer settings. Window-type forms open as separate windows and
 * stay out of the history.
 */
using WelraDor.CurrentTrends.Component.Wpf.Views;
using Shared.CustomProgress.ViewModel;
using Shared.MvvmHelpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.CustomEventArgs;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;
using Trainer.InputDialogs.StandartDialogs;
using Trainer.Model;
using Trainer.Model.Form;
using Trainer.Model.Form.Interface;
using Trainer.Model.Form.ViewModel;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Project;
using Trainer.Model.Project.Interface;
using Trainer.Model.ViewModel;
using Trainer.Settings;
using Trainer.Settings.Common;
using Trainer.UserTasksEngine.ViewModel;
using Trainer.UserTasksEngine.Views;
using DataAccess.Service;

namespace Trainer.App.OneForm;

public sealed class SecondaryViewModel : ViewModelBase
{
   /// <summary>
   /// Settings are loaded once per instance. Every navigation then changes this same object and
   /// writes it back, so the saved project path, start form and last shown form all live in it.
   /// </summary>
   private readonly TrainerViewerSettings _settings = TrainerViewerSettings.Open();
   /// <summary>
   /// Back/forward history of in-frame forms. A new jump inserts its form after the cursor node and
   /// discards every later node, like a browser history. Backward and Forward only move the cursor.
   /// </summary>
   private readonly LinkedList<BaseFormViewModel> _movementHistory = new();

   /// <summary>
   /// Loaded project model. The view model built from it is kept in _currentProjectViewModel, but
   /// the model itself is still read for function-key lookup and control initialisation.
   /// </summary>
   private ModelProject _currentProject;
   private IProjectViewModel _currentProjectViewModel;
   private AlarmsViewModel _alarmsViewModel;
   private UserActionsViewModel _userActionsViewModel;
   private BaseFormViewModel _currentForm;
   private DateTime _currentTime = DateTime.Now;
   /// <summary>
   /// Cursor into _movementHistory. It stays null until project loading places the first form into
   /// the history, and while it is null both history commands are disabled.
   /// </summary>
   private LinkedListNode<BaseFormViewModel> _currentFormInMovementHistory;
   /// <summary>
   /// The panel commands keep the three bottom-panel flags mutually exclusive. Panel 1 is visible
   /// at start, and switching to panel 2 or to the alarm panel turns it off.
   /// </summary>
   private bool _isVisibleBottomPanel1 = true;
   private bool _isVisibleBottomPanel2;
   private bool _isVisibleBottomPanelAlarm;
   /// <summary>
   /// Created in the constructor and handed to the project view model in OpenProjectAsync. Forms
   /// raise navigation and acknowledgement requests through it, and those requests land in the
   /// handlers assigned below.
   /// </summary>
   private WeakEventsBus _eventsBus;
   /// <summary>
   /// Invoked with the result of ModelProject.OpenAsync, which may be null, before any project view
   /// model is built.
   /// </summary>
   private Action<ModelProject> _serviceContextInitializer;

   /// <summary>
   /// Конструктор.
   /// </summary>
   /// <param name="serviceContextInitializer">Делегат для установки контекста сервисов.</param>
   public SecondaryViewModel(AlarmsViewModel alarmsViewModel, UserActionsViewModel userActionsViewModel, Action<ModelProject> serviceContextInitializer)
   {
      // Progress must exist before OpenProjectAsync passes it to ModelProject.OpenAsync, which
      // reports loading through it.
      Progress = new ProgressViewModel().AddToDirector();
      _alarmsViewModel = alarmsViewModel;
      _userActionsViewModel = userActionsViewModel;
      _serviceContextInitializer = serviceContextInitializer;

      // The handlers are assigned here, before OpenProjectAsync builds the project view model with
      // this bus, so no request can arrive at an empty slot.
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

      // Commands are created before the project loads. Their can-execute predicates read state
      // each time they are queried, so the navigation commands that test CurrentProject and
      // CurrentForm stay disabled until loading completes.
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

      // A saved project path is used only when that file still exists. Otherwise the user picks a
      // file, starting from the saved path. An empty result makes OpenProjectAsync skip loading.
      string projectPath = string.Empty;

      if (!string.IsNullOrEmpty(_settings.Project) && File.Exists(_settings.Project))
         projectPath = _settings.Project;
      else
         projectPath = WindowsDialogs.SelectFileToOpen(_settings.Project, "project", "Файл проекта тренажера (*.project)|*.project", 1);

      // OpenProjectAsync is async void, so the constructor returns at its first await.
      // CurrentProject and CurrentForm remain null until loading finishes; ProjectOpened signals
      // the end.
      OpenProjectAsync(projectPath);
   }

   #region Свойства

   /// <summary>
   /// Текущий проект.
   /// </summary>
   public IProjectViewModel CurrentProject
   {
      get { return _currentProjectViewModel; }
      set { SetValue(ref _currentProjectViewModel, value); }
   }

   /// <summary>
   /// Вид отображения прогресса.
   /// </summary>
   public ProgressViewModel Progress { get; private set; }

   /// <summary>
   /// Представление тревог.
   /// </summary>
   public AlarmsViewModel AlarmsViewModel
   {
      get { return _alarmsViewModel; }
      set { SetValue(ref _alarmsViewModel, value); }
   }

   /// <summary>
   /// Текущая форма.
   /// </summary>
   public BaseFormViewModel CurrentForm
   {
      get { return _currentForm; }
      set
      {
         SetValue(ref _currentForm, value);
         // Keeps the screen selection in TopScreens in step with the shown form: the form's screen
         // is checked by name, and null clears all checks. CurrentProject must already be set,
         // because TopScreens is read without a null check; OpenProjectAsync assigns
         // CurrentProject before any form.
         if (_currentForm != null)
            CurrentProject.TopScreens.CheckScreen(_currentForm.Name);
         else
            CurrentProject.TopScreens.UncheckAllScreens();
      }
   }

   /// <summary>
   /// Текущее время.
   /// </summary>
   public DateTime CurrentTime
   {
      // Refreshed on each tick of the shared one-second pulse timer once OpenProjectAsync
      // subscribes to it.
      get { return _currentTime; }
      set { SetValue(ref _currentTime, value); }
   }

   /// <summary>
   /// Видимый нижний блок 1.
   /// </summary>
   public bool IsVisibleBottomPanel1
   {
      get { return _isVisibleBottomPanel1; }
      set { SetValue(ref _isVisibleBottomPanel1, value); }
   }

   /// <summary>
   /// Видимый нижний блок 2.
   /// </summary>
   public bool IsVisibleBottomPanel2
   {
      get { return _isVisibleBottomPanel2; }
      set { SetValue(ref _isVisibleBottomPanel2, value); }
   }

   /// <summary>
   /// Видимый блок тревог.
   /// </summary>
   public bool IsVisibleBottomPanelAlarm
   {
      get { return _isVisibleBottomPanelAlarm; }
      set { SetValue(ref _isVisibleBottomPanelAlarm, value); }
   }

   /// <summary>
   /// Метод для выполнения закрытия окна.
   /// </summary>
   public Action Close { get; set; }

   /// <summary>
   /// Метод для возращения окна.
   /// </summary>
   public Func<Window> GetWindow { get; set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 1.
   /// </summary>
   public ICommand F1Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 2.
   /// </summary>
   public ICommand F2Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 3.
   /// </summary>
   public ICommand F3Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 4.
   /// </summary>
   public ICommand F4Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 5.
   /// </summary>
   public ICommand F5Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 6.
   /// </summary>
   public ICommand F6Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 7.
   /// </summary>
   public ICommand F7Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 8.
   /// </summary>
   public ICommand F8Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 9.
   /// </summary>
   public ICommand F9Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 10.
   /// </summary>
   public ICommand F10Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 11.
   /// </summary>
   public ICommand F11Command { get; private set; }

   /// <summary>
   /// Команда нажатия на функциональную клавишу 12.
   /// </summary>
   public ICommand F12Command { get; private set; }

   /// <summary>
   /// Принудительное закрытие программы.
   /// </summary>
   public ICommand CloseCommand { get; private set; }

   /// <summary>
   /// Команда перехода на форму.
   /// </summary>
   public ICommand TransitionToFormCommand { get; private set; }

   /// <summary>
   /// Отобразить тренд.
   /// </summary>
   public ICommand ShowTrendCommand { get; private set; }

   /// <summary>
   /// Перейти на список тревог.
   /// </summary>
   public ICommand ShowAlarmsListCommand { get; private set; }

   /// <summary>
   /// Перейти на список входящих тревог.
   /// </summary>
   public ICommand ShowIncomingAlarmsListCommand { get; private set; }

   /// <summary>
   /// Перейти на список неквитированных тревог.
   /// </summary>
   public ICommand ShowUnacknowledgedAlarmsListCommand { get; private set; }

   /// <summary>
   /// Перейти на список квитированных тревог.
   /// </summary>
   public ICommand ShowAcknowledgedAlarmsListCommand { get; private set; }

   /// <summary>
   /// Перейти на список исчезнувших тревог.
   /// </summary>
   public ICommand ShowGoneAlarmsListCommand { get; private set; }

   /// <summary>
   /// Перейти на список отложенных тревог.
   /// </summary>
   public ICommand ShowShelvedAlarmsListCommand { get; private set; }

   /// <summary>
   /// Перейти на список активных тревог.
   /// </summary>
   public ICommand ShowActiveAlarmsListCommand { get; private set; }

   /// <summary>
   /// Перейти на список действий оператора.
   /// </summary>
   public ICommand ShowOperatorActionsListCommand { get; private set; }

   /// <summary>
   /// Перейти на форму тревог.
   /// </summary>
   public ICommand TransitionToAlarmAssociatedFormCommand { get; private set; }

   /// <summary>
   /// Перейти на нижнюю панель 2.
   /// </summary>
   public ICommand GoToBottomPanel2Command { get; private set; }

   /// <summary>
   /// Войти.
   /// </summary>
   public ICommand LoginCommand { get; private set; }

   /// <summary>
   /// Отобразить отчёты.
   /// </summary>
   public ICommand ShowAllReportsCommand { get; private set; }

   /// <summary>
   /// Перейти на форму элемента.
   /// </summary>
   public ICommand TransitionToItemAssociatedFormCommand { get; private set; }

   /// <summary>
   /// Перейти на форму по имени.
   /// </summary>
   public ICommand TransitionToFormByNameCommand { get; private set; }

   /// <summary>
   /// Перейти на левую форму на текущем уровне.
   /// </summary>
   public ICommand TransitionToLeftFormInCurrentLevelCommand { get; private set; }

   /// <summary>
   /// Перейти на форму выше.
   /// </summary>
   public ICommand TransitionToUpFormCommand { get; private set; }

   /// <summary>
   /// Перейти на форму ниже.
   /// </summary>
   public ICommand TransitionToDownFormCommand { get; private set; }

   /// <summary>
   /// Перейти на правую форму на текущем уровне.
   /// </summary>
   public ICommand TransitionToRightFormInCurrentLevelCommand { get; private set; }

   /// <summary>
   /// Перейти на форму назад.
   /// </summary>
   public ICommand BackwardToFormCommand { get; private set; }

   /// <summary>
   /// Перейти на форму вперед.
   /// </summary>
   public ICommand ForwardToFormCommand { get; private set; }

   /// <summary>
   /// Сохранить форму.
   /// </summary>
   public ICommand SaveFormCommand { get; private set; }

   /// <summary>
   /// Отобразить сохранённые формы.
   /// </summary>
   public ICommand ShowSavedFormCommand { get; private set; }

   /// <summary>
   /// Отобразить предустановки экранов.
   /// </summary>
   public ICommand ShowScreenPresetCommand { get; private set; }

   /// <summary>
   /// Сохранить предустановку экранов.
   /// </summary>
   public ICommand SaveScreenPresetCommand { get; private set; }

   /// <summary>
   /// Удалить предустановку экранов.
   /// </summary>
   public ICommand RemoveScreenPresetCommand { get; private set; }

   /// <summary>
   /// Квитировать аварийный звук.
   /// </summary>
   public ICommand AcknowledgeSoundAlarmsCommand { get; private set; }

   /// <summary>
   /// Квитировать экран.
   /// </summary>
   public ICommand AcknowledgeScreenAlarmsCommand { get; private set; }

   /// <summary>
   /// Перейти на нижнюю панель 1.
   /// </summary>
   public ICommand GoToBottomPanel1Command { get; private set; }

   /// <summary>
   /// Заблокировать сообщения.
   /// </summary>
   public ICommand LockMessagesCommand { get; private set; }

   /// <summary>
   /// Разблокировать сообщения.
   /// </summary>
   public ICommand UnlockMessagesCommand { get; private set; }

   /// <summary>
   /// Выход.
   /// </summary>
   public ICommand ExitCommand { get; private set; }

   /// <summary>
   /// Процесс инициализации проекта завершен.
   /// </summary>
   public event EventHandler ProjectOpened;

   #endregion

   #region Методы

   #region Перемещение по формам.

   /// <summary>
   /// Переходит к образу элемента.
   /// </summary>
   /// <param name="itemFullName">Полное имя элемента, к образу которого нужно перейти.</param>
   private void TransitionToItem(string itemFullName)
   {
      // The item is searched for only when the shown form does not already contain it. Repeated
      // requests for an item already on screen change nothing and do not grow the history.
      if (CurrentForm == null || !CurrentForm.ContainsItem(itemFullName))
      {
         // The first form in project order that contains the item wins, window forms included. If
         // no form contains it, the request is ignored.
         IFormViewModel form = CurrentProject.Forms.FirstOrDefault(e => e.ContainsItem(itemFullName));

         if (form != null)
         {
            if (form.IsWindowForm == false)
            {
               CurrentForm = form as BaseFormViewModel;
               // History step shared by every in-frame jump: insert after the cursor, then drop
               // the forward branch. Example: history A-B-C with the cursor on B; jumping to D
               // gives A-B-D-C after AddAfter and A-B-D after CutOffAfter, so Forward is no longer
               // possible.
               _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory, CurrentForm);
               CutOffAfter(_movementHistory, _currentFormInMovementHistory);
               // The shown form's name is saved on every jump, so a debug-mode restart reopens it
               // (see OpenProjectAsync).
               _settings.DebugForm = CurrentForm.Name;
               TrainerViewerSettings.Save(_settings);
            }
            else
            {
               // A window form opens as a separate window, owned by the main window when GetWindow
               // is set. CurrentForm and the history stay unchanged.
               FormWindow.Show(form, GetWindow?.Invoke());
            }
         }
      }
   }

   /// <summary>
   /// Переходит на форму.
   /// </summary>
   /// <param name="formName">Имя формы.</param>
   private void TransitionToForm(string formName)
   {
      // Same flow as TransitionToItem, but it matches by form name. Asking for the form already
      // shown does nothing.
      if (CurrentForm == null || formName != CurrentForm.Name)
      {
         IFormViewModel form = CurrentProject.Forms.FirstOrDefault(e => e.Name == formName);

         if (form != null)
         {
            if (form.IsWindowForm == false)
            {
               CurrentForm = form as BaseFormViewModel;
               _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory, CurrentForm);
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
   /// Перейти на форму назад.
   /// </summary>
   private void BackwardToForm()
   {
      // Only the cursor moves; the history keeps its nodes, so Forward can return to where
      // Backward started. Assigning CurrentForm from the node also updates TopScreens, and the
      // saved debug form is updated too.
      if (_currentFormInMovementHistory != null && _currentFormInMovementHistory.Previous != null)
      {
         _currentFormInMovementHistory = _currentFormInMovementHistory.Previous;

         CurrentForm = _currentFormInMovementHistory.Value;
         _settings.DebugForm = CurrentForm.Name;
         TrainerViewerSettings.Save(_settings);
      }
   }

   /// <summary>
   /// Перейти на форму вперед.
   /// </summary>
   private void ForwardToForm()
   {
      // Mirror of BackwardToForm that moves toward the later node and leaves the list intact.
      if (_currentFormInMovementHistory != null && _currentFormInMovementHistory.Next != null)
      {
         _currentFormInMovementHistory = _currentFormInMovementHistory.Next;

         CurrentForm = _currentFormInMovementHistory.Value;
         _settings.DebugForm = CurrentForm.Name;
         TrainerViewerSettings.Save(_settings);
      }
   }

   #endregion

   #region Команды

   #region CloseCommand

   private bool CanExecuteCloseCommand(object arg) => true;

   private void ExecuteCloseCommand(object obj) => Close?.Invoke();

   #endregion

   #region TransitionToFormCommand

   /// <summary>
   /// Enabled only when the parameter is a non-empty string, which is used as the target form name.
   /// </summary>
   private bool CanExecuteTransitionToFormCommand(object arg) => arg is string formName && !string.IsNullOrEmpty(formName);

   private void ExecuteTransitionToFormCommand(object obj)
   {
      // Routed through the bus handler with a null sender, so command requests and bus requests
      // take the same path into TransitionToForm.
      if (obj is string formName)
         TransitionToFormEventHandler(null, new TransitionToFormEventArgs(formName));
   }

   #endregion

   #region ShowTrendCommand

   private bool CanExecuteShowTrendCommand(object arg) => true;

   /// <summary>
   /// GetWindow is invoked here without a null check, so it must be assigned before this command
   /// runs.
   /// </summary>
   private void ExecuteShowTrendCommand(object obj) => CurrentTrendsWindow.Show(GetWindow());

   #endregion

   #region ShowAlarmsListCommand

   private bool CanShowAlarmsList(object arg) => IsVisibleBottomPanel1;

   private void ShowAlarmsList(object obj)
   {
      // Switches only from panel 1 to the alarm panel. From panel 2 it does nothing, so
      // GoToBottomPanel1 has to run first.
      if (IsVisibleBottomPanel1)
      {
         IsVisibleBottomPanel1 = false;
         IsVisibleBottomPanelAlarm = true;

         // The first opening shows the basic unacknowledged page. After that, whichever page was
         // last chosen is kept.
         if (AlarmsViewModel.CurrentPage == AlarmsListPage.None)
            AlarmsViewModel.CurrentPage = AlarmsListPage.UnacknowledgedBasic;
      }
   }

   #endregion

   #region ShowIncomingAlarmsListCommand

   /// <summary>
   /// These page commands work from any panel. They only need an alarms view model, and they change
   /// its page without touching panel visibility.
   /// </summary>
   private bool CanShowIncomingAlarmsList(object arg) => AlarmsViewModel != null;

   private void ShowIncomingAlarmsList(object obj)
   {
      if (AlarmsViewModel != null)
         AlarmsViewModel.CurrentPage = AlarmsListPage.Incoming;
   }

   #endregion

   #region ShowUnacknowledgedAlarmsListCommand

   private bool CanShowUnacknowledgedAlarmsList(object arg) => AlarmsViewModel != null;

   private void ShowUnacknowledgedAlarmsList(object obj)
   {
      if (AlarmsViewModel != null)
         AlarmsViewModel.CurrentPage = AlarmsListPage.UnacknowledgedBasic;
   }

   #endregion

   #region ShowAcknowledgedAlarmsListCommand

   private bool CanShowAcknowledgedAlarmsList(object arg) => AlarmsViewModel != null;

   private void ShowAcknowledgedAlarmsList(Object obj)
   {
      if (AlarmsViewModel != null)
         AlarmsViewModel.CurrentPage = AlarmsListPage.Acknowledged;
   }

   #endregion

   #region ShowGoneAlarmsListCommand

   private bool CanShowGoneAlarmsList(object arg) => AlarmsViewModel != null;

   private void ShowGoneAlarmsList(Object obj)
   {
      if (AlarmsViewModel != null)
         AlarmsViewModel.CurrentPage = AlarmsListPage.Gone;
   }

   #endregion

   #region ShowShelvedAlarmsListCommand

   private bool CanShowShelvedAlarmsList(object arg) => AlarmsViewModel != null;

   private void ShowShelvedAlarmsList(Object obj)
   {
      if (AlarmsViewModel != null)
         AlarmsViewModel.CurrentPage = AlarmsListPage.Shelved;
   }

   #endregion

   #region ShowActiveAlarmsListCommand

   private bool CanShowActiveAlarmsList(object arg) => AlarmsViewModel != null;

   private void ShowActiveAlarmsList(object obj)
   {
      if (AlarmsViewModel != null)
         AlarmsViewModel.CurrentPage = AlarmsListPage.Active;
   }

   #endregion

   #region ShowOperatorActionsListCommand

   private bool CanShowOperatorActionsList(object arg) => AlarmsViewModel != null;

   private void ShowOperatorActionsList(object obj)
   {
      if (AlarmsViewModel != null)
         AlarmsViewModel.CurrentPage = AlarmsListPage.OperatorActions;
   }

   #endregion

   #region TransitionToAlarmAssociatedFormCommand

   /// <summary>
   /// This predicate reads AlarmsViewModel without the null check the page commands use, so the
   /// alarms view model given to the constructor must be non-null.
   /// </summary>
   private bool CanTransitionToAlarmAssociatedForm(object arg) => AlarmsViewModel.HighPriorityAlarm != null;

   private void TransitionToAlarmAssociatedForm(object obj)
   {
      // Jumps to the form holding the item of the highest-priority alarm. An alarm without an item
      // name leads nowhere.
      if (AlarmsViewModel.HighPriorityAlarm != null && !string.IsNullOrEmpty(AlarmsViewModel.HighPriorityAlarm.ItemFullName))
         TransitionToItem(AlarmsViewModel.HighPriorityAlarm.ItemFullName);
   }

   #endregion

   #region GoToBottomPanel2Command

   private bool CanGoToBottomPanel2(object arg) => IsVisibleBottomPanel1;

   private void GoToBottomPanel2(object obj)
   {
      // Panel 2 is reachable only from panel 1.
      if (IsVisibleBottomPanel1)
      {
         IsVisibleBottomPanel1 = false;
         IsVisibleBottomPanel2 = true;
      }
   }

   #endregion

   #region LoginCommand

   private bool CanLogin(object arg) => false;

   private void Login(object obj)
   {
   }

   #endregion

   #region ShowAllReportsCommand

   private bool CanShowAllReports(object arg) => true;

   /// <summary>
   /// Shows a modal dialog over the user-actions view model given to the constructor, and returns
   /// only when the dialog closes.
   /// </summary>
   private void ShowAllReports(object obj) => UserActionsWindow.ShowDialog(_userActionsViewModel);


   #endregion

   #region TransitionToItemAssociatedFormCommand

   private bool CanTransitionToItemAssociatedForm(object arg) => false;

   private void TransitionToItemAssociatedForm(object obj)
   {
   }

   #endregion

   #region TransitionToFormByNameCommand

   private bool CanTransitionToFormByName(object arg) => false;

   private void TransitionToFormByName(object obj)
   {
   }

   #endregion

   #region TransitionToLeftFormInCurrentLevelCommand

   /// <summary>
   /// Each of the four neighbour commands asks TopScreens for the screen next to the current form's
   /// name, and is enabled only when such a screen exists. The jump itself goes through
   /// TransitionToForm, so it is recorded in the history.
   /// </summary>
   private bool CanTransitionToLeftFormInCurrentLevel(object arg) => CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetLeftScreen(CurrentForm.Name) != null;

   private void TransitionToLeftFormInCurrentLevel(object obj)
   {
      if (CurrentProject != null && CurrentForm != null)
      {
         IBaseScreenViewModel screen = CurrentProject.TopScreens.GetLeftScreen(CurrentForm.Name);

         if (screen != null)
            TransitionToForm(screen.FormName);
      }
   }

   #endregion

   #region TransitionToUpFormCommand

   private bool CanTransitionToUpForm(object arg) => CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetUpScreen(CurrentForm.Name) != null;

   private void TransitionToUpForm(object obj)
   {
      if (CurrentProject != null && CurrentForm != null)
      {
         IBaseScreenViewModel screen = CurrentProject.TopScreens.GetUpScreen(CurrentForm.Name);

         if (screen != null)
            TransitionToForm(screen.FormName);
      }
   }

   #endregion

   #region TransitionToDownFormCommand

   private bool CanTransitionToDownForm(object arg) => CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetDownScreen(CurrentForm.Name) != null;

   private void TransitionToDownForm(object obj)
   {
      if (CurrentProject != null && CurrentForm != null)
      {
         IBaseScreenViewModel screen = CurrentProject.TopScreens.GetDownScreen(CurrentForm.Name);

         if (screen != null)
            TransitionToForm(screen.FormName);
      }
   }

   #endregion

   #region TransitionToRightFormInCurrentLevelCommand

   private bool CanTransitionToRightFormInCurrentLevel(object arg) => CurrentProject != null && CurrentForm != null && CurrentProject.TopScreens.GetRightScreen(CurrentForm.Name) != null;

   private void TransitionToRightFormInCurrentLevel(object obj)
   {
      if (CurrentProject != null && CurrentForm != null)
      {
         IBaseScreenViewModel screen = CurrentProject.TopScreens.GetRightScreen(CurrentForm.Name);
         if (screen != null)
            TransitionToForm(screen.FormName);
      }
   }

   #endregion

   #region BackwardToFormCommand

   /// <summary>
   /// Same condition as the guard inside BackwardToForm, so the button state matches what execution
   /// would do.
   /// </summary>
   private bool CanBackwardToForm(object arg) => _currentFormInMovementHistory != null && _currentFormInMovementHistory.Previous != null;

   private void BackwardToForm(object obj) => BackwardToForm();

   #endregion

   #region ForwardToFormCommand

   /// <summary>
   /// Same condition as the guard inside ForwardToForm.
   /// </summary>
   private bool CanForwardToForm(object arg) => _currentFormInMovementHistory != null && _currentFormInMovementHistory.Next != null;

   private void ForwardToForm(object obj) => ForwardToForm();

   #endregion

   #region SaveFormCommand

   private bool CanSaveForm(object arg) => false;

   private void SaveForm(object obj)
   {
   }

   #endregion

   #region ShowSavedFormCommand

   private bool CanShowSavedForm(object arg) => false;

   private void ShowSavedForm(object obj)
   {
   }

   #endregion

   #region ShowScreenPresetCommand

   private bool CanShowScreenPreset(object arg) => false;

   private void ShowScreenPreset(object obj)
   {
   }

   #endregion

   #region SaveScreenPresetCommand

   private bool CanSaveScreenPreset(object arg) => false;

   private void SaveScreenPreset(object obj)
   {
   }

   #endregion

   #region RemoveScreenPresetCommand

   private bool CanRemoveScreenPreset(object arg) => false;

   private void RemoveScreenPreset(object obj)
   {
   }

   #endregion

   #region AcknowledgeSoundAlarmsCommand

   private bool CanAcknowledgeSoundAlarms(object arg) => false;

   private void AcknowledgeSoundAlarms(object obj)
   {
   }

   #endregion

   #region AcknowledgeScreenAlarmsCommand

   private bool CanAcknowledgeScreenAlarms(object arg)
   {
      // With the alarm panel visible, both availability and action are delegated to the alarm page
      // acknowledgement. Otherwise any shown form can acknowledge its own alarms.
      return IsVisibleBottomPanelAlarm ? AlarmsViewModel.AcknowledgePageCommand.CanExecute(arg) : CurrentForm != null;
   }

   private void AcknowledgeScreenAlarms(object obj)
   {
      if (IsVisibleBottomPanelAlarm)
         AlarmsViewModel.AcknowledgePage();
      else if (CurrentForm != null)
         CurrentForm.Acknowledge();
   }

   #endregion

   #region GoToBottomPanel1Command

   /// <summary>
   /// Returns to panel 1 from either of the other panels. All three flags are set explicitly, so
   /// only panel 1 stays visible.
   /// </summary>
   private bool CanGoToBottomPanel1(object arg) => IsVisibleBottomPanel2 || IsVisibleBottomPanelAlarm;

   private void GoToBottomPanel1(object obj)
   {
      if (IsVisibleBottomPanel2 || IsVisibleBottomPanelAlarm)
      {
         IsVisibleBottomPanelAlarm = false;
         IsVisibleBottomPanel2 = false;
         IsVisibleBottomPanel1 = true;
      }
   }

   #endregion

   #region LockMessagesCommand

   private bool CanLockMessages(object arg) => false;

   private void LockMessages(object obj)
   {
   }

   #endregion

   #region UnlockMessagesCommand

   private bool CanUnlockMessages(object arg) => false;

   private void UnlockMessages(object obj)
   {
   }

   #endregion

   #region ExitCommand

   private bool CanExit(object arg) => true;

   /// <summary>
   /// Same action as CloseCommand: closing is left to the delegate the window assigned to Close,
   /// and nothing happens while Close is null.
   /// </summary>
   private void Exit(object obj) => Close?.Invoke();

   #endregion

   #endregion

   #region Обработка событий

   private void FormCloseTabEventHandler(object sender, EventArgs args)
   {
   }

   private void OpenTabFormEventHandler(object sender, EventArgs args)
   {
   }

   /// <summary>
   /// The handlers below are the targets of the event bus. Form and item requests from the bus run
   /// the same transitions as the commands, including history and settings updates.
   /// </summary>
   private void TransitionToFormEventHandler(object sender, TransitionToFormEventArgs args)
   {
      TransitionToForm(args.FormName);
   }

   private void TransitionToItemEventHandler(object sender, TransitionToItemEventArgs args)
   {
      TransitionToItem(args.ItemFullName);
   }

   private void TransitionToAlarmsEventHandler(object sender, TransitionToAlarmsEventArgs args)
   {
   }

   private void BackwardToFormEventHandler(object sender, EventArgs args)
   {
      BackwardToForm();
   }

   private void ForwardToFormEventHandler(object sender, EventArgs args)
   {
      ForwardToForm();
   }

   private void PreviousToFormEventHandler(object sender, EventArgs args)
   {
      // Steps through the non-window forms in project order, not through the history. Example:
      // with NoWindowForms A, B, C and B shown, index 1 moves to A; with A shown, index 0 does
      // nothing.
      int index = CurrentProject.NoWindowForms.IndexOf(CurrentForm);

      if (index < 0)
      {
         // Reached when the shown form is not in the list, for example when no form is shown. It
         // falls back to the first non-window form and puts it at the head of the history without
         // trimming.
         CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault() as BaseFormViewModel;

         _currentFormInMovementHistory = _movementHistory.AddFirst(CurrentForm);
         _settings.DebugForm = CurrentForm.Name;
         TrainerViewerSettings.Save(_settings);
      }
      else if (index > 0)
      {
         CurrentForm = CurrentProject.NoWindowForms[index - 1] as BaseFormViewModel;

         // The step is recorded like any other jump, so in the example Backward afterwards returns
         // to B.
         _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory, CurrentForm);
         CutOffAfter(_movementHistory, _currentFormInMovementHistory);
         _settings.DebugForm = CurrentForm.Name;
         TrainerViewerSettings.Save(_settings);
      }
   }

   private void NextToFormEventHandler(object sender, EventArgs args)
   {
      // Same as PreviousToFormEventHandler but toward the next form. With A, B, C and B shown,
      // index 1 is less than 2, so it moves to C; with C shown, index 2 is the last and nothing
      // happens.
      int index = CurrentProject.NoWindowForms.IndexOf(CurrentForm);

      if (index < 0)
      {
         CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault() as BaseFormViewModel;

         _currentFormInMovementHistory = _movementHistory.AddFirst(CurrentForm);
         _settings.DebugForm = CurrentForm.Name;
         TrainerViewerSettings.Save(_settings);
      }
      else if (index < CurrentProject.NoWindowForms.Count - 1)
      {
         CurrentForm = CurrentProject.NoWindowForms[index + 1] as BaseFormViewModel;

         _currentFormInMovementHistory = _movementHistory.AddAfter(_currentFormInMovementHistory, CurrentForm);
         CutOffAfter(_movementHistory, _currentFormInMovementHistory);
         _settings.DebugForm = CurrentForm.Name;
         TrainerViewerSettings.Save(_settings);
      }
   }

   private void AcknowledgeAllEventHandler(object sender, EventArgs args)
   {
      // Acknowledges only the current alarm page, and only when view models run inside the viewer.
      if (BaseViewModel.UsedInViewer && AlarmsViewModel != null)
      {
         AlarmsViewModel.AcknowledgePage();
      }
   }

   private void ToAssociatedFormEventHandler(object sender, EventArgs args)
   {
      // The target comes from the active faceplate window, not from the shown form. When its
      // DataContext is a control-process view model with an item name, that item decides which
      // form to jump to.
      Window faceplateWindow = FaceplateWindowSlot.GetActiveFaceplate();

      if (faceplateWindow != null)
      {
         BaseControlProcessViewModel viewModel = faceplateWindow.DataContext as BaseControlProcessViewModel;

         if (viewModel != null && !string.IsNullOrEmpty(viewModel.ItemFullName))
         {
            TransitionToItem(viewModel.ItemFullName);
         }
      }
   }

   private void OneSecondPulseTimer_Elapsed(object sender, ElapsedEventArgs e)
   {
      // Refreshes the displayed clock on each tick of the shared pulse timer.
      CurrentTime = DateTime.Now;
   }

   private void ModelPreparationFlagBinding_ValueReaded(object sender, ValueReadedEventArgs args)
   {
      // A read value of 1 on the model-preparation flag resets every item in the project through
      // Stop. Other values are ignored, and the reset runs again on each read that returns 1.
      if (args.ToInt() == 1)
         Stop();
   }

   #endregion
      
   /// <summary>
   /// Открывает проект асинхронно.
   /// </summary>
   /// <param name="filePath">Путь к файлу текущего проекта.</param>
   private async void OpenProjectAsync(string filePath)
   {
      // An empty path, such as a cancelled dialog, skips loading and leaves CurrentProject null.
      // The later blocks then do nothing except subscribe to the timer and raise ProjectOpened, so
      // listeners must check CurrentProject.
      if (!string.IsNullOrEmpty(filePath))
      {
         // The project directory is set globally from the file's folder before the project is
         // opened.
         CommonSettings.ProjectDirectory = Path.GetDirectoryName(filePath);
         _currentProject = await ModelProject.OpenAsync(filePath, Progress, OpenStages.All);

         // Called even when OpenAsync produced null, so the initializer receives whatever the load
         // returned.
         _serviceContextInitializer?.Invoke(_currentProject);

         if (_currentProject != null)
         {
            // The path is written back only when it changed, as after a pick from the dialog.
            if (_settings.Project != filePath)
            {
               _settings.Project = filePath;
               TrainerViewerSettings.Save(_settings);
            }

            // Building the view model with the event bus connects the forms' navigation requests
            // to the handlers assigned in the constructor.
            CurrentProject = _currentProject.GetViewModel(_eventsBus);

            // Distinct non-empty descriptions of non-window forms become the location choices in
            // the alarm user filters. Example: descriptions "Unit 1", "", "Unit 1", "Unit 2" give
            // "Unit 1" and "Unit 2".
            var locations = CurrentProject.NoWindowForms
               .Where(form => !string.IsNullOrEmpty(form.Description))
               .Select(form => form.Description)
               .Distinct();

            AlarmsViewModel.SetUserFilters.SetLocations(locations);
         }
      }

      if (CurrentProject != null)
      {
         // Start form choice: in debug mode the last shown form saved in DebugForm wins, otherwise
         // the configured StartForm is used. Both searches look only at non-window forms, by name.
         if (_settings.DebugMode && !string.IsNullOrEmpty(_settings.DebugForm))
            CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault(e => e.Name == _settings.DebugForm) as BaseFormViewModel;
         else if (!string.IsNullOrEmpty(_settings.StartForm))
            CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault(e => e.Name == _settings.StartForm) as BaseFormViewModel;

         // If no start form was found, the first non-window form is used and saved as DebugForm.
         // When every form is a window form, CurrentForm stays null and the history stays empty.
         if (CurrentForm == null && CurrentProject.Forms.Count > 0)
         {
            CurrentForm = CurrentProject.NoWindowForms.FirstOrDefault() as BaseFormViewModel;
            if (CurrentForm != null)
            {
               _settings.DebugForm = CurrentForm.Name;
               TrainerViewerSettings.Save(_settings);
            }
         }

         // The starting form becomes the first history node. Until this point the cursor is null.
         if (CurrentForm != null)
            _currentFormInMovementHistory = _movementHistory.AddFirst(CurrentForm);

         // Function-key commands read _currentProject.FuncKeys, so they can only be built after
         // loading.
         InitFuncKeyCommands();

         // Every canvas item on every form that has a control-process view model receives the same
         // project function-key table.
         foreach (var form in CurrentProject.Forms)
         {
            foreach (IFormItemViewModel item in form.CanvasItems)
               if (item.ControlProcessViewModel != null)
                  item.ControlProcessViewModel.InitFuncKeyCommands(_currentProject.FuncKeys);
         }
      }

      // When the project defines a model-preparation flag, its binding is registered for reading
      // with the system data access provider. Each value read from it is then passed to
      // ModelPreparationFlagBinding_ValueReaded.
      if (CurrentProject != null && CurrentProject.ModelPreparationFlagBinding.IsSet)
      {
         ServiceContext.SystemDataAccessProvider.AddReadBinding(CurrentProject.ModelPreparationFlagBinding.CurrentBinding);
         CurrentProject.ModelPreparationFlagBinding.ValueReaded += ModelPreparationFlagBinding_ValueReaded;
      }

      // The pulse timer is shared static state on BaseViewModel. It is used only when it exists,
      // and it drives CurrentTime.
      if (BaseViewModel.OneSecondPulseTimer != null)
         BaseViewModel.OneSecondPulseTimer.Elapsed += OneSecondPulseTimer_Elapsed;

      // Raised on every path, including when no project was loaded.
      ProjectOpened?.Invoke(this, EventArgs.Empty);
   }

   private void Stop()
   {
      // Dispatcher.Invoke runs the reset on the window's UI thread and blocks the caller until it
      // completes. GetWindow must be set.
      GetWindow().Dispatcher.Invoke(() =>
      {
         if (CurrentProject != null)
         {
            foreach (var form in CurrentProject.Forms)
            {
               foreach (var item in form.CanvasItems)
               {
                  // Both the canvas item and its control-process view model are reset, for every
                  // item on every form, not just the shown one.
                  item.ResetState();
                  if (item.ControlProcessViewModel != null)
                     item.ControlProcessViewModel.ResetState();
               }
            }
         }
      });
   }

   /// <summary>
   /// Отрезает все, что идет после указанного узла.
   /// </summary>
   private void CutOffAfter<T>(LinkedList<T> source, LinkedListNode<T> afterNode)
   {
      // Does nothing for a node from another list. Otherwise it removes tail nodes until the given
      // node is last. Example: A-B-D-C with afterNode D removes C and leaves A-B-D.
      if (afterNode.List == source)
         while (source.Last != afterNode)
            source.RemoveLast();
   }

   /// <summary>
   /// Инициализация команд на функциональных клавишах.
   /// </summary>
   private void InitFuncKeyCommands()
   {
      // Every function-key property is replaced on each call. A key with no mapping in the project
      // gets null, which leaves it unbound.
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

      // The F-key properties have plain private setters with no change notification. Bindings
      // learn of the new commands only through these explicit notifications.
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

   /// <summary>
   /// Возвращает команду по клавише.
   /// </summary>
   private ICommand GetFuncKeyCommand(Key funcKey)
   {
      // The first FuncKey whose KeyValue matches wins, and its view model's ExecuteCommand is
      // returned as is.
      FuncKey projectFuncKey = _currentProject.FuncKeys.FirstOrDefault(e => e.KeyValue == funcKey);

      if (projectFuncKey != null)
         return projectFuncKey.ViewModel.ExecuteCommand;

      return null;
   }

   #endregion
}
