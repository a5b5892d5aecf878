using System.ComponentModel;
using System.Runtime.Serialization;

namespace Trainer.Model;

/// <summary>
/// Тип задаваемой команды.
/// </summary>
[System.Serializable]
public enum CustomCommand
{
    /// <summary>
    /// Не задано.
    /// </summary>
    [EnumMember]
    [Description("Не задано")]
    None,

    /// <summary>
    /// Переход на форму.
    /// </summary>
    [EnumMember]
    [Description("Переход на форму")]
    TransitionToForm,

    /// <summary>
    /// Отображение окна контрольной панели, по умолчанию используется для отображения контрольных панелей.
    /// </summary>
    [EnumMember]
    [Description("Открыть панельку")]
    ShowControlWindow,

    /// <summary>
    /// Подтверждение всех тревог на форме.
    /// </summary>
    [EnumMember]
    [Description("Подтвердить тревоги формы")]
    AckTheForm,

    /// <summary>
    /// Предыдущая форма в иерархии истории достпуа.
    /// </summary>
    [EnumMember]
    [Description("Предыдущая форма в истории")]
    BackwardToForm,

    /// <summary>
    /// Последующая форма в иерархии истории достпуа.
    /// </summary>
    [EnumMember]
    [Description("Следующая форма в истории")]
    ForwardToForm,

    /// <summary>
    /// Последующая форма в иерархии исходных форм.
    /// </summary>
    [EnumMember]
    [Description("Следующая форма")]
    NextToForm,

    /// <summary>
    /// Предыдущая форма в иерархии исходных форм.
    /// </summary>
    [EnumMember]
    [Description("Предыдущая форма")]
    PreviousToForm,

    /// <summary>
    /// Смена положения ручной запорной арматуры, по умолчанию используется в качестве команды кнопок ручной запорной арматуры.
    /// </summary>
    [EnumMember]
    [Description("Смена статуса ручной запорной арматуры")]
    ChangeStatusManualValve,

    /// <summary>
    /// Подтверждение всех тревог по всем формам.
    /// </summary>
    [EnumMember]
    [Description("Подтвердить все тревоги")]
    AcknowledgeAll,

    /// <summary>
    /// Копирование из одной переменной в другую.
    /// </summary>
    [EnumMember]
    [Description("Копирование из одной переменной в другую")]
    CopyingValueFromOneToAnother,

    /// <summary>
    /// Запись значения в переменную.
    /// </summary>
    [EnumMember]
    [Description("Запись значения в переменную")]
    SettingConstantValueToVariable,

    /// <summary>
    /// Просмотр изображений.
    /// </summary>
    [EnumMember]
    [Description("Просмотр изображений")]
    ViewImage,

    /// <summary>
    /// Переход на форму, с которой возникла сигнализация.
    /// </summary>
    [EnumMember]
    [Description("Переход на связанную форму")]
    ToAssociatedForm,

    /// <summary>
    /// Установка бинарного состояния.
    /// </summary>
    [EnumMember]
    [Description("Бинарное переключение")]
    BinarySwitch,

    /// <summary>
    /// Отображение панели журнала тревог.
    /// </summary>
    [EnumMember]
    [Description("Показать панель журнала тревог")]
    ShowAlarms,

    /// <summary>
    /// Закрыть форму.
    /// </summary>
    [EnumMember]
    [Description("Закрыть форму")]
    CloseWindowForm,
}
