using System.Collections.Generic;
using System.Collections.ObjectModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Interface
{
    /// <summary>
    /// Главная модель представления редактора: выделение в дереве проекта и открытые формы.
    /// </summary>
    public interface IEditorMainViewModel
    {
        /// <summary>
        /// Выделенные сущности.
        /// </summary>
        ObservableCollection<BaseViewModel> SelectedEntities { get; }

        /// <summary>
        /// Выделенные группы.
        /// </summary>
        List<BaseViewModel> SelectedGroups { get; }

        /// <summary>
        /// Выделенные элементы (для копирования).
        /// </summary>
        ObservableCollection<BaseViewModel> SelectedItems { get; }

        /// <summary>
        /// Выбранная сущность.
        /// </summary>
        BaseViewModel SelectedEntity { get; set; }

        /// <summary>
        /// Выделяются несколько элементов.
        /// </summary>
        bool IsMultiSelected { get; }

        /// <summary>
        /// Разворачивает дерево проекта до модели представления.
        /// </summary>
        void Expand(BaseViewModel viewModel);

        /// <summary>
        /// Открывает вкладку формы.
        /// </summary>
        void SetOpenedForm(BaseViewModel form);

        /// <summary>
        /// Пересоздаёт модели представления проекта из его модели.
        /// </summary>
        void ReloadProject();
    }
}
