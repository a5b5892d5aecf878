/*
 * View model for the CustomValve01 valve that adds an STT tag binding to the base valve's main and
 * MV bindings. In the viewer it derives a valve state from the main value and the MV value. It
 * writes that state as an integer to the STT tag whenever either value is read, and it sets
 * CurrentState from the value it reads back from STT. InitState seeds the state once during
 * construction when both bindings are set. Outside the viewer the STT binding is clamped to a
 * fixed value and is not registered with data access.
 */
using Trainer.Model.Item.ViewModel;
using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;
using System;
using System.IO;
using System.Windows;
using Trainer.CustomEventArgs;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model.Item.Valves.ViewModel;
using Trainer.Model.ViewModel;
using Trainer.Model.Valves;

namespace Trainer.Model.Item.Library.CustomValve01.ViewModel
{
    public sealed class CustomValve01ViewModel : ValveCmdStateItemViewModel
    {
        private readonly CustomValve01Item _model;

        public TagBindingViewModel STTBinding { get; set; }

        public string STTSource
        {
            get => _model.STTSource;
            set { _model.STTSource = value; OnPropertyChanged(nameof(STTSource)); }
        }

        public CustomValve01ViewModel(CustomValve01Item model) : base(model)
        {
            _model = model ?? throw new ArgumentNullException("CustomValve01ViewModel argument model is null.");

            // The callback stores any source newly chosen for the binding into the model through
            // STTSource, which also raises the change notification.
            STTBinding = new TagBindingViewModel(STTSource).Subscribe((source) =>
            {
                STTSource = source;
            });

            if (BaseViewModel.UsedInViewer)
            {
                // Регистрация читаемых привязок
                if (STTBinding.IsSet)
                {
                    // STT is registered only when it has a source. The write registration below
                    // also needs MainBinding, because StateProcessing cannot produce a state to
                    // write without the main value.
                    ServiceContext.DataAccessProvider.AddReadBinding(STTBinding.CurrentBinding);

                    // Пишем в STT значения
                    if (MainBinding.IsSet)
                        ServiceContext.DataAccessProvider.AddWriteBinding(STTBinding.CurrentBinding);

                    // Обработчик считанной привязки
                    STTBinding.ValueReaded += STTReadedHandler;
                }
            }
            else  // Тренажер не запущен
            {
                // Outside the viewer the binding shows the fixed value 2, and no read or write
                // registration takes place.
                STTBinding.SetClampValue(2);
            }

            // Runs after STTBinding is built; it does nothing unless the viewer is active and both
            // MainBinding and MVBinding are set.
            InitState();
        }



        protected override void InitState()
        {
            // Both values must be bound before a state is derived.
            if (BaseViewModel.UsedInViewer && MainBinding.IsSet && MVBinding.IsSet)
            {
                var processingState = StateProcessing();
                if (processingState.HasValue)
                    SwitchValveState(processingState.Value);
            }
        }

        /// <summary>
        /// Returns null when either binding value cannot be converted to double, because the empty
        /// catch swallows the exception; callers then skip the state switch or the STT write.
        /// </summary>
        private ValveStates? StateProcessing()
        {
            var processingState = default(ValveStates?);

            try
            {
                var pv = MainBinding.ToDouble(); // значение процесса
                var mv = MVBinding.ToDouble(); // заданное значение

                processingState = StateProcessing(pv, mv);
            }
            catch { }

            return processingState;
        }

        /// <summary>
        /// Limits are checked before the PV against MV comparison. With OpenLimit 90 and CloseLimit
        /// 10, middleLimit is (90 - 10) / 2 + 10 = 50. With the open limit enabled, pv 92 gives
        /// Opened; with it disabled, Opened needs pv above 50 and close to the main scale's
        /// maximum. If no limit matches, pv 40 with mv 70 gives Opening, pv 70 with mv 40 gives
        /// Closing, and exactly equal values give Intermediate.
        /// </summary>
        private ValveStates StateProcessing(double pv, double mv)
        {
            var middleLimit = (OpenLimit - CloseLimit) / 2 + CloseLimit;

            if (IsEnabledOpenLimit)
            {
                if (pv >= OpenLimit)
                    return ValveStates.Opened;
            }
            else
                if (pv > middleLimit && Shared.Utils.DoubleUtil.AreClose(pv, MainBinding.Scale.Maximum))
                return ValveStates.Opened;

            if (IsEnabledCloseLimit)
            {
                if (pv <= CloseLimit)
                    return ValveStates.Closed;
            }
            else
                if (pv < middleLimit && Shared.Utils.DoubleUtil.AreClose(pv, MainBinding.Scale.Minimum))
                return ValveStates.Closed;

            if (pv > mv) return ValveStates.Closing;
            if (pv < mv) return ValveStates.Opening;

            return ValveStates.Intermediate;
        }

        protected override void SwitchValveState(ValveStates processingState)
        {
            // Assigns the backing field through the base SetValue helper under CurrentState's
            // name, instead of going through the CurrentState setter.
            SetValue(ref _currentState, processingState, nameof(CurrentState));
        }

        #region Service ISourceObject/INewSourceObject/IDataTemplateCopy Members

        public override BaseFormItemViewModel Copy()
        {
            // The new view model wraps a copy of the item, so STTSource is carried over by
            // CustomValve01Item.Copy.
            return new CustomValve01ViewModel(_model.Copy() as CustomValve01Item);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            return ModelFormItem.New<CustomValve01Item>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _model.ItemName;
        }

        #endregion

        #region Event Handlers

        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // A main-value read recomputes the state only when MV is also bound, and sends its
            // integer value to STT. STTReadedHandler turns that integer back into CurrentState
            // when STT is read.
            if (MVBinding.IsSet)
            {
                var state = StateProcessing();
                if (state.HasValue && STTBinding.IsSet)
                    ServiceContext.DataAccessProvider.Write(STTBinding.CurrentBinding, (int)state.Value);
            }
        }

        protected override void MVBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Counterpart of MainBindingReadedHandler for MV reads; here MainBinding must be set.
            if (MainBinding.IsSet)
            {
                var state = StateProcessing();
                if (state.HasValue && STTBinding.IsSet)
                    ServiceContext.DataAccessProvider.Write(STTBinding.CurrentBinding, (int)state.Value);
            }
        }

        private void STTReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // The integer is cast directly to ValveStates. A value that cannot be converted to int
            // is dropped by the empty catch and leaves CurrentState unchanged.
            try
            {
                var sttValue = args.ToInt();
                CurrentState = (ValveStates)sttValue;
            }
            catch { }
        }

        #endregion
    }
}
