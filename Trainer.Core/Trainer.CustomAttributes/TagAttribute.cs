using System;

namespace Trainer.CustomAttributes
{
    /// <summary>
    /// Свойство хранит адрес переменной (тега) на источнике данных.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class TagAttribute : Attribute
    {
    }
}
