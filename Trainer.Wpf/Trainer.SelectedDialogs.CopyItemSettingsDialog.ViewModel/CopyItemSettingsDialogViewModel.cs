/*
 * Lets the user choose which settings of a source item to copy and which items in the project
 * receive them. Each selectable setting is a reflected member of the source, paired with its
 * spreadsheet column attribute. Any change to a setting row, to the same-type flag or to the name
 * filter rebuilds the tree of forms and candidate items. The save command only closes the window.
 * Show copies the values into the checked items once the dialog returns true, and then asks the
 * editor to reload the project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using Shared.MvvmHelpers;
using Shared.Reflection.Helpers;

using Trainer.CustomAttributes;
using Trainer.Model.Form.Interface;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.ViewModel;
using Trainer.SelectedDialogs.CopyItemSettingsDialog.View;
using Trainer.SelectedDialogs.SelectedItemDialog.ViewModel;

namespace Trainer.SelectedDialogs.CopyItemSettingsDialog.ViewModel
{
    /// <summary>
    /// Диалог копирования выбранных настроек элемента в другие элементы проекта.
    /// </summary>
    public sealed class CopyItemSettingsDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// The forms of this project are scanned again on every rebuild.
        /// </summary>
        private readonly BaseViewModel _project;
        private bool _isSameType = true;
        private string _filterByName = string.Empty;

        /// <summary>
        /// Элемент-источник настроек.
        /// </summary>
        public IFormItemViewModel Source { get; }

        /// <summary>
        /// Показывать только элементы того же вида, что и источник.
        /// </summary>
        public bool IsSameType
        {
            get => _isSameType;
            set
            {
                SetValue(ref _isSameType, value);
                // SetValue's result is not checked, so the tree is rebuilt even when the value is
                // unchanged.
                BuildForms();
            }
        }

        /// <summary>
        /// Фильтр получателей по части имени (действует от трёх символов).
        /// </summary>
        public string FilterByName
        {
            get => _filterByName;
            set
            {
                // A null filter is stored as an empty string, so the filter text is never null.
                SetValue(ref _filterByName, value ?? string.Empty);
                BuildForms();
            }
        }

        /// <summary>
        /// Настройки источника, которые можно копировать.
        /// </summary>
        public ObservableCollection<CopyItemPropertyViewModel> Properties { get; } = new ObservableCollection<CopyItemPropertyViewModel>();

        /// <summary>
        /// Формы с элементами-получателями.
        /// </summary>
        public ObservableCollection<CopyItemSettingsFormViewModel> Forms { get; } = new ObservableCollection<CopyItemSettingsFormViewModel>();

        /// <summary>
        /// Скопировать выбранные настройки в отмеченные элементы.
        /// </summary>
        public ICommand SaveCommand { get; }

        /// <summary>
        /// Закрывает окно с подтверждением (задаёт окно).
        /// </summary>
        public Action CloseAction { get; set; }

        public CopyItemSettingsDialogViewModel(IFormItemViewModel source, BaseViewModel project)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
            _project = project;

            foreach (MemberInfo member in CopyItemPropertyViewModel.GetAllMembers(source))
            {
                var property = new CopyItemPropertyViewModel(member.GetMemberAttribute<XLSheetColumnAttribute>(), member);
                // Any PropertyChanged on a setting row, including a selection toggle, triggers a
                // full rebuild of the recipient tree.
                property.PropertyChanged += (_, _) => BuildForms();
                Properties.Add(property);
            }

            // The command can run only with at least one selected setting and at least one checked
            // item. Running it just invokes CloseAction.
            SaveCommand = new ViewCommand(_ => CloseAction?.Invoke(),
                _ => Properties.Any(e => e.IsSelected) && GetCheckedItems().Any());
            BuildForms();
        }

        /// <summary>
        /// Показывает диалог и копирует выбранные настройки источника в отмеченные элементы.
        /// </summary>
        /// <param name="source">Элемент-источник.</param>
        /// <param name="project">Проект.</param>
        public static void Show(IFormItemViewModel source, BaseViewModel project)
        {
            var viewModel = new CopyItemSettingsDialogViewModel(source, project);
            var view = new CopyItemSettingsView(viewModel) { Owner = Application.Current.MainWindow };
            // ShowDialog returns a nullable bool. Only true leads to copying; false and null leave
            // every item untouched.
            if (view.ShowDialog() == true)
            {
                viewModel.CopySettings();
            }
        }

        /// <summary>
        /// Есть ли у элемента все выбранные настройки.
        /// </summary>
        public bool CheckItemContainsAllSelectedProperties(IFormItemViewModel item)
        {
            // Members are matched by name only. Example: with OnColor and OffColor selected, an
            // item that has only OnColor gives false. With nothing selected, All returns true.
            List<string> names = item.GetMembers().Select(e => e.Name).ToList();
            return Properties.Where(e => e.IsSelected).All(e => names.Contains(e.ItemProperty.Name));
        }

        private void CopySettings()
        {
            List<MemberInfo> selected = Properties.Where(e => e.IsSelected).Select(e => e.ItemProperty).ToList();
            foreach (IFormItemViewModel item in GetCheckedItems())
            {
                List<MemberInfo> members = item.GetMembers();
                foreach (MemberInfo member in selected)
                {
                    // The target member is looked up by the source member's name, and First throws
                    // if the target lacks it. The value is read from the source and written
                    // through the target's own member.
                    item.SetMemberValue(members.First(e => e.Name == member.Name), Source.GetMemberValue(member));
                }
            }
            // The reload runs once, after all writes, and is skipped when there is no editor main
            // view model.
            BaseViewModel.EditorMainViewModel?.ReloadProject();
        }

        private IEnumerable<IFormItemViewModel> GetCheckedItems()
        {
            // Checked items are collected from a form's top-level items and from its groups.
            // OfType drops tree nodes that are not item rows.
            return Forms.SelectMany(f => f.Items.Concat(f.Groups.SelectMany(g => g.Items)))
                .OfType<CopyItemSettingsItemViewModel>()
                .Where(e => e.IsChecked)
                .Select(e => e.Item);
        }

        private void BuildForms()
        {
            Forms.Clear();
            foreach (IFormViewModel form in _project.GetForms().OfType<IFormViewModel>())
            {
                var viewModel = new CopyItemSettingsFormViewModel(form, this);
                viewModel.AddItems();
                // Forms with no candidate entries are left out of the tree.
                if (viewModel.TreeItems.Count > 0)
                {
                    Forms.Add(viewModel);
                }
            }
        }
    }
}
