/*
 * Wraps a ModelForm as a form that can be edited and viewed. Property setters write through to the
 * model and raise change notifications. The constructor builds view models for the form's groups
 * and loose items and fills Groups, Items, CanvasItems and TreeItems from them. Editor commands
 * (new item, rename, remove, copy/paste, grouping, background image) keep those collections and
 * the model's Items and Groups lists in step. When UsedInViewer is set, the constructor also wires
 * item alarm events and registers reads of four condition tags, whose handlers push a
 * GroupIndicatorState to GroupIndicator, while EvaluateAttentionValue folds item alarm signs into
 * the form's own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Trainer.Model.GroupItems;
using Trainer.Model.GroupItems.ViewModel;
using Trainer.Model.Item;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.Item.Interfaces;
using Shared.MvvmHelpers;
using Trainer.InputDialogs;
using Trainer.Model.Form.Interface;
using DataAccess.Service;
using Trainer.InputDialogs.InputStringDialog.ViewModel;
using Trainer.CustomEventArgs;
using Trainer.Model.Form;
using Trainer.InputDialogs.InputStringItemDialog.ViewModel;
using Trainer.InputDialogs.StandartDialogs;
using System.Windows.Media.Imaging;
using Size = System.Windows.Size;
using DataAccess.CommonBinding.ViewModel;
using System.Windows.Threading;
using Trainer.Model.ViewModel;
using Trainer.Helpers;
using Trainer.Alarm.GroupState;
using Trainer.GroupIndicator.Interfaces;
using Trainer.Alarm.Storage;

namespace Trainer.Model.Form.ViewModel
{
    /// <summary>
    /// Most persisted state lives in _modelForm; the fields here hold the path mode, zoom, shared
    /// project and bus, and the last tag codes read in the viewer.
    /// </summary>
    public class FormViewModel : BaseFormViewModel
    {
        #region private fields
        /// <summary>
        /// Never null after construction, because the constructor throws on a null model; persisted
        /// properties, Save, Copy and Rename all go straight to it.
        /// </summary>
        private ModelForm _modelForm;
        private bool _usingFullPaths;
        /// <summary>
        /// Project and events bus are handed on to every model item, group view model and new or
        /// pasted item, so they all share the same instances.
        /// </summary>
        private BaseViewModel _project;
        private WeakEventsBus _eventsBus;


        /// <summary>
        /// Last integer values read from the four condition tags. Each stays null until its first
        /// successful read, and GetGroupIndicatorState treats null as no information for that sign.
        /// </summary>
        private int? _alarmCode;
        private int? _warningCode;
        private int? _ackAlarmCode;
        private int? _ackWarningCode;
        #endregion

        #region public properties
        public override string Description
        {
            get { return _modelForm.Description; }
            set
            {
                _modelForm.Description = value;
                OnPropertyChanged(nameof(Description));
                // Besides PropertyChanged, the setter raises the form's own description-changed
                // event for listeners outside the binding system.
                OnDescriptionChangedEvent();
            }
        }

        public override Color FormColor
        {
            get { return _modelForm.FormColor; }
            set
            {
                _modelForm.FormColor = value;
                OnPropertyChanged(nameof(FormColor));
                // When no background image is shown the brush is built from FormColor, so its
                // change is announced too.
                OnPropertyChanged(nameof(FormBackgroundBrush));
            }
        }

        public override double FormWidth
        {
            get { return _modelForm.FormSize.Width; }
            set
            {
                _modelForm.FormSize.Width = value;
                OnPropertyChanged(nameof(FormWidth));
            }
        }

        public override double FormHeight
        {
            get { return _modelForm.FormSize.Height; }
            set
            {
                _modelForm.FormSize.Height = value;
                OnPropertyChanged(nameof(FormHeight));
            }
        }

        public override string Name
        {
            get { return _modelForm.Name; }
            set
            {
                _modelForm.Name = value;
                OnPropertyChanged(nameof(Name));
                // Each canvas item, grouped or loose, is told its parent changed, so anything an
                // item derives from its parent is refreshed after a rename.
                foreach (IFormItemViewModel item in CanvasItems)
                {
                    ((BaseViewModel)item).OnParentChanged();
                }
            }
        }

        public override bool Selected
        {
            get { return _selected; }
            set
            {
                // Selecting a form makes it the only selection in the editor.
                if (_selected != value)
                {
                    SetValue(ref _selected, value, nameof(Selected));
                    if (_selected)
                    {
                        // Both loops run over ToArray snapshots because setting Selected to false
                        // may change the collections being iterated, as this setter's own else
                        // branch does for forms.
                        foreach (var entity in EditorMainViewModel.SelectedEntities.ToArray())
                        {
                            entity.Selected = false;
                        }


                        foreach (var group in EditorMainViewModel.SelectedGroups.ToArray())
                        {
                            group.Selected = false;
                        }


                        // Only after the old selection is cleared is the form expanded, recorded
                        // as the single selected entity and made the opened form.
                        EditorMainViewModel.SelectedEntities.Clear();
                        EditorMainViewModel.Expand(this);
                        EditorMainViewModel.SelectedEntities.Add(this);
                        EditorMainViewModel.SelectedEntity = this;
                        EditorMainViewModel.SetOpenedForm(this);
                    }
                    else
                    {
                        // Deselecting only drops the form from the list; SelectedEntity and the
                        // opened form stay as they were.
                        EditorMainViewModel.SelectedEntities.Remove(this);
                    }
                }
            }
        }

        public override string BackgroundImageFilePath
        {
            // The getter always resolves the stored value through GetFullPath, while the setter
            // stores it through ConvertPath under the current path mode, so the stored form may
            // differ from what is read.
            get { return GetFullPath(_modelForm.BackgroundImageFilePath); }
            set
            {
                _modelForm.BackgroundImageFilePath = ConvertPath(value, UsingFullPaths);
                OnPropertyChanged(nameof(BackgroundImageFilePath));
                OnPropertyChanged(nameof(ShowBackgroundImageAvailable));
                OnPropertyChanged(nameof(FormBackgroundBrush));
            }
        }

        public override bool ShowBackgroundImage
        {
            get { return _modelForm.ShowBackgroundImage; }
            set
            {
                _modelForm.ShowBackgroundImage = value;
                OnPropertyChanged(nameof(ShowBackgroundImage));
                OnPropertyChanged(nameof(ShowBackgroundImageAvailable));
                OnPropertyChanged(nameof(FormBackgroundBrush));
            }
        }

        public override bool ShowBackgroundImageAvailable
        {
            // Checked on every read, so if the file disappears the background falls back to the
            // solid color at the next brush refresh.
            get { return ShowBackgroundImage && !string.IsNullOrEmpty(BackgroundImageFilePath) && File.Exists(BackgroundImageFilePath); }
        }

        public override bool UsingFullPaths
        {
            get { return _usingFullPaths; }
            set
            {
                _usingFullPaths = value;
                // Assigning the property to itself reads the resolved path and stores it again
                // through ConvertPath with the new flag, converting the stored form; nothing is
                // done when no path is stored.
                if (!string.IsNullOrEmpty(_modelForm.BackgroundImageFilePath))
                {
                    BackgroundImageFilePath = BackgroundImageFilePath;
                }
                
                foreach(var item in CanvasItems)
                {
                    item.UsingFullPaths = UsingFullPaths;
                }
            }
        }

        /// <summary>
        /// Starts at 1, meaning unscaled; each set is pushed to every canvas item so their drawing
        /// matches the form.
        /// </summary>
        private double _formZoom = 1;
        public double FormZoom
        {
            get { return _formZoom; }
            set
            {
                SetValue(ref _formZoom, value, nameof(FormZoom));
                foreach(var item in CanvasItems)
                {
                    item.FormZoom = FormZoom;
                }
            }
        }

        public override bool IsWindowForm
        {
            get { return _modelForm.IsWindowForm; }
            set
            {
                _modelForm.IsWindowForm = value;
                OnPropertyChanged(nameof(IsWindowForm));
            }
        }

        /// <summary>
        /// Built in the constructor from the stored source strings; each binding writes a changed
        /// source back into the matching property below.
        /// </summary>
        public TagBindingViewModel AlarmConditionBinding { get; set; }
        public TagBindingViewModel WarningConditionBinding { get; set; }
        public TagBindingViewModel AckAlarmBinding { get; set; }
        public TagBindingViewModel AckWarningBinding { get; set; }

        public string AlarmConditionSource
        {
            get { return _modelForm.AlarmConditionSource; }
            set
            {
                _modelForm.AlarmConditionSource = value;
                OnPropertyChanged(nameof(AlarmConditionSource));
            }
        }

        public string WarningConditionSource
        {
            get { return _modelForm.WarningConditionSource; }
            set
            {
                _modelForm.WarningConditionSource = value;
                OnPropertyChanged(nameof(WarningConditionSource));
            }
        }

        public string AckAlarmSource
        {
            get { return _modelForm.AckAlarmSource; }
            set
            {
                _modelForm.AckAlarmSource = value;
                OnPropertyChanged(nameof(AckAlarmSource));
            }
        }

        public string AckWarningSource
        {
            get { return _modelForm.AckWarningSource; }
            set
            {
                _modelForm.AckWarningSource = value;
                OnPropertyChanged(nameof(AckWarningSource));
            }
        }

        /// <summary>
        /// When true, EvaluateAttentionValue merges group states from items and the hierarchy, sets
        /// GroupIndicator and asks the Owner to re-evaluate.
        /// </summary>
        public bool UseSelfGroupState
        {
            get { return _modelForm.UseSelfGroupState; }
            set
            {
                _modelForm.UseSelfGroupState = value;
                OnPropertyChanged(nameof(UseSelfGroupState));
            }
        }
        #endregion

        #region public readonly properties
        public override Brush FormBackgroundBrush
        {
            // A new brush is created on every read: an ImageBrush loading the resolved background
            // file when one is available, otherwise a SolidColorBrush of FormColor.
            get
            {
                if (ShowBackgroundImageAvailable)
                {
                    return new ImageBrush(new BitmapImage(new Uri(BackgroundImageFilePath)));
                }
                return new SolidColorBrush(FormColor);
            }
        }

        private IGroupIndicatorViewModel _groupIndicator;
        public override IGroupIndicatorViewModel GroupIndicator
        {
            get => _groupIndicator;
            set
            {
                SetValue(ref _groupIndicator, value, nameof(GroupIndicator));
            }
        }

        /// <summary>
        /// These three are written only by EvaluateAttentionValue, from the aggregated signs of
        /// items that can alarm.
        /// </summary>
        public override bool AttentionValue { get; protected set; }
        public override bool HasAlarm { get; protected set; }
        public override AlarmItem MostImportantActiveAlarm { get; protected set; }
        /// <summary>
        /// Supplies the window closed by CloseWindowForm; in the viewer the constructor sets it to
        /// the application main window.
        /// </summary>
        public override Func<Window> GetWindow { get; set; }

        public override bool IsForm => true;

        public override string FileName => _modelForm.FileName;

        public ICommand OpenBackgroundImageCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand SetDefaultSizeCommand { get; set; }
        #endregion

        public FormViewModel(ModelForm modelForm, BaseViewModel project, WeakEventsBus eventsBus) : base(eventsBus)
        {
            // GetWindow is assigned before the null check, so it is set even when the constructor
            // then throws.
            if (UsedInViewer)
            {
                GetWindow = () => System.Windows.Application.Current.MainWindow;
            }
            if (modelForm == null)
                throw new ArgumentNullException("FormViewModel argument modelForm is null.");

            _modelForm = modelForm;
            _project = project;
            _eventsBus = eventsBus;

            // Each binding starts from the stored source and writes any new source back to the
            // model through the property setter.
            AlarmConditionBinding = new TagBindingViewModel(AlarmConditionSource).Subscribe((source) =>
            {
                AlarmConditionSource = source;
            });
            WarningConditionBinding = new TagBindingViewModel(WarningConditionSource).Subscribe((source) =>
            {
                WarningConditionSource = source;
            });
            AckAlarmBinding = new TagBindingViewModel(AckAlarmSource).Subscribe((source) =>
            {
                AckAlarmSource = source;
            });
            AckWarningBinding = new TagBindingViewModel(AckWarningSource).Subscribe((source) =>
            {
                AckWarningSource = source;
            });

            // Bus and project are set on every model item before its ViewModel is read further
            // down.
            foreach (var modelItem in modelForm.Items)
            {
                modelItem.EventsBus = _eventsBus;
                modelItem.Project = _project;
            }

            // Group view models come first. Their items are put in CanvasItems so they are drawn,
            // but not in Items or TreeItems, which hold the group itself.
            var viewModelGroups = modelForm.Groups.Select(group => group.GetViewModel(_project, _eventsBus)).ToArray();
            Groups = new ObservableCollection<GroupViewModel>(viewModelGroups);
            TreeItems = new ObservableCollection<BaseViewModel>(viewModelGroups);

            foreach (var viewModelGroup in viewModelGroups)
            {
                viewModelGroup.UsingFullPaths = UsingFullPaths;
                viewModelGroup.Parent = this;
                foreach (var viewItem in viewModelGroup.Items)
                {
                    CanvasItems.Add(viewItem);
                    viewItem.UsingFullPaths = UsingFullPaths;
                    viewItem.Parent = viewModelGroup;

                    // Alarms are initialised for every item. In the viewer, items whose command is
                    // AckTheForm acknowledge the whole form, and any item's alarm evaluation
                    // triggers the form's evaluation.
                    viewItem.InitAlarms();
                    if (UsedInViewer)
                    {
                        if (viewItem.CustomCommandType == CustomCommand.AckTheForm)
                        {
                            viewItem.AckTheFormEvent += AckTheFormEventHandler;
                        }

                        viewItem.EvaluatedAlarmSignsEvent += EvaluatedAlarmSignsEventHandler;

                        // Each non-empty full item name is added to _itemsHash only once.
                        if (!string.IsNullOrEmpty(viewItem.ItemFullName) && !_itemsHash.Contains(viewItem.ItemFullName))
                            _itemsHash.Add(viewItem.ItemFullName);
                    }
                }
            }

            Items = new ObservableCollection<IFormItemViewModel>();
            int i = 0;
            // Reading item.ViewModel may throw. The catch shows a warning with the exception type
            // and item name, then moves on, so that item is left out of Items but stays in
            // modelForm.Items. Both branches advance i, so the loop ends after Count passes, and
            // null view models are skipped.
            while (i < modelForm.Items.Count)
            {
                ModelFormItem item = modelForm.Items[i];
                try
                {
                    IFormItemViewModel viewModelItem = item.ViewModel;
                    if (viewModelItem != null)
                    {
                        Items.Add(viewModelItem);
                    }
                    i++;
                }
                catch (Exception exception)
                {
                    System.Windows.MessageBox.Show($"{exception.GetType()}{Environment.NewLine}Будет выполнена повторная загрузка", $"Загрузка {item.Name}", MessageBoxButton.OK, MessageBoxImage.Warning);
                    i++;
                }
            }

            // Loose items go to the canvas and the tree with the form as parent, with the same
            // alarm wiring as grouped items.
            foreach (IFormItemViewModel item in Items)
            {
                CanvasItems.Add(item);
                TreeItems.Add(item as BaseViewModel);
                item.UsingFullPaths = UsingFullPaths;
                item.Parent = this;

                item.InitAlarms();
                if (UsedInViewer)
                {
                    if (item.CustomCommandType == CustomCommand.AckTheForm)
                    {
                        item.AckTheFormEvent += AckTheFormEventHandler;
                    }

                    item.EvaluatedAlarmSignsEvent += EvaluatedAlarmSignsEventHandler;

                    if (!string.IsNullOrEmpty(item.ItemFullName) && !_itemsHash.Contains(item.ItemFullName))
                        _itemsHash.Add(item.ItemFullName);
                }
            }

            // Only Paste has a real can-execute check; the other commands are always enabled.
            NewItemCommand = new ViewCommand(ExecuteNewItemCommand, (object _) => true);
            RemoveCommand = new ViewCommand(ExecuteRemoveCommand, (object _) => true);
            OpenBackgroundImageCommand = new ViewCommand(ExecuteOpenBackgroundImageCommand, (object _) => true);
            RenameCommand = new ViewCommand(ExecuteRenameCommand, (object _) => true);
            CopyCommand = new ViewCommand(ExecuteCopyCommand, _ => true);
            PasteCommand = new ViewCommand(ExecutePasteCommand, CanExecutePasteCommand);
            SetDefaultSizeCommand = new ViewCommand(ExecuteSetDefaultSizeCommand, _ => true);

            // In the viewer, each binding that has a source is registered for reading and its
            // ValueReaded event is routed to the matching handler. Bindings without a source are
            // skipped, so their codes stay null.
            if (UsedInViewer)
            {
                if (AlarmConditionBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(AlarmConditionBinding.CurrentBinding);
                    AlarmConditionBinding.ValueReaded += AlarmConditionReadedHandler;
                }
                if (WarningConditionBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(WarningConditionBinding.CurrentBinding);
                    WarningConditionBinding.ValueReaded += WarningConditionReadedHandler;
                }
                if (AckAlarmBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(AckAlarmBinding.CurrentBinding);
                    AckAlarmBinding.ValueReaded += AckAlarmReadedHandler;
                }
                if (AckWarningBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(AckWarningBinding.CurrentBinding);
                    AckWarningBinding.ValueReaded += AckWarningReadedHandler;
                }
            }
        }

        public override void Save(string projectFileName)
        {
            // With a project file, the form is saved to a folder named after the form, next to the
            // project file. For example, project "P/plant.prj" with Name "Boiler" gives folder
            // "P/Boiler", form file "P/Boiler/Boiler.form" and item files "P/Boiler/<item>.item".
            if (!string.IsNullOrEmpty(projectFileName))
            {
                string formsPath = Path.Combine(Path.GetDirectoryName(projectFileName), Name);
                if (!Directory.Exists(formsPath))
                    Directory.CreateDirectory(formsPath);
                // The form file name is set before the groups are saved, since each group is saved
                // relative to it.
                _modelForm.FileName = Path.Combine(formsPath, Name + ".form");
                foreach (GroupViewModel group in Groups)
                {
                    group.Save(_modelForm.FileName);
                }
                foreach (ModelFormItem item in _modelForm.Items)
                {
                    item.FileName = Path.Combine(formsPath, item.Name + ".item");
                }
            }

            // Without a project file name, the model is saved under the file names it already
            // holds.
            _modelForm.Save(null);
        }

        public override BaseFormViewModel Copy()
        {
            // Copies the model and builds a fresh view model sharing this project and bus; the
            // `as` cast yields null if the result is not a BaseFormViewModel.
            return (_modelForm.Copy().GetViewModel(_project, _eventsBus)) as BaseFormViewModel;
        }

        public void Rename(string formName)
        {
            string oldName = Name;
            // Name is taken from the file name without extension ("Mixer.form" gives "Mixer") and
            // set before the model rename, so items see the new name. If the model rename fails,
            // the old name is restored and nothing is saved or raised.
            Name = Path.GetFileNameWithoutExtension(formName);
            if (!_modelForm.Rename(formName))
            {
                Name = oldName;
                return;
            }
            _modelForm.Save(null);
            OnRenamedEvent(oldName, Name);
        }

        public override void AddModelTo(List<ModelForm> forms)
        {
            forms.Add(_modelForm);
        }

        public override void RemoveModelFrom(List<ModelForm> forms)
        {
            forms.Remove(_modelForm);
        }

        public override void Acknowledge()
        {
            // CanvasItems is used so that items inside groups are acknowledged as well as loose
            // ones.
            foreach (IFormItemViewModel item in CanvasItems)
            {
                item.AcknowledgeAll();
            }
        }

        public override void EvaluateAttentionValue()
        {
            // Alarm aggregation runs only in the viewer; in the editor nothing changes and no
            // event is raised.
            if (!UsedInViewer)
                return;

            // Only items that can alarm take part, and they are copied into a list so the queries
            // below all see the same set.
            List<IFormItemViewModel> alarmItems = new List<IFormItemViewModel>(CanvasItems.Where(item => item.CanAlarm));
            AttentionValue = alarmItems.Any(item => item.AttentionValue);
            HasAlarm = alarmItems.Any(item => item.HasAlarm);

            // Items without an active alarm are skipped, and AlarmItem picks the most important of
            // the rest.
            IEnumerable<AlarmItem> activeAlarms = alarmItems.Where(item => item.MostImportantActiveAlarm != null).Select(item => item.MostImportantActiveAlarm);
            MostImportantActiveAlarm = AlarmItem.GetMostImportantActiveAlarmItem(activeAlarms);

            if (UseSelfGroupState)
            {
                var groupStates = new List<GroupIndicatorState>();
                groupStates.AddRange(alarmItems.Where(a => a.GroupState != null).Select(a => a.GroupState));
                // Item group states come first, then those of hierarchy members that have an
                // indicator.
                groupStates.AddRange(OwnHierarchy.Where(a => a.GroupIndicator != null && a.GroupIndicator.GroupState != null).Select(a => a.GroupIndicator.GroupState));
                // The first state is the seed and the rest are folded in with Concat under the
                // form name: states A, B, C give Concat(Concat(A, B), C). With no states the
                // indicator is left untouched.
                var groupState = groupStates.FirstOrDefault();
                if (groupState != null)
                {
                    for (int i = 1; i < groupStates.Count; i++)
                    {
                        groupState = GroupIndicatorState.Concat(Name, groupState, groupStates[i]);

                    }
                    GroupIndicator?.SetGroupState(groupState);
                }
                // The Owner re-evaluates only in self group state mode, so a change here can climb
                // the hierarchy.
                Owner?.EvaluateAttentionValue();
            }
            // Raised on every viewer evaluation so subscribers can re-evaluate in turn.
            OnEvaluatedAlarmSignsEvent();
        }

        public override void CreateMiniTrend(IFormItemViewModel itemViewModel)
        {
        }

        public override void MoveCanvasContent(Point offset)
        {
            // Only selected canvas items move. For example, offset (5, -3) moves an item at (10,
            // 10) to (15, 7).
            foreach (IFormItemViewModel item in CanvasItems.Where(canvasItem => canvasItem.Selected))
            {
                item.X += offset.X;
                item.Y += offset.Y;
            }
        }

        public override void CloseWindowForm()
        {
            // Nothing happens when GetWindow is not set.
            GetWindow?.Invoke().Close();
        }

        public override void UnselectItems()
        {
            // Only loose items in Items are cleared; items inside groups are not touched here.
            foreach (IFormItemViewModel item in Items)
            {
                item.SelectedView = false;
            }
        }

        public override List<BaseViewModel> GetGroups()
        {
            return Groups.OfType<BaseViewModel>().ToList();
        }

        public override void RemoveCanvasItem(BaseViewModel viewModel)
        {
            // These two change canvas membership only; Items, TreeItems and the model lists stay
            // as they are.
            CanvasItems.Remove(viewModel as IFormItemViewModel);
        }

        public override void AddCanvasItem(BaseViewModel viewModel)
        {
            CanvasItems.Add(viewModel as IFormItemViewModel);
        }

        public override void Grouping()
        {
            // CreateGroup asks for a name; on cancel it returns null and nothing is regrouped.
            ModelGroup groupModel = CreateGroup();
            if (groupModel != null)
            {
                // Selected loose items move into the new group. They leave Items and TreeItems,
                // their models move from the form list to the group list, and they are reparented.
                // They stay in CanvasItems, so they remain drawn.
                var selectedItems = Items.Where(item => item.Selected).OfType<BaseFormItemViewModel>().ToArray();
                // File names are taken before the loop and passed to MoveItemsToGroup after the
                // lists have changed.
                var fileNames = selectedItems.Select(item => item.FileName).ToArray();
                foreach (var selectedItem in selectedItems)
                {
                    Items.Remove(selectedItem);
                    TreeItems.Remove(selectedItem);
                    selectedItem.RemoveModelFrom(_modelForm.Items);
                    selectedItem.AddModelTo(groupModel.Items);
                    groupModel.ViewModel.Items.Add(selectedItem);
                    selectedItem.Parent = groupModel.ViewModel;
                }

                _modelForm.MoveItemsToGroup(groupModel, fileNames);
            }
        }

        public override void Ungroup(object group)
        {
            // Only a ModelGroup is handled; any other argument is ignored.
            if (group is ModelGroup groupModel)
            {
                // Each grouped item returns to the form's collections and model list, with the
                // form as parent.
                foreach (var item in groupModel.Items)
                {
                    Items.Add(item.ViewModel);
                    TreeItems.Add(item.ViewModel as BaseViewModel);
                    _modelForm.Items.Add(item);
                    item.ViewModel.Parent = this;
                }
                // The group always leaves the form's collections and model, and its item list is
                // cleared. The group model itself is removed only when MoveItemsFromGroup reports
                // success.
                bool moved = _modelForm.MoveItemsFromGroup(groupModel);

                Groups.Remove(groupModel.ViewModel);
                TreeItems.Remove(groupModel.ViewModel);
                _modelForm.Groups.Remove(groupModel);
                groupModel.Items.Clear();
                if (moved)
                    groupModel.Remove();
            }
        }

        public override void ItemRemovedHandler(object sender)
        {
            // A removed item leaves Items, CanvasItems, TreeItems and the form model.
            if (sender is BaseFormItemViewModel itemVM)
            {
                Items.Remove(itemVM);
                CanvasItems.Remove(itemVM);
                TreeItems.Remove(itemVM);
                itemVM.RemoveModelFrom(_modelForm.Items);
            }
            if (sender is GroupViewModel groupVM)
            {
                // A removed group leaves Groups, TreeItems and the model's group list.
                Groups.Remove(groupVM);
                TreeItems.Remove(groupVM);
                groupVM.RemoveModelFrom(_modelForm.Groups);
            }
        }

        public override void OpenTabFormHandler(object sender)
        {
            if (sender is IFormItemViewModel)
            {
                OnOpenTabFormEvent();
            }
        }

        public override void RenameItemHandler(object sender)
        {
            if (sender is IFormItemViewModel item)
            {
                // Names of the form's loose items are forbidden, and the dialog opens with the
                // current name. A non-empty answer such as "Pump2" renames the item to
                // "Pump2.item"; cancel or empty input does nothing.
                InputStringViewModel input = new InputStringViewModel("Item")
                {
                    ForbiddenStrings = Items.Select(formItem => formItem.Name).ToList(),
                    Text = item.Name
                };
                string newName = input.GetString();
                if (!string.IsNullOrEmpty(newName))
                {
                    var newFileName = newName + ".item";
                    item.Rename(newFileName);
                }
            }
        }

        #region command methods
        private void ExecuteNewItemCommand(object parameter)
        {
            // The dialog returns both a name and a chosen item kind, and an item is created only
            // when both are given.
            InputStringItemViewModel input = new InputStringItemViewModel(_eventsBus, _project)
            {
                ForbiddenStrings = Items.Select(item => item.Name).ToList()
            };
            string name = input.GetString();
            if (!string.IsNullOrEmpty(name))
            {
                var itemFileName = name + ".item";
                if (input.SelectedItem != null)
                {
                    // The new model is created with the form file name and "<name>.item", and it
                    // gets bus and project before its ViewModel is read.
                    ModelFormItem newItem = input.SelectedItem.NewItem(_modelForm.FileName, itemFileName);
                    newItem.EventsBus = _eventsBus;
                    newItem.Project = _project;
                    Items.Add(newItem.ViewModel);
                    CanvasItems.Add(newItem.ViewModel);
                    TreeItems.Add(newItem.ViewModel as BaseViewModel);
                    _modelForm.Items.Add(newItem);
                    newItem.ViewModel.UsingFullPaths = UsingFullPaths;
                    newItem.ViewModel.Parent = this;
                }
            }
        }

        private void ExecuteRemoveCommand(object parameter)
        {
            // The confirmation is owned by the main window. Only OK deletes the model, raises the
            // removed event and closes the form's tab.
            if (System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Удалить " + Name + "?", "Удаление", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                _modelForm.Remove();
                OnRemovedEvent();
                OnCloseTabEvent();
            }
        }

        private void ExecuteOpenBackgroundImageCommand(object parameter)
        {
            // The file dialog starts from the last opened image, and only an existing file is
            // accepted.
            string imagePath = WindowsDialogs.SelectFileToOpen(_settings.LastOpenedImage, string.Empty, "Images|*.bmp;*.gif;*.jpg;*.png", 1);
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
            {
                BackgroundImageFilePath = imagePath;
                _settings.LastOpenedImage = imagePath;
                using System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imagePath);
                // The form is resized to the image's pixel size, so a 1920 by 1080 image gives a
                // 1920 by 1080 form; the bitmap is disposed when the block ends.
                FormWidth = bitmap.Width;
                FormHeight = bitmap.Height;
            }
        }

        private void ExecuteRenameCommand(object parameter)
        {
            // Names of the project's forms are forbidden and the current name is prefilled; a
            // non-empty answer becomes "<name>.form" for Rename.
            InputStringViewModel input = new InputStringViewModel("Form")
            {
                ForbiddenStrings = ProjectForms.Select(form => form.Name).ToList(),
                Text = Name
            };
            string newName = input.GetString();
            if (!string.IsNullOrEmpty(newName))
            {
                string newFileName = newName + ".form";
                Rename(newFileName);
            }
        }

        private void ExecuteCopyCommand(object parameter)
        {
            // Only the reference is stored; the paste code in this class reads ItemCopies and
            // GroupCopies, not this form copy.
            CopyService.Copy = this;
        }

        private bool CanExecutePasteCommand(object parameter)
        {
            // Paste is enabled when all item copies are item view models, or else when all group
            // copies are groups. An empty ItemCopies list also passes, since All is true on an
            // empty sequence.
            if (CopyService.ItemCopies != null && CopyService.ItemCopies.All(copy => copy is IFormItemViewModel))
                return true;
            else
            {
                if (CopyService.GroupCopies != null)
                    return CopyService.GroupCopies.All(copy => copy is GroupViewModel);
                return false;
            }
        }

        private void ExecutePasteCommand(object parameter)
        {
            // Groups are pasted before items, and both run when both kinds were copied. Each copy
            // gets a unique name and is saved next to the form file. It is then added to the
            // collections and the model and reparented.
            if (CopyService.GroupCopies != null)//copy groups
            {
                foreach (var group in CopyService.GroupCopies)
                {
                    var groupCopy = (group as GroupViewModel).Copy();
                    SetCopyName(groupCopy);
                    groupCopy.Save(_modelForm.FileName);
                    Groups.Add(groupCopy);
                    TreeItems.Add(groupCopy);
                    groupCopy.AddModelTo(_modelForm.Groups);
                    groupCopy.UsingFullPaths = UsingFullPaths;
                    groupCopy.Parent = this;

                    // Items of a pasted group go only onto the canvas; the tree and Items hold the
                    // group itself.
                    foreach (var item in groupCopy.Items)
                    {
                        CanvasItems.Add(item);
                        item.UsingFullPaths = UsingFullPaths;
                    }
                }
            }

            if (CopyService.ItemCopies != null)//copy items
            {
                foreach (var item in CopyService.ItemCopies)
                {
                    var itemCopy = (item as BaseFormItemViewModel).Copy();
                    SetCopyName(itemCopy);
                    itemCopy.Save(_modelForm.FileName);
                    Items.Add(itemCopy);
                    CanvasItems.Add(itemCopy);
                    TreeItems.Add(itemCopy);
                    itemCopy.AddModelTo(_modelForm.Items);
                    itemCopy.UsingFullPaths = UsingFullPaths;
                    itemCopy.Parent = this;
                }
            }
        }

        private void ExecuteSetDefaultSizeCommand(object parameter)
        {
            // The current form size becomes the default stored in settings.
            _settings.DefaultSize = _modelForm.FormSize;
        }

        protected override bool CanExecuteGoToCommand(object parameter)
        {
            return true;
        }

        protected override void ExecuteGoToCommand(object parameter)
        {
            // Asks the events bus to switch to this form, identified by its name.
            _eventsBus.TransitionToFormEventHandler(this, new TransitionToFormEventArgs(Name));
        }

        private void AckTheFormEventHandler(object sender, EventArgs args)
        {
            Acknowledge();
        }

        private void EvaluatedAlarmSignsEventHandler(object sender, EventArgs args)
        {
            EvaluateAttentionValue();
        }

        private void AlarmConditionReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // The four read handlers act only when an indicator exists. Each stores one code and
            // rebuilds the whole state from all four. A conversion failure is swallowed, keeping
            // the previous code.
            if (GroupIndicator != null)
            {
                try
                {
                    _alarmCode = args.ToInt();
                    GroupIndicator?.SetGroupState(GetGroupIndicatorState());
                }
                catch (Exception)
                {
                }
            }
        }

        private void WarningConditionReadedHandler(object sender, ValueReadedEventArgs args)
        {
            if (GroupIndicator != null)
            {
                try
                {
                    _warningCode = args.ToInt();
                    GroupIndicator?.SetGroupState(GetGroupIndicatorState());
                }
                catch (Exception)
                {
                }
            }
        }

        private void AckAlarmReadedHandler(object sender, ValueReadedEventArgs args)
        {
            if (GroupIndicator != null)
            {
                try
                {
                    _ackAlarmCode = args.ToInt();
                    GroupIndicator?.SetGroupState(GetGroupIndicatorState());
                }
                catch (Exception)
                {
                }
            }
        }

        private void AckWarningReadedHandler(object sender, ValueReadedEventArgs args)
        {
            if (GroupIndicator != null)
            {
                try
                {
                    _ackWarningCode = args.ToInt();
                    GroupIndicator?.SetGroupState(GetGroupIndicatorState());
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region private methods
        private ModelGroup CreateGroup()
        {
            // Group names must be unique within the form. The group is created from
            // "<name>.group", given a view model and added to Groups, TreeItems and the model,
            // with the form as parent; it returns null on cancel.
            InputStringViewModel input = new InputStringViewModel("Group")
            {
                ForbiddenStrings = Groups.Select(group => group.Name).ToList()
            };
            string name = input.GetString();
            if (!string.IsNullOrEmpty(name))
            {
                var groupFileName = name + ".group";
                ModelGroup newGroup = _modelForm.NewGroup(groupFileName);
                GroupViewModel groupViewModel = newGroup.GetViewModel(_project, _eventsBus);
                Groups.Add(groupViewModel);
                TreeItems.Add(groupViewModel);
                _modelForm.Groups.Add(newGroup);
                newGroup.ViewModel.Parent = this;
                newGroup.ViewModel.UsingFullPaths = UsingFullPaths;
                return newGroup;
            }
            return null;
        }

        private void SetCopyName(GroupViewModel copy)
        {
            string copyName = copy.Name;
            // The first free " [n]" suffix counting from 1 is appended, even when the plain name
            // is free. For example, "Tank" with "Tank [1]" already taken becomes "Tank [2]".
            for (int i = 1; i <= int.MaxValue; i++)
            {
                copyName = $"{copy.Name} [{i}]";
                if (Groups.All(group => group.Name != copyName))
                {
                    copy.Name = copyName;
                    break;
                }
            }
        }

        private void SetCopyName(BaseFormItemViewModel copy)
        {
            string copyName = copy.Name;
            // Same scheme as for groups, but checked only against the loose items in Items.
            for (int i = 1; i <= int.MaxValue; i++)
            {
                copyName = $"{copy.Name} [{i}]";
                if (Items.All(item => item.Name != copyName))
                {
                    copy.Name = copyName;
                    break;
                }
            }
        }

        private GroupIndicatorState GetGroupIndicatorState()
        {
            ProcessIndicators? alarmState = null, warningState = null;
            AlarmState? ackAlarmState = null, ackWarningState = null;
            // An alarm or warning code counts as active only when it equals 1; any other value or
            // no read leaves that sign null.
            if (_alarmCode.HasValue && _alarmCode.Value == 1)
            {
                alarmState = ProcessIndicators.Alarm;
            }
            if (_warningCode.HasValue && _warningCode.Value == 1)
            {
                warningState = ProcessIndicators.Warning;
            }
            // Any read acknowledgment code sets a state: 1 means Acknowledged and anything else
            // Unacknowledged. For example, alarm 1, warning 0, ack alarm 0 and no ack warning read
            // give (Alarm, null, Unacknowledged, null).
            if (_ackAlarmCode.HasValue)
            {
                ackAlarmState = _ackAlarmCode.Value == 1 ? AlarmState.Acknowledged : AlarmState.Unacknowledged;
            }
            if (_ackWarningCode.HasValue)
            {
                ackWarningState = _ackWarningCode.Value == 1 ? AlarmState.Acknowledged : AlarmState.Unacknowledged;
            }
            return new GroupIndicatorState(Name, alarmState, warningState, ackAlarmState, ackWarningState);
        }
        #endregion
    }
}
