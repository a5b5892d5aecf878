/*
 * Keeps a newest-first list of the tasks started in this session and the action list of the
 * selected task, fed by events from the shared tasks context. Both handlers queue their work on
 * the UI dispatcher before touching the bound collections.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Shared.MvvmHelpers;
using Trainer.UserTasksEngine.AmbientContext;

namespace Trainer.UserTasksEngine.ViewModel
{
    /// <summary>
    /// Модель представления журнала операций: задачи сеанса и действия оператора выбранной задачи.
    /// </summary>
    public class UserActionsViewModel : ViewModelBase
    {
        private UserTask _selectedReport;

        /// <summary>
        /// Задачи, начатые за сеанс, последняя сверху.
        /// </summary>
        public ObservableCollection<UserTask> Reports { get; } = new ObservableCollection<UserTask>();

        /// <summary>
        /// Действия выбранной задачи.
        /// </summary>
        public ObservableCollection<UserActionItem> Actions { get; } = new ObservableCollection<UserActionItem>();

        /// <summary>
        /// Выбранная задача.
        /// </summary>
        public UserTask SelectedReport
        {
            get => _selectedReport;
            set
            {
                SetValue(ref _selectedReport, value);
                // The action list is refilled from the newly selected task. A null selection
                // leaves it empty.
                Actions.Clear();
                foreach (UserActionItem action in value?.Actions ?? Array.Empty<UserActionItem>())
                {
                    Actions.Add(action);
                }
            }
        }

        /// <summary>
        /// Подписывается на задачи пользователя и их действия.
        /// </summary>
        public void Run()
        {
            // Removing each handler before adding it means repeated Run calls subscribe only once.
            TasksContext.Instance.TaskStarted -= TaskStartedHandler;
            TasksContext.Instance.TaskStarted += TaskStartedHandler;
            TasksContext.Instance.UserActionAdded -= UserActionAddedHandler;
            TasksContext.Instance.UserActionAdded += UserActionAddedHandler;
            // A task already running when Run is called is shown as if it had just started.
            UserTask task = TasksContext.Instance.CurrentTask;
            if (task != null)
            {
                TaskStartedHandler(this, task);
            }
        }

        private void TaskStartedHandler(object sender, UserTask task)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // The Contains check prevents a duplicate when the same task arrives both from Run
                // and from the event.
                if (!Reports.Contains(task))
                {
                    Reports.Insert(0, task);
                    SelectedReport = task;
                }
            });
        }

        private void UserActionAddedHandler(object sender, UserActionItem action)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Only actions whose sender is the selected task are appended here; actions of
                // other tasks are ignored by this handler.
                if (sender == SelectedReport && !Actions.Contains(action))
                {
                    Actions.Add(action);
                }
            });
        }
    }
}
