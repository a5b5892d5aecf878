using System;
using System.Collections.Generic;

namespace Trainer.UserTasksEngine
{
    /// <summary>
    /// Задача пользователя: время начала, время задачи и журнал действий.
    /// </summary>
    public class UserTask
    {
        private readonly List<UserActionItem> _actions = new List<UserActionItem>();

        /// <summary>
        /// Время начала задачи.
        /// </summary>
        public DateTime Started { get; } = DateTime.Now;

        /// <summary>
        /// Время задачи (с), записываемое внешней системой.
        /// </summary>
        public int TimeSeconds { get; set; }

        /// <summary>
        /// Копия журнала действий задачи.
        /// </summary>
        public IReadOnlyList<UserActionItem> Actions
        {
            get
            {
                lock (_actions)
                {
                    return _actions.ToArray();
                }
            }
        }

        internal void Add(UserActionItem action)
        {
            lock (_actions)
            {
                _actions.Add(action);
            }
        }
    }
}
