/*
 * Wraps a ModelGroup for the editor. The constructor attaches each model item to the project, the
 * events bus and this group, and fills Items with their view models. Selecting the group resets
 * the editor-wide selection and marks every member. Tree and canvas requests such as expand, move,
 * unselect and open tab are passed up to Parent. On disk the group is a folder named after it
 * beside the form file. Removal clears members from the canvas, deletes the files and then reports
 * the group itself to Parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Shared.MvvmHelpers;

using Trainer.Helpers;
using Trainer.InputDialogs.InputStringDialog.ViewModel;
using Trainer.Model.Interface;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.GroupItems.ViewModel
{
    /// <summary>
    /// Модель представления группы элементов формы.
    /// </summary>
    public class GroupViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the persisted name and item list. Items below mirrors _model.Items, and
        /// ItemRemovedHandler removes an item from both.
        /// </summary>
        private readonly ModelGroup _model;
        private readonly BaseViewModel _project;
        private readonly WeakEventsBus _eventsBus;
        /// <summary>
        /// Kept only in this view model and never copied into the model, so this class does not
        /// save it.
        /// </summary>
        private bool _usingFullPaths;

        /// <inheritdoc/>
        public override string Name
        {
            get => _model.Name;
            set
            {
                // Changing the name does not touch any existing folder. The new name takes effect
                // on disk at the next Save, which derives the folder and file names from it.
                _model.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <inheritdoc/>
        public override bool IsGroup => true;

        /// <summary>
        /// Элементы группы.
        /// </summary>
        public ObservableCollection<IFormItemViewModel> Items { get; } = new ObservableCollection<IFormItemViewModel>();

        /// <summary>
        /// Использовать полные пути к файлам.
        /// </summary>
        public bool UsingFullPaths
        {
            get => _usingFullPaths;
            set
            {
                _usingFullPaths = value;
                // Only items already in Items receive the value. Items added later keep their own
                // setting.
                foreach (IFormItemViewModel item in Items)
                {
                    item.UsingFullPaths = value;
                }
            }
        }

        /// <inheritdoc/>
        public override bool Selected
        {
            get => _selected;
            set
            {
                // The early return stops repeated writes from running the block below again. This
                // matters because the loops below set Selected on other groups.
                if (_selected == value)
                {
                    return;
                }

                SetValue(ref _selected, value, nameof(Selected));
                if (_selected)
                {
                    // The collections are copied with ToArray before deselecting, because a
                    // deselection can change the collection being walked, as the else-branch below
                    // does with SelectedGroups.
                    foreach (BaseViewModel entity in EditorMainViewModel.SelectedEntities.ToArray())
                    {
                        entity.Selected = false;
                    }
                    foreach (BaseViewModel group in EditorMainViewModel.SelectedGroups.ToArray())
                    {
                        group.Selected = false;
                    }

                    // Order matters: the old selection is cleared, the tree is expanded up to this
                    // group, the group becomes the only selected group and the selected entity,
                    // the parent form is opened, and only then are the members marked.
                    EditorMainViewModel.SelectedEntities.Clear();
                    EditorMainViewModel.Expand(this);
                    EditorMainViewModel.SelectedGroups.Add(this);
                    EditorMainViewModel.SelectedEntity = this;
                    EditorMainViewModel.SetOpenedForm(Parent);
                    foreach (BaseFormItemViewModel item in Items.OfType<BaseFormItemViewModel>())
                    {
                        item.SimpleSetSelected();
                    }
                }
                else
                {
                    // Deselecting only removes this group from SelectedGroups and unmarks its
                    // members. SelectedEntity is left as it is.
                    EditorMainViewModel.SelectedGroups.Remove(this);
                    foreach (BaseFormItemViewModel item in Items.OfType<BaseFormItemViewModel>())
                    {
                        item.SimpleSetUnselected();
                    }
                }
            }
        }

        /// <summary>
        /// Разгруппировать: элементы возвращаются на форму, группа удаляется.
        /// </summary>
        public ICommand UngroupCommand { get; }

        /// <summary>
        /// Удалить группу вместе с её элементами.
        /// </summary>
        public ICommand RemoveCommand { get; }

        /// <summary>
        /// Создаёт модель представления группы и её элементов.
        /// </summary>
        public GroupViewModel(ModelGroup model, BaseViewModel project, WeakEventsBus eventsBus)
        {
            _model = model;
            _project = project;
            _eventsBus = eventsBus;

            foreach (var modelItem in model.Items)
            {
                modelItem.EventsBus = eventsBus;
                modelItem.Project = project;
                modelItem.ViewModel.Parent = this;
                Items.Add(modelItem.ViewModel);
            }

            // Ungroup is enabled only while Parent is set, and it passes the model, not this view
            // model, to Parent.
            UngroupCommand = new ViewCommand(_ => Parent?.Ungroup(_model), _ => Parent != null);
            RemoveCommand = new ViewCommand(ExecuteRemoveCommand, _ => true);
        }

        /// <summary>
        /// Сохраняет группу в папке формы.
        /// </summary>
        /// <param name="formFileName">Файл формы.</param>
        public void Save(string formFileName)
        {
            // Example: form file C:\P\Form1\Form1.form with Name "G1" gives folder C:\P\Form1\G1,
            // group file G1\G1.group and item files G1\<item name>.item. CreateDirectory does
            // nothing if the folder already exists.
            string groupPath = Path.Combine(Path.GetDirectoryName(formFileName), Name);
            Directory.CreateDirectory(groupPath);
            _model.FileName = Path.Combine(groupPath, Name + ".group");
            foreach (var item in _model.Items)
            {
                // Every item's path is rebuilt from its Name before saving, so copied or moved
                // items get their files in this group's folder.
                item.FileName = Path.Combine(groupPath, item.Name + ".item");
            }
            _model.Save();
        }

        /// <summary>
        /// Копия группы и её элементов.
        /// </summary>
        public GroupViewModel Copy()
        {
            // The copied model has no FileName, so nothing is written until Save(formFileName) is
            // called. The copy shares this group's project and events bus.
            return _model.Copy().GetViewModel(_project, _eventsBus);
        }

        /// <summary>
        /// Добавляет модель группы в список групп формы.
        /// </summary>
        public void AddModelTo(List<ModelGroup> groups)
        {
            // The form's list holds models, not view models, so forms add and remove groups
            // through these two methods.
            groups.Add(_model);
        }

        /// <summary>
        /// Убирает модель группы из списка групп формы.
        /// </summary>
        public void RemoveModelFrom(List<ModelGroup> groups)
        {
            // List.Remove compares references and does nothing if the model is not in the list.
            groups.Remove(_model);
        }

        /// <inheritdoc/>
        public override void Expand(IBaseViewModel viewModel)
        {
            // The argument is ignored. The group marks itself expanded and passes itself up, so
            // every ancestor up to the form expands as well.
            Expanded = true;
            Parent?.Expand(this);
        }

        /// <inheritdoc/>
        public override void MoveCanvasContent(Point offset)
        {
            // A group has no canvas of its own. Its members sit on the form's canvas, so this does
            // nothing without a Parent.
            Parent?.MoveCanvasContent(offset);
        }

        /// <inheritdoc/>
        public override void UnselectItems()
        {
            Parent?.UnselectItems();
        }

        /// <inheritdoc/>
        public override void OpenTabFormHandler(object sender)
        {
            Parent?.OpenTabFormHandler(sender);
        }

        /// <inheritdoc/>
        public override void ItemRemovedHandler(object sender)
        {
            // Only BaseFormItemViewModel senders are handled. The item leaves the view list, the
            // model list and the form's canvas, but this handler deletes no file.
            if (sender is BaseFormItemViewModel item)
            {
                Items.Remove(item);
                item.RemoveModelFrom(_model.Items);
                Parent?.RemoveCanvasItem(item);
            }
        }

        /// <inheritdoc/>
        public override void RenameItemHandler(object sender)
        {
            if (sender is IFormItemViewModel item)
            {
                // Forbidden names are those of this group's items only, and they include the
                // renamed item's current name.
                string name = new InputStringViewModel("Item")
                {
                    ForbiddenStrings = Items.Select(e => e.Name).ToList(),
                    Text = item.Name
                }.GetString();
                // A null or empty result means cancel. Otherwise the ".item" extension is added,
                // so "Valve2" becomes "Valve2.item".
                if (!string.IsNullOrEmpty(name))
                {
                    item.Rename(name + ".item");
                }
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Always returns the fixed text "Group", not Name.
            return "Group";
        }

        private void ExecuteRemoveCommand(object parameter)
        {
            if (MessageBox.Show(Application.Current.MainWindow, "Удалить " + Name + "?", "Удаление", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                // Each member must be a BaseViewModel, or this cast throws. Members leave the
                // canvas first, then _model.Remove deletes their files and the group folder, and
                // Parent finally removes the group itself.
                foreach (IFormItemViewModel item in Items)
                {
                    Parent?.RemoveCanvasItem((BaseViewModel)item);
                }
                _model.Remove();
                Parent?.ItemRemovedHandler(this);
            }
        }
    }
}
