/*
 * Base view model for a form: it holds the form's display settings and its groups and items,
 * arranged into the tree and canvas collections. Its commands and the protected On… helpers raise
 * the form's events. The constructor that takes a WeakEventsBus subscribes that bus's handlers to
 * the close-tab, open-tab and transition events. Operations that need a form model (Save,
 * AddModelTo, RemoveModelFrom) throw NotSupportedException here. Acknowledge,
 * EvaluateAttentionValue and CreateMiniTrend do nothing until a derived class overrides them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Shared.MvvmHelpers;

using Trainer.Alarm.Storage;
using Trainer.CustomEventArgs;
using Trainer.GroupIndicator.Interfaces;
using Trainer.Helpers;
using Trainer.Model.Form.Interface;
using Trainer.Model.GroupItems.ViewModel;
using Trainer.Model.Interface;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Form.ViewModel
{
   public class BaseFormViewModel : BaseViewModel, IFormViewModel
   {
      /// <summary>
      /// Kept so that Copy can build the duplicate on the same bus; it stays null when only the
      /// parameterless constructor runs.
      /// </summary>
      private WeakEventsBus _eventsBus;

      #region Properties

      public virtual string Description { get; set; }
      public virtual Color FormColor { get; set; }
      public virtual double FormWidth { get; set; }
      public virtual double FormHeight { get; set; }
      public virtual string BackgroundImageFilePath { get; set; }
      public virtual bool ShowBackgroundImage { get; set; }
      public virtual bool ShowBackgroundImageAvailable { get; set; }
      public virtual bool UsingFullPaths { get; set; }
      public virtual bool IsWindowForm { get; set; }
      public virtual Brush FormBackgroundBrush { get; set; }
      /// <summary>
      /// The three alarm properties have protected setters, so only derived classes change them;
      /// OnEvaluatedAlarmSignsEvent sends their current values.
      /// </summary>
      public virtual bool AttentionValue { get; protected set; }
      public virtual bool HasAlarm { get; protected set; }
      public virtual AlarmItem MostImportantActiveAlarm { get; protected set; }
      public virtual IGroupIndicatorViewModel GroupIndicator { get; set; }
      /// <summary>
      /// The same view model object can sit in several of these collections at once: Copy adds each
      /// group to Groups and TreeItems, and each item to Items, TreeItems and CanvasItems.
      /// </summary>
      public ObservableCollection<GroupViewModel> Groups { get; protected set; } = new ObservableCollection<GroupViewModel>();
      public ObservableCollection<IFormItemViewModel> Items { get; protected set; } = new ObservableCollection<IFormItemViewModel>();
      public ObservableCollection<BaseViewModel> TreeItems { get; protected set; } = new ObservableCollection<BaseViewModel>();
      public ObservableCollection<IFormItemViewModel> CanvasItems { get; protected set; } = new ObservableCollection<IFormItemViewModel>();
      public ObservableCollection<IFormViewModel> ProjectForms { get; set; } = new ObservableCollection<IFormViewModel>();

      public List<IFormViewModel> OwnHierarchy { get; set; }
      public IFormViewModel Owner { get; set; }
      public virtual Func<Window> GetWindow { get; set; }
      /// <summary>
      /// Getter-only, so it is null here unless a derived class overrides it; FormWindow.Show
      /// compares it to find a window that is already open for this form.
      /// </summary>
      public virtual string FileName { get; }
      #endregion

      #region Commands

      public ICommand NewItemCommand { get; set; }
      public ICommand CloseTabCommand { get; set; }
      public ICommand PasteCommand { get; set; }
      public ICommand RenameCommand { get; set; }
      public ICommand RemoveCommand { get; set; }
      public ICommand MouseLeftButtonDownCommand { get; set; }

      #endregion

      #region Events

      public event EventHandler OpenTabFormEvent;
      public event EventHandler RemovedEvent;
      public event EventHandler CloseTabEvent;
      public event EventHandler<AlarmItemSignsEventArgs> EvaluatedAlarmSignsEvent;
      public event EventHandler<TransitionToFormEventArgs> TransitionToFormEvent;
      public event EventHandler<RenamedEventArgs> RenamedEvent;
      public event EventHandler DescriptionChangedEvent;

      #endregion


      /// <summary>
      /// Хэш для проверки существует ли элемент формы в группе
      /// </summary>
      protected HashSet<string> _itemsHash = new HashSet<string>();

      /// <summary>
      /// Базовый конструктор
      /// </summary>
      public BaseFormViewModel()
      {
         // Both commands can always execute; the other command properties are left null by this
         // class.
         CloseTabCommand = new ViewCommand(ExecuteCloseTabCommand, x => true);
         MouseLeftButtonDownCommand = new ViewCommand(ExecuteMouseLeftButtonDownCommand, x => true);
         OwnHierarchy = new List<IFormViewModel>();
      }
      /// <summary>
      /// Конструктор
      /// </summary>
      /// <param name="eventsBus"></param>
      public BaseFormViewModel(WeakEventsBus eventsBus) : this()
      {
         // The bus must not be null, and each handler is checked before it is registered, so a
         // missing handler fails at construction and not later when the event fires.
         // WeakEventManager holds the handlers weakly, and nameof keeps the event names in step
         // with the declarations above.
         _eventsBus = eventsBus;
         if (eventsBus.FormCloseTabEventHandler == null) throw new InvalidOperationException("ctor BaseFormViewModel WeakEventsBus.FormCloseTabEventHandler is null");
         WeakEventManager<BaseFormViewModel, EventArgs>.AddHandler(this, nameof(CloseTabEvent), eventsBus.FormCloseTabEventHandler);
         if (eventsBus.OpenTabFormEventHandler == null) throw new InvalidOperationException("ctor BaseFormViewModel WeakEventsBus.OpenTabFormEventHandler is null");
         WeakEventManager<BaseFormViewModel, EventArgs>.AddHandler(this, nameof(OpenTabFormEvent), eventsBus.OpenTabFormEventHandler);
         if (eventsBus.TransitionToFormEventHandler == null) throw new InvalidOperationException("ctor BaseFormViewModel WeakEventsBus.TransitionToFormEventHandler is null");
         WeakEventManager<BaseFormViewModel, TransitionToFormEventArgs>.AddHandler(this, nameof(TransitionToFormEvent), eventsBus.TransitionToFormEventHandler);
      }

      /// <summary>
      /// Only the display fields listed are copied; the brush, UsingFullPaths, GroupIndicator,
      /// Owner, OwnHierarchy, ProjectForms, the item hash and the alarm state start fresh. The copy
      /// is built through the bus constructor, so this instance must itself have a bus, or that
      /// constructor fails on the null.
      /// </summary>
      public virtual BaseFormViewModel Copy()
      {
         BaseFormViewModel result = new BaseFormViewModel(_eventsBus)
         {
            Name = Name,
            Description = Description,
            FormColor = FormColor,
            FormWidth = FormWidth,
            FormHeight = FormHeight,
            BackgroundImageFilePath = BackgroundImageFilePath,
            ShowBackgroundImage = ShowBackgroundImage,
            IsWindowForm = IsWindowForm
         };

         foreach (GroupViewModel item in Groups)
         {
            var itemCopy = item.Copy();
            result.Groups.Add(itemCopy);
            result.TreeItems.Add(itemCopy);
         }

         // Only items that are BaseFormItemViewModel can be copied; any other IFormItemViewModel
         // in Items is left out of the copy.
         foreach (BaseFormItemViewModel item in Items.OfType<BaseFormItemViewModel>())
         {
            var itemCopy = item.Copy();
            result.Items.Add(itemCopy);
            result.TreeItems.Add(itemCopy);
            result.CanvasItems.Add(itemCopy);
         }

         return result;
      }

      public virtual void Acknowledge()
      {
      }
      /// <summary>
      /// Exact, case-sensitive lookup by full name, using the default string comparer of the hash
      /// set.
      /// </summary>
      public bool ContainsItem(string itemFullName)
      {
         return _itemsHash.Contains(itemFullName);
      }

      public virtual void EvaluateAttentionValue()
      {
      }

      public virtual void CreateMiniTrend(IFormItemViewModel itemViewModel)
      {
      }

      /// <summary>
      /// Сохраняет форму в папку проекта. У формы без модели сохранять нечего.
      /// </summary>
      /// <param name="projectFileName">Файл проекта.</param>
      public virtual void Save(string projectFileName)
      {
         // Derived forms that own a ModelForm override this; calling it on the base form is an
         // error.
         throw new NotSupportedException("Форма без модели не сохраняется.");
      }

      /// <summary>
      /// Добавляет модель формы в список моделей проекта.
      /// </summary>
      public virtual void AddModelTo(List<ModelForm> forms)
      {
         throw new NotSupportedException("У формы нет модели.");
      }

      /// <summary>
      /// Убирает модель формы из списка моделей проекта.
      /// </summary>
      public virtual void RemoveModelFrom(List<ModelForm> forms)
      {
         throw new NotSupportedException("У формы нет модели.");
      }

      public override string GetLocation()
      {
         return Description;
      }
      public override string ToString()
      {
         return "Form";
      }

      private void ExecuteCloseTabCommand(object parameter)
      {
         OnCloseTabEvent();
      }

      private void ExecuteMouseLeftButtonDownCommand(object parameter)
      {
         // Transitions happen only in the viewer. There they need a single click with the left
         // button still pressed and a non-empty Name, so a double click (ClickCount 2) is ignored.
         if (UsedInViewer)
         {
            if (parameter is MouseButtonEventArgs me && me.LeftButton == MouseButtonState.Pressed && me.ClickCount == 1 && !String.IsNullOrEmpty(Name))
            {
               OnTransitionToFormEvent(Name);
            }
         }
      }

      /// <summary>
      /// Each On… helper uses a null-conditional invoke, so raising with no subscribers does
      /// nothing.
      /// </summary>
      protected void OnOpenTabFormEvent()
      {
         OpenTabFormEvent?.Invoke(this, EventArgs.Empty);
      }
      protected void OnRemovedEvent()
      {
         RemovedEvent?.Invoke(this, EventArgs.Empty);
      }
      protected void OnCloseTabEvent()
      {
         CloseTabEvent?.Invoke(this, EventArgs.Empty);
      }
      /// <summary>
      /// Takes a snapshot of the alarm properties at the time of the call, so derived classes must
      /// set them before raising.
      /// </summary>
      protected void OnEvaluatedAlarmSignsEvent()
      {
         AlarmItemSignsEventArgs message = new AlarmItemSignsEventArgs
         {
            AttentionValue = AttentionValue,
            HasAlarm = HasAlarm,
            MostImportantActiveAlarm = MostImportantActiveAlarm
         };

         EvaluatedAlarmSignsEvent?.Invoke(this, message);
      }
      protected void OnTransitionToFormEvent(string formName)
      {
         TransitionToFormEvent?.Invoke(this, new TransitionToFormEventArgs(formName));
      }

      protected void OnRenamedEvent(string oldName, string newName)
      {
         RenamedEvent?.Invoke(this, new RenamedEventArgs(oldName, newName));
      }

      protected void OnDescriptionChangedEvent()
      {
         DescriptionChangedEvent?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>
      /// The argument is ignored; only this form is marked expanded.
      /// </summary>
      public override void Expand(IBaseViewModel viewModel)
      {
         this.Expanded = true;
      }
   }
}
