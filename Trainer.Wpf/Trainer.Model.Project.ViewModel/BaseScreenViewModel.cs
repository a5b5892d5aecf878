/*
 * Wraps one navigation screen of a project in a tree of screens, each screen holding child screens
 * and at most one form looked up from the project by name. The constructor builds child view
 * models recursively from the model's NavigationalHierarchy, so the whole tree comes from the root
 * model. Changing FormName or CurrentScreenForm re-links the form, its description and group
 * indicator, and keeps the container's screen index and the one-item CurrentScreen collection in
 * step. Checking a screen tells the container and, when a form name is set, raises
 * TransitionToFormEvent, which in viewer mode reaches the events bus handler.
 */
using DataAccess.CommonBinding.Extensions;
using Shared.MvvmHelpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Trainer.CustomEventArgs;
using Trainer.GroupIndicator.Interfaces;
using Trainer.GroupIndicator.ViewModels;
using Trainer.Helpers;
using Trainer.Model.Form.Interface;
using Trainer.Model.Project.Interface;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Project.ViewModel
{
    public class BaseScreenViewModel : BaseViewModel, IBaseScreenViewModel
    {
        #region fields

        /// <summary>
        /// The model holds the persisted state (form name, group indicator, child screen models);
        /// the view-model tree mirrors its NavigationalHierarchy.
        /// </summary>
        private readonly BaseScreenModel _model;
        private readonly ProjectViewModel _project;
        private WeakEventsBus? _eventsBus;

        private bool _isChecked;
        private string _formDescription = string.Empty;

        /// <summary>
        /// Holds the resolved form, which may be null when the model names no form or the project
        /// has none by that name.
        /// </summary>
        private IFormViewModel? _currentScreenForm;
        private BaseScreenViewModel? _owner;
        private BaseScreenViewModel? _rootOwner;
        protected TopScreensPanelViewModel? _container;

        #endregion fields

        #region properties

        public string FormName
        {
            get => _model.FormName;
            set
            {
                // The model's name changes first, so that FormNameChangedHandler re-resolves the
                // form from the new name before CurrentScreen is rebuilt.
                _model.FormName = value;

                OnPropertyChanged(nameof(FormName));

                FormNameChangedHandler();
                RebuildCurrentScreen();
            }
        }

        public IFormViewModel? CurrentScreenForm
        {
            get => _currentScreenForm;
            set
            {
                if (_currentScreenForm != value)
                {
                    // Detaches the outgoing form: in viewer mode it stops sharing this screen's
                    // group indicator, and the screen leaves the container's index until a new
                    // form is attached.
                    if (_currentScreenForm != null)
                    {
                        if (UsedInViewer)
                        {
                            _currentScreenForm.GroupIndicator = null;
                        }

                        FormDescription = null;
                        _container?.RemoveScreenFromIndex(this);
                    }

                    _currentScreenForm = value;
                    // The model follows the form, so assigning null here (as ResetForm does) also
                    // clears the stored form name.
                    _model.FormName = _currentScreenForm?.Name;
                    OnPropertyChanged(nameof(FormName));

                    if (_currentScreenForm != null)
                    {
                        if (UsedInViewer)
                        {
                            _currentScreenForm.GroupIndicator = GroupIndicator;
                        }                        

                        FormDescription = _currentScreenForm.Description;                        
                        _container?.AddScreenToIndex(this);
                    }

                    // Falls back to the form name when the form has no description or no form was
                    // set.
                    if (FormDescription.Nothing())
                    {
                        FormDescription = FormName;
                    }

                    RebuildCurrentScreen();

                    OnPropertyChanged(nameof(CurrentScreenForm));
                }
            }
        }

        public string FormDescription
        {
            get => _formDescription;
            set
            {
                _formDescription = value;
                OnPropertyChanged(nameof(FormDescription));
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Acts only on a real change, and only checking (not unchecking) informs the
                // container and may raise the transition event.
                if (value != _isChecked)
                {
                    SetValue(ref _isChecked, value);

                    if (_isChecked)
                    {
                        Checked();

                        if (!string.IsNullOrEmpty(FormName))
                        {
                            OnTransitionToFormEvent(FormName);
                        }
                    }
                }
            }
        }

        public bool IsEnabled { get; private set; }

        public IGroupIndicatorViewModel GroupIndicator { get; set; }

        public ObservableCollection<BaseScreenViewModel> NavigationalHierarchy { get; private set; }

        public ObservableCollection<IFormViewModel> CurrentScreen { get; private set; }

        /// <summary>
        /// Null when the screen has no container.
        /// </summary>
        public ObservableCollection<BaseViewModel>? FreeScreens => _container?.FreeScreens;

        /// <summary>
        /// Walks up the owner chain, so a screen without an owner is its own root; for root R with
        /// child C and grandchild G, G.RootOwner gives R.
        /// </summary>
        public BaseScreenViewModel RootOwner => _owner?.RootOwner ?? this;

        #endregion properties

        #region properties

        private BaseScreenModel Model => _model;

        public TopScreensPanelViewModel? Container => _container;

        #endregion properties

        public event EventHandler<TransitionToFormEventArgs> TransitionToFormEvent;

        #region commands

        public ICommand AddScreenCommand { get; private set; }
        public ICommand RemoveCommand { get; private set; }
        public ICommand ResetFormCommand { get; private set; }

        #endregion commands

        #region constructor

        public BaseScreenViewModel(BaseScreenViewModel owner, 
            TopScreensPanelViewModel container, 
            BaseScreenModel model,
            ProjectViewModel project, 
            WeakEventsBus? eventsBus)
        {
            _owner = owner;
            _container = container;
            // The model is the only required argument; owner, container and project are stored as
            // given, and the project is used right away to look up the form.
            _model = model ?? throw new ArgumentNullException("BaseScreenViewModel argument model is null.");
            _project = project;
            _eventsBus = eventsBus;

            AddScreenCommand = new ViewCommand(AddScreen, CanAddScreen);
            RemoveCommand = new ViewCommand(Remove, CanRemove);
            ResetFormCommand = new ViewCommand(ResetForm, CanResetForm);

            // GroupIndicator and CurrentScreen must exist before CurrentScreenForm is assigned,
            // because its setter hands GroupIndicator to the form in viewer mode and clears
            // CurrentScreen.
            GroupIndicator = new GroupIndicatorViewModel(_model.GroupIndicator, _eventsBus);
            CurrentScreen = new ObservableCollection<IFormViewModel>();
            CurrentScreenForm = _project.GetForm(FormName) as IFormViewModel;            
            
            NavigationalHierarchy = new ObservableCollection<BaseScreenViewModel>();

            // Each child is built with this screen as owner, so the constructor recurses down the
            // whole model tree.
            foreach (var item in _model.NavigationalHierarchy)
            {
                NavigationalHierarchy.Add(new BaseScreenViewModel(this, _container, item, _project, _eventsBus));
            }

            RebuildCurrentScreen();

            if (UsedInViewer)
            {
                // Runs after the children exist, so each child's form can be collected into this
                // form's OwnHierarchy.
                RebuildFormOwnHierarchy();

                // In viewer mode an events bus with a transition handler is required; without one
                // construction fails.
                if (_eventsBus.TransitionToFormEventHandler == null)
                {
                    throw new InvalidOperationException("BaseScreenViewModel TransitionToFormEventHandler is null");
                }

                // Routes TransitionToFormEvent to the bus handler through WeakEventManager, which
                // holds the handler's target only weakly.
                WeakEventManager<BaseScreenViewModel, TransitionToFormEventArgs>.AddHandler(this,
                    nameof(TransitionToFormEvent), _eventsBus.TransitionToFormEventHandler);

                IsEnabled = FormName.Exists();
            }

            if (UsedInEditor)
            {
                IsEnabled = true;
            }

            Expanded = true;
            // Every screen joins the container's index at the end of construction, whether or not
            // a form was found.
            _container?.AddScreenToIndex(this);
        }

        #region methods

        /// <summary>
        /// Re-resolves the form after FormName changes, mirroring the CurrentScreenForm setter, but
        /// writes the backing field directly so the model's name is not overwritten.
        /// </summary>
        private void FormNameChangedHandler()
        {            
            if (FormName.Exists())
            {
                if (UsedInViewer && _currentScreenForm != null)
                {
                    _currentScreenForm.GroupIndicator = null;
                    _container?.RemoveScreenFromIndex(this);
                }

                FormDescription = null;
                _currentScreenForm = _project.GetForm(FormName) as IFormViewModel;

                if (_currentScreenForm != null)
                {
                    if (UsedInViewer)
                    {
                        _currentScreenForm.GroupIndicator = GroupIndicator;
                    }                    
                    
                    FormDescription = _currentScreenForm.Description;
                    _container?.AddScreenToIndex(this);
                }

                if (FormDescription.Nothing())
                {
                    FormDescription = FormName;
                }
            }
            else
            {
                if (UsedInViewer && _currentScreenForm != null)
                {
                    _currentScreenForm.GroupIndicator = null;
                    _container?.RemoveScreenFromIndex(this);
                }

                _currentScreenForm = null;
                FormDescription = null;
            }
           
            OnPropertyChanged(nameof(CurrentScreenForm));
        }

        /// <summary>
        /// Removes a child screen from both the model and the view tree; if it was the container's
        /// selected screen, selection moves to the first remaining child, or to this screen when
        /// none remain.
        /// </summary>
        private void Remove(BaseScreenViewModel screen)
        {
            if (screen != null)
            {
                _model.Remove(screen.Model);
                NavigationalHierarchy.Remove(screen);

                if (_container != null && _container.SelectedScreen == screen)
                {
                    BaseScreenViewModel? item = NavigationalHierarchy.FirstOrDefault();

                    if (item != null)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Assumes a container; a screen built without one would fail here when checked.
        /// </summary>
        protected virtual void Checked()
        {
            _container.Checked(this);
        }
        /// <summary>
        /// Returns the previous sibling in the owner's list; for siblings [A, B, C], B gives A and
        /// A gives null because its index 0 is not above 0.
        /// </summary>
        public BaseScreenViewModel? GetLeftScreen()
        {
            if (_owner != null)
            {
                var ind = _owner.NavigationalHierarchy.IndexOf(this);

                if (ind > 0)
                {
                    return _owner.NavigationalHierarchy[ind - 1];
                }
            }

            return null;
        }
        public BaseScreenViewModel? GetUpScreen()
        {
            return _owner;
        }
        /// <summary>
        /// Moving down always goes to the first child, or null when there are none.
        /// </summary>
        public BaseScreenViewModel? GetDownScreen()
        {
            return NavigationalHierarchy.FirstOrDefault();
        }
        /// <summary>
        /// Returns the next sibling; for [A, B, C], B gives C, while C, at index 2 = Count - 1,
        /// gives null.
        /// </summary>
        public BaseScreenViewModel? GetRightScreen()
        {
            if (_owner != null)
            {
                var ind = _owner.NavigationalHierarchy.IndexOf(this);

                if (ind < _owner.NavigationalHierarchy.Count - 1)
                {
                    return _owner.NavigationalHierarchy[ind + 1];
                }
            }

            return null;
        }        

        #region current screen

        /// <summary>
        /// Keeps CurrentScreen at zero or one item, the current form, for binding as a collection.
        /// </summary>
        private void RebuildCurrentScreen()
        {
            CurrentScreen.Clear();

            if (CurrentScreenForm != null)
            {
                CurrentScreen.Add(CurrentScreenForm);
            }
        }

        private void RebuildFormOwnHierarchy()
        {
            if (CurrentScreenForm != null)
            {
                // Links this form to the owner's form, so the form tree mirrors the screen tree.
                CurrentScreenForm.Owner = _owner?.CurrentScreenForm;
                CurrentScreenForm.OwnHierarchy.Clear();

                foreach (var item in NavigationalHierarchy)
                {
                    // Child screens without a form add a null entry here.
                    CurrentScreenForm.OwnHierarchy.Add(item.CurrentScreenForm);
                }
            }
        }

        #endregion current screen

        #region commands

        #region AddScreen

        private bool CanAddScreen(object parameter)
        {
            return true;
        }

        private void AddScreen(object parameter)
        {
            // The model creates the child; a null result adds nothing to the view tree.
            BaseScreenModel? screenModel = _model.AddScreen();

            if (screenModel != null)
            {
                NavigationalHierarchy.Add(new BaseScreenViewModel(this, _container, screenModel, _project, _eventsBus));
            }
        }

        #endregion AddScreen

        #region Remove

        protected virtual bool CanRemove(object parameter)
        {
            return true;
        }
        /// <summary>
        /// Leaves the index first, then asks the owner to drop this screen; a root screen has no
        /// owner, so it only leaves the index.
        /// </summary>
        private void Remove(object parameter)
        {
            _container?.RemoveScreenFromIndex(this);

            if (_owner != null)
            {
                _owner.Remove(this);
            }           
        }

        #endregion Remove

        #region ResetFormCommand

        /// <summary>
        /// Reset is available only while a form is attached.
        /// </summary>
        private bool CanResetForm(object parameter)
        {
            return (CurrentScreenForm != null);
        }

        private void ResetForm(object parameter)
        {
            // Goes through the setter, so the form is detached, the model's form name cleared and
            // CurrentScreen emptied.
            CurrentScreenForm = null;
        }

        #endregion ResetFormCommand

        #endregion commands        

        #region events

        private void OnTransitionToFormEvent(string formName)
        {
            TransitionToFormEvent?.Invoke(this, new TransitionToFormEventArgs(formName));
        }

        #endregion events

        #endregion methods

        #endregion constructor
    }
}
