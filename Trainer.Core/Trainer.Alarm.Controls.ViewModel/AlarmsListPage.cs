namespace Trainer.Alarm.Controls.ViewModel
{
    /// <summary>
    /// Страница панели сообщений.
    /// </summary>
    public enum AlarmsListPage
    {
        /// <summary>Страница не выбрана.</summary>
        None,
        /// <summary>Новые сообщения.</summary>
        Incoming,
        /// <summary>Неквитированные сообщения.</summary>
        UnacknowledgedBasic,
        /// <summary>Квитированные сообщения.</summary>
        Acknowledged,
        /// <summary>Ушедшие сообщения.</summary>
        Gone,
        /// <summary>Отложенные сообщения.</summary>
        Shelved,
        /// <summary>Активные сообщения.</summary>
        Active,
        /// <summary>Действия оператора.</summary>
        OperatorActions
    }
}
