using System;
using System.Collections.Generic;
using System.IO;

namespace Trainer.Model.Item.ViewModel
{
    /// <summary>
    /// Операции с моделью элемента. Здесь модели нет (дизайнерские модели представления);
    /// <see cref="FormItemViewModel"/> и элементы библиотеки переопределяют их.
    /// </summary>
    public partial class BaseFormItemViewModel
    {
        /// <summary>
        /// Создаёт в каталоге формы новый элемент того же вида.
        /// </summary>
        /// <param name="formFileName">Полный путь к файлу формы.</param>
        /// <param name="itemName">Имя файла элемента («Имя.item»).</param>
        public virtual ModelFormItem NewItem(string formFileName, string itemName) =>
            throw new NotSupportedException($"{GetType().Name}: вид элемента не задан.");

        /// <summary>
        /// Сохраняет элемент в его файл.
        /// </summary>
        public virtual void Save() => throw new NotSupportedException($"{GetType().Name}: нет модели для сохранения.");

        /// <summary>
        /// Сохраняет элемент в каталог формы <paramref name="formFileName"/>.
        /// </summary>
        public virtual void Save(string formFileName) => Save();

        /// <summary>
        /// Переименовывает элемент.
        /// </summary>
        /// <param name="itemName">Новое имя файла элемента («Имя.item»).</param>
        public virtual void Rename(string itemName) => Name = Path.GetFileNameWithoutExtension(itemName);

        /// <summary>
        /// Добавляет модель элемента в список моделей формы или группы.
        /// </summary>
        public virtual void AddModelTo(List<ModelFormItem> items) =>
            throw new NotSupportedException($"{GetType().Name}: нет модели элемента.");

        /// <summary>
        /// Убирает модель элемента из списка моделей формы или группы.
        /// </summary>
        public virtual void RemoveModelFrom(List<ModelFormItem> items) =>
            throw new NotSupportedException($"{GetType().Name}: нет модели элемента.");
    }
}
