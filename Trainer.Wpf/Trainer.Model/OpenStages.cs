using System;

namespace Trainer.Model;

/// <summary>
/// Стадия открытия проекта.
/// </summary>
[Flags]
public enum OpenStages
{
    /// <summary>
    /// Ни один.
    /// </summary>
    None = 0,

    /// <summary>
    /// Формы.
    /// </summary>
    Forms = 1,

    /// <summary>
    /// Переменные.
    /// </summary>
    Items = 2,

    /// <summary>
    /// Все.
    /// </summary>
    All = Forms | Items,
};
