/*
 * Base view model for items placed on a trainer form: it carries geometry, colors, tag bindings,
 * visibility settings, a control process and a command type, and it defines hooks for derived item
 * types. Many members here are virtual no-ops or fixed defaults, such as an empty member list, a
 * null trend item and false flags, which specific item types override. Copy and CopyTo form a
 * two-step cloning scheme. A derived Copy creates its own type and fills its own fields, then
 * calls CopyTo, which copies the shared fields and duplicates bindings and the control process
 * through their Copy methods. Navigation and alarm events are raised through the protected On
 * methods, and each of these does nothing when no handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model.Item.Interfaces;
using Trainer.Alarm.Storage;
using Trainer.Model.Interface;
using Trainer.Model.ViewModel;
using Trainer.CustomEventArgs;
using WelraDor.CurrentTrends.Component.Wpf;
using Trainer.Alarm.GroupState;

namespace Trainer.Model.Item.ViewModel
{
    public partial class BaseFormItemViewModel : BaseViewModel, IFormItemViewModel, IBaseViewModel
    {
        public virtual bool Catched { get; set; }

        /// <summary>
        /// Starts at 1.0, unlike the other doubles here, which start at 0.
        /// </summary>
        public double FormZoom { get; set; } = 1.0;

        public virtual double X { get; set; }
        public virtual double Y { get; set; }
        public virtual double ItemWidth { get; set; }
        public virtual double ItemHeight { get; set; }
        public virtual Color ItemColor { get; set; }
        public virtual Color ItemColor1 { get; set; }
        public virtual Color ItemColor2 { get; set; }
        public virtual int ZIndex { get; set; }
        public virtual double Angle { get; set; }
        public virtual double XTransform { get; set; }
        public virtual double YTransform { get; set; }
        public virtual Point RenderTransformItem { get; set; }

        public virtual string TransitionToFormName { get; set; }
        public virtual BaseControlProcess ControlProcess { get; set; }
        /// <summary>
        /// Null when no ControlProcess is set; WriteSetpointsToServer relies on this to skip the
        /// write.
        /// </summary>
        public BaseControlProcessViewModel ControlProcessViewModel => ControlProcess?.ViewModel;


        public virtual CustomCommand CustomCommandType { get; set; }
        /// <summary>
        /// True only when the chosen command type is CustomCommand.ShowControlWindow.
        /// </summary>
        public virtual bool IsShowControlWindowCommand => CustomCommandType == CustomCommand.ShowControlWindow;
        public virtual bool CommandSettingsAvailable => true;


        public virtual bool UsingFullPaths { get; set; }

        /// <summary>
        /// Null on a plain base instance; each derived constructor shown here sets it to an empty
        /// binding.
        /// </summary>
        public virtual TagBindingViewModel MainBinding { get; set; }

        public virtual bool BorderAttention { get; set; }
        public virtual double AttentionBorderThickness { get; set; }

        public virtual TagBindingViewModel SettingSourceBinding { get; set; }

        public virtual double SettingConstantValue { get; set; }
        public virtual TagBindingViewModel SettingDestinationBinding { get; set; }

        public virtual bool IsVisible { get; set; }
        public virtual TagBindingViewModel VisibilityBinding { get; set; }
        public virtual int VisibleValue { get; set; }
        public virtual int InvisibleValue { get; set; }

        public virtual Color HighlightColor { get; set; }

        public virtual bool AttentionValue { get; set; }
        public virtual bool BorderAttentionColorOn { get; set; }

        public virtual bool BorderAttentionPropertyAvailable => false;
        public virtual bool IsPIDValue => false;
        /// <summary>
        /// False without a control process; with one, it follows that process's IsAnalog flag.
        /// </summary>
        public virtual bool CanAlarm => ControlProcess != null && ControlProcess.IsAnalog;

        /// <summary>
        /// Can be set only by this class and derived types.
        /// </summary>
        public string ItemFullName { get; protected set; }
        public virtual bool IsControlled { get; set; }

        public virtual bool HasAlarm { get; protected set; }
        public virtual AlarmItem MostImportantActiveAlarm { get; protected set; }
        
        public virtual IFormItemViewModel EditedFormItemForSetpointsForm { get; set; }
        public virtual bool IsSetpointsFormItem => false;

        /// <summary>
        /// Builds a new collection on every read, holding each value of the CustomCommand enum, so
        /// each binding that reads it gets its own instance.
        /// </summary>
        public virtual ObservableCollection<CustomCommand> AvailableCommands => new(Enum.GetValues(typeof(CustomCommand)).OfType<CustomCommand>());

        public virtual bool ShowHoverBorder { get; set; }
        public virtual double HoverBorderThickness { get; set; }
        public virtual bool ShowSelectedBorder { get; set; }
        public virtual double SelectedBorderThickness { get; set; }

        #region ICommand

        /// <summary>
        /// The commands start null, and CopyTo does not copy them, so a copy has no commands until
        /// they are assigned.
        /// </summary>
        public ICommand UpCommand { get; set; }
        public ICommand RightCommand { get; set; }
        public ICommand DownCommand { get; set; }
        public ICommand LeftCommand { get; set; }
        public ICommand UserCustomCommand { get; set; }

        public ICommand RenameCommand { get; set; }
        public ICommand RemoveCommand { get; set; }

        #endregion

        #region TransitionForms

        /// <summary>
        /// Only this class and derived types can raise these events, through the protected On
        /// methods below.
        /// </summary>
        public event EventHandler<TransitionToFormEventArgs> TransitionToFormEvent;
        public event EventHandler AckTheFormEvent;
        public event EventHandler BackwardToFormEvent;
        public event EventHandler ForwardToFormEvent;
        public event EventHandler PreviousToFormEvent;
        public event EventHandler NextToFormEvent;

        #endregion

        #region AlarmsForm

        public event EventHandler AcknowledgeAllEvent;
        public event EventHandler EvaluatedAlarmSignsEvent;

        public GroupIndicatorState GroupState { get; set; }

        #endregion

        public virtual bool SelectedView { get; set; }


        /// <summary>
        /// Leaves every binding and the control process null; the derived constructors create the
        /// bindings they use.
        /// </summary>
        public BaseFormItemViewModel()
        {
        }

        public virtual void InitAlarms()
        {

        }

        /// <summary>
        /// Creates a plain BaseFormItemViewModel. A derived type that does not override this method
        /// gets back a base instance without its own fields.
        /// </summary>
        public virtual BaseFormItemViewModel Copy()
        {
            BaseFormItemViewModel item = new BaseFormItemViewModel();
            CopyTo(item);
            return item;
        }

        /// <summary>
        /// Copies the shared fields onto an existing instance, and derived Copy methods call it
        /// after filling their own fields. Value fields are assigned directly. ControlProcess and
        /// every binding are duplicated through their Copy methods, and a null source yields null
        /// on the target.
        /// </summary>
        public virtual void CopyTo(BaseFormItemViewModel item)
        {
            item.Name = Name;
            item.X = X;
            item.Y = Y;
            item.ItemWidth = ItemWidth;
            item.ItemHeight = ItemHeight;
            item.ZIndex = ZIndex;
            item.ItemColor = ItemColor;
            item.ItemColor1 = ItemColor1;
            item.ItemColor2 = ItemColor2;
            item.Angle = Angle;
            item.XTransform = XTransform;
            item.YTransform = YTransform;

            item.TransitionToFormName = TransitionToFormName;
            item.ControlProcess = ControlProcess?.Copy();
            item.CustomCommandType = CustomCommandType;

            item.MainBinding = MainBinding?.Copy();

            item.BorderAttention = BorderAttention;
            item.AttentionBorderThickness = AttentionBorderThickness;

            item.SettingSourceBinding = SettingSourceBinding?.Copy();
            item.SettingDestinationBinding = SettingDestinationBinding?.Copy();
            item.SettingConstantValue = SettingConstantValue;

            item.IsVisible = IsVisible;
            item.VisibilityBinding = VisibilityBinding?.Copy();
            item.VisibleValue = VisibleValue;
            item.InvisibleValue = InvisibleValue;

            item.HighlightColor = HighlightColor;

            item.ShowHoverBorder = ShowHoverBorder;
            item.HoverBorderThickness = HoverBorderThickness;
            item.ShowSelectedBorder = ShowSelectedBorder;
            item.SelectedBorderThickness = SelectedBorderThickness;
        }

        public virtual void AcknowledgeAll() { }

        /// <summary>
        /// Does nothing when there is no control process, because ControlProcessViewModel is then
        /// null.
        /// </summary>
        public virtual void WriteSetpointsToServer()
        {
            ControlProcessViewModel?.WriteSetpointsToServer();
        }

        public virtual void ResetState() { }

        /// <summary>
        /// Writes the _selected field directly and raises the change notification for Selected by
        /// name. The string must match the bound property's name for bindings to refresh.
        /// </summary>
        public void SimpleSetSelected()
        {
            _selected = true;
            OnPropertyChanged("Selected");
        }

        /// <summary>
        /// Counterpart of SimpleSetSelected that clears the _selected field and sends the same
        /// notification.
        /// </summary>
        public void SimpleSetUnselected()
        {
            _selected = false;
            OnPropertyChanged("Selected");
        }

        /// <summary>
        /// Returns null here; only items that override it supply a trend variable.
        /// </summary>
        public virtual CurrentTrendVariable GetTrendItem()
        {
            return null;
        }

        public virtual void InitActions()
        {
        }

        public virtual void ClearActions()
        {
        }

        public virtual void ExecuteCustomCommand(object parameter)
        {
        }

        public virtual void CommandHandler() { }

        #region RaiseTransitionEvent

        /// <summary>
        /// Raises TransitionToFormEvent with this item as sender and the target form name in the
        /// event arguments; with no subscriber the call does nothing.
        /// </summary>
        protected void OnTransitionToFormEvent(string formName)
        {
            TransitionToFormEvent?.Invoke(this, new TransitionToFormEventArgs(formName));
        }

        /// <summary>
        /// The raisers from here on follow the same pattern, passing this item as sender and
        /// EventArgs.Empty as the arguments.
        /// </summary>
        protected void OnAckTheFormEvent()
        {
            AckTheFormEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void OnBackwardToFormEvent()
        {
            BackwardToFormEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void OnForwardToFormEvent()
        {
            ForwardToFormEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void OnPreviousToFormEvent()
        {
            PreviousToFormEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void OnNextToFormEvent()
        {
            NextToFormEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void OnAcknowledgeAllEvent()
        {
            AcknowledgeAllEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void OnEvaluatedAlarmSignsEvent()
        {
            EvaluatedAlarmSignsEvent?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region

        public virtual void ConvertImagePaths(bool usingFullPaths)
        {
        }

        #endregion

        #region IPaintable

        /// <summary>
        /// Base items expose no members, so a caller walking this list finds nothing to read or
        /// set. To match, GetMemberValue returns null and SetMemberValue ignores its input.
        /// </summary>
        public virtual List<MemberInfo> GetMembers()
        {
            return new List<MemberInfo>();
        }

        public virtual object GetMemberValue(MemberInfo memberInfo)
        {
            return null;
        }

        public virtual void SetMemberValue(MemberInfo memberInfo, object value)
        {
        }

        #endregion

        public virtual void ShowFaceplate()
        {
        }
        /// <summary>
        /// Getter-only with no initializer, so it reads false unless a derived type overrides it.
        /// </summary>
        public virtual bool IsSelfShowFaceplateAvailable { get; }

        /// <summary>
        /// Имя файла формы
        /// </summary>
        public virtual string FileName { get; }

    }
}
