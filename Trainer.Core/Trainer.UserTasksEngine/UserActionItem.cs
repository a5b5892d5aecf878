using System;

namespace Trainer.UserTasksEngine
{
    /// <summary>
    /// Запись журнала задачи: действие оператора или начальное состояние элемента при старте задачи.
    /// </summary>
    public class UserActionItem
    {
        /// <summary>
        /// Новая запись начального состояния элемента.
        /// </summary>
        public static UserActionItem InitAction => new UserActionItem { IsInit = true };

        /// <summary>
        /// Новая запись действия оператора.
        /// </summary>
        public static UserActionItem DefaultAction => new UserActionItem();

        /// <summary>
        /// <c>true</c> — начальное состояние, <c>false</c> — действие оператора.
        /// </summary>
        public bool IsInit { get; private set; }

        /// <summary>
        /// Время записи.
        /// </summary>
        public DateTime Time { get; internal set; }

        /// <summary>
        /// Время задачи (с) на момент записи.
        /// </summary>
        public int TaskTimeSeconds { get; internal set; }

        /// <summary>
        /// Полное имя элемента.
        /// </summary>
        public string ItemFullName { get; internal set; }

        /// <summary>
        /// Имя элемента.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Описание элемента.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Текст сообщения.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Задаёт имя, описание элемента и текст сообщения.
        /// </summary>
        public UserActionItem ApplyMessage(string name, string description, string message)
        {
            Name = name;
            Description = description;
            Message = message;
            return this;
        }
    }
}
