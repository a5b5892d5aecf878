using System;
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;
using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.CustomEventArgs;
using Trainer.Model.ViewModel;
using Trainer.UserTasksEngine;
using Trainer.UserTasksEngine.AmbientContext;

namespace Trainer.Faceplates.Base.ViewModel
{
    public partial class BaseControlProcessViewModel
    {
        /// <summary>
        /// Имитация значения параметра: прочитанные значения не меняют PV, его задаёт оператор.
        /// </summary>
        public virtual bool IsImitationMode
        {
            // Reports false whenever the PV binding is not set, whatever the binding's own flag
            // says.
            get => PVBinding.IsSet && PVBinding.CurrentBinding.IsImitationMode;
            set
            {
                // An unset PV binding or an unchanged value is ignored. Repeated sets therefore
                // raise no notification and add no log entry.
                if (PVBinding.IsSet && PVBinding.CurrentBinding.IsImitationMode != value)
                {
                    PVBinding.CurrentBinding.IsImitationMode = value;
                    OnPropertyChanged(nameof(IsImitationMode));
                    AddActionMessage(value ? "Имитация включена" : "Имитация отключена", PVBinding);
                }
            }
        }

        /// <summary>
        /// Открыть панель изменения значения: "SP" - задание, "MV" - положение, иначе значение параметра PV
        /// (при имитации - имитируемое значение).
        /// </summary>
        protected virtual void ExecuteChangeValue(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                // A null or non-string parameter falls back to PV.
                string name = parameter as string ?? PVName;
                // Any name other than SP or MV, including an unknown one, edits PV.
                TagBindingViewModel binding = name == SPName ? SVBinding : name == MVName ? MVBinding : PVBinding;
                // Other panels are closed first, so only one change panel is open at a time.
                CloseAllChangePanels();
                // The imitation panel is used only for PV, and only while imitation is on. SP and
                // MV always get the ordinary panel.
                OpenChangeValue(binding == PVBinding && IsImitationMode
                    ? new MonAnSInnerImitationChangeValueViewModel(name, binding, this)
                    : new OriginChangeValueViewModel(name, binding, this));
            }
        }

        /// <summary>
        /// Показать панель изменения значения; применённое значение записывается в журнал сообщений.
        /// </summary>
        protected void OpenChangeValue(OriginChangeValueViewModel changeValue)
        {
            // This runs after a value is applied. It uses the scale's format and unit, which are
            // null when there is no scale. For example, Header "SP", format "F2", unit "m" and
            // value 12.5 give "SP = 12.50 m".
            changeValue.ExtendedProcessing = value => AddActionMessage(
                $"{changeValue.Header} = {value.ToString(changeValue.ValueChangedBinding.Scale?.Format)} {changeValue.ValueChangedBinding.Scale?.MeasureUnit}",
                changeValue.ValueChangedBinding);
            ChangeValue = changeValue;
        }

        /// <summary>
        /// Открыть панель включения/отключения имитации.
        /// </summary>
        protected virtual void ChangeImitationMode(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                CloseAllChangePanels();
                Switch = new ImitationSwitchViewModel(this);
            }
        }

        /// <summary>
        /// Зарегистрировать привязку в службе доступа к данным (только в просмотрщике) и подписать обработчик чтения.
        /// </summary>
        protected static void RegisterBinding(TagBindingViewModel binding, bool write, EventHandler<ValueReadedEventArgs> readedHandler)
        {
            // Outside the viewer, or with an unset binding, nothing is registered and no handler
            // is attached.
            if (BaseViewModel.UsedInViewer && binding.IsSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(binding.CurrentBinding);
                if (write)
                {
                    ServiceContext.DataAccessProvider.AddWriteBinding(binding.CurrentBinding);
                }
                if (readedHandler != null)
                {
                    // Each call attaches the handler again, so registering the same binding twice
                    // makes the handler run twice per read.
                    binding.ValueReaded += readedHandler;
                }
            }
        }

        /// <summary>
        /// Записать значение в источник привязки, если она задана.
        /// </summary>
        protected static void WriteValue(TagBindingViewModel binding, IComparable value)
        {
            // An unset binding is skipped without any error.
            if (binding.IsSet)
            {
                ServiceContext.DataAccessProvider.Write(binding.CurrentBinding, value);
            }
        }

        /// <summary>
        /// Записать в журнал сообщение о действии оператора с текстом text, если журнал включён.
        /// </summary>
        protected void AddActionMessage(string text, TagBindingViewModel binding)
        {
            // Nothing is logged while the alarms log is disabled.
            if (IsEnabledAlarmsLog)
            {
                var message = CreateBlankMessage(DateTime.Now.Ticks, binding);
                message.Message = $"{Name} {Description}. {text}";
                message.BackgroundColor = Colors.Teal.ToString();
                message.ForegroundColor = Colors.White.ToString();
                AlarmStorageContext.Storage.Add(message);
            }
        }

        /// <summary>
        /// Записать в журнал сообщение, оформленное сообщениями фейсплейта, и действие оператора для заданий.
        /// </summary>
        protected void AddConfiguredMessage(long tripTicks, TagBindingViewModel binding, Action<AlarmItem> configure, UserActionItem userAction)
        {
            // Unlike AddActionMessage, this logs regardless of IsEnabledAlarmsLog and also records
            // the user action. configure must not be null.
            var message = CreateBlankMessage(tripTicks, binding);
            configure(message);
            AlarmStorageContext.Storage.Add(message);
            TasksContext.Instance.AddUserAction(ItemFullName, userAction);
        }
    }
}
