using System;

namespace Trainer.UserTasksEngine.AmbientContext
{
    /// <summary>
    /// Текущая задача пользователя, общая для всего приложения.
    /// </summary>
    public sealed class TasksContext
    {
        public static TasksContext Instance { get; } = new TasksContext();

        private TasksContext()
        {
        }

        /// <summary>
        /// Текущая задача или <c>null</c>, если задача не выполняется.
        /// </summary>
        public UserTask CurrentTask { get; private set; }

        /// <summary>
        /// Возникает при начале новой задачи.
        /// </summary>
        public event EventHandler<UserTask> TaskStarted;

        /// <summary>
        /// Возникает при записи действия; отправитель — задача, в журнал которой записано действие.
        /// </summary>
        public event EventHandler<UserActionItem> UserActionAdded;

        /// <summary>
        /// Начинает новую задачу.
        /// </summary>
        public void Start()
        {
            UserTask task = new UserTask();
            CurrentTask = task;
            TaskStarted?.Invoke(this, task);
        }

        /// <summary>
        /// Завершает текущую задачу: дальнейшие действия не записываются.
        /// </summary>
        public void Stop()
        {
            CurrentTask = null;
        }

        /// <summary>
        /// Записывает действие элемента в журнал текущей задачи; без задачи действие не записывается.
        /// </summary>
        public void AddUserAction(string itemFullName, UserActionItem action)
        {
            UserTask task = CurrentTask;
            if (task == null || action == null)
            {
                return;
            }
            action.ItemFullName = itemFullName;
            action.Time = DateTime.Now;
            action.TaskTimeSeconds = task.TimeSeconds;
            task.Add(action);
            UserActionAdded?.Invoke(task, action);
        }
    }
}
