using System;
using System.Windows;
using System.Windows.Input;
using Shared.MvvmHelpers;
using Trainer.CustomEventArgs;
using Trainer.Helpers;

namespace Trainer.Model.ViewModel;

/// <summary>
/// Модель представления функциональных клавиш.
/// </summary>
public class FuncKeyViewModel : ViewModelBase
{
    /// <summary>
    /// Модель функциональной клавиши.
    /// </summary>
    protected readonly FuncKey _funcKey;

    /// <summary>
    /// Шина событий.
    /// </summary>
    private WeakEventsBus? _eventsBus;

    /// <summary>
    /// Значение клавиши.
    /// </summary>
    public Key KeyValue
    {
        get
        {
            return _funcKey.KeyValue;
        }

        // Writes go straight into the wrapped FuncKey, so the serialized model always matches the
        // view. Change notification is raised even when the value is unchanged.
        set
        {
            _funcKey.KeyValue = value;
            OnPropertyChanged(nameof(KeyValue));
        }
    }

    /// <summary>
    /// Тип задаваемой команды.
    /// </summary>
    public CustomCommand CustomCommandType
    {
        get
        {
            return _funcKey.CustomCommandType;
        }

        set
        {
            _funcKey.CustomCommandType = value;
            OnPropertyChanged(nameof(CustomCommandType));
        }
    }

    /// <summary>
    /// Имя формы, на которую необходимо перейти.
    /// </summary>
    public string? TransitionToFormName
    {
        get
        {
            return _funcKey.TransitionToFormName;
        }

        set
        {
            _funcKey.TransitionToFormName = value;
            OnPropertyChanged(nameof(TransitionToFormName));
        }
    }

    /// <summary>
    /// Команда, выполняющая задаваемые действия функциональных клавиш.
    /// </summary>
    public ICommand ExecuteCommand { get; private set; }

    /// <summary>
    /// Событие, возникающее при необходимости перехода на переопределенную форму.
    /// </summary>
    public event EventHandler<TransitionToFormEventArgs>? TransitionToFormEvent;

    /// <summary>
    /// Событие, возникающее при необходимости подтверждения всех тревог на форме.
    /// </summary>
    public event EventHandler? AckTheFormEvent;

    /// <summary>
    /// Событие, возникающее при необходимости возврата к предыдущей форме по иерархии истории.
    /// </summary>
    public event EventHandler? BackwardToFormEvent;

    /// <summary>
    /// Событие, возникающее при необходимости возврата к следующей форме по иерархии истории.
    /// </summary>
    public event EventHandler? ForwardToFormEvent;

    /// <summary>
    /// Событие, возникающее при необходимости возврата к предыдущей форме по иерархии проектных форм.
    /// </summary>
    public event EventHandler? PreviousToFormEvent;

    /// <summary>
    /// Событие, возникающее при необходимости перехода к следующей форме по иерархии проектных форм.
    /// </summary>
    public event EventHandler? NextToFormEvent;

    /// <summary>
    /// Событие, возникающее при необходимости подтверждения всех тревог на всех формах.
    /// </summary>
    public event EventHandler? AcknowledgeAllEvent;

    /// <summary>
    /// Событие, возникающее при необходимости перехода на связанную форму.
    /// </summary>
    public event EventHandler? ToAssociatedFormEvent;

    /// <summary>
    /// Событие, возникающее при необходимости отображения окна с журналом тревог.
    /// </summary>
    public event EventHandler<TransitionToAlarmsEventArgs>? TransitionToAlarmsEvent;

    /// <summary>
    /// Создает модель представления функциональных клавиш.
    /// </summary>
    /// <param name="funcKey">Модель функциональных клавиш.</param>
    /// <param name="eventsBus">Шина событий.</param>
    public FuncKeyViewModel(FuncKey funcKey, WeakEventsBus eventsBus)
    {
        _funcKey = funcKey ?? throw new ArgumentNullException("FuncKeyViewModel argument funcKey is null.");

        // eventsBus is not null-checked; in viewer mode it is dereferenced below for every command
        // type that has a case.
        _eventsBus = eventsBus;

        // The command is always executable and ignores its parameter; what it does depends only on
        // CustomCommandType at the moment of execution.
        ExecuteCommand = new ViewCommand(Execute, _ => true);

        // Bus handlers are wired only in viewer mode. Otherwise Execute still raises the events,
        // but only handlers attached to them directly will hear them.
        if (BaseViewModel.UsedInViewer)
        {
            // The command type is read once, here, so changing CustomCommandType afterwards
            // neither adds nor removes a bus subscription; the key keeps raising events, but only
            // the event chosen at construction reaches the bus.
            switch (CustomCommandType)
            {
                case CustomCommand.TransitionToForm:
                    // A bus without a handler for the configured command fails construction
                    // instead of leaving the key silently inert. The same rule holds for every
                    // case below.
                    if (_eventsBus.TransitionToFormEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel TransitionToFormEventHandler is null");
                    }

                    // The event name must match the declared event exactly, so nameof is used. The
                    // weak manager does not make this view model hold its listener strongly.
                    WeakEventManager<FuncKeyViewModel, TransitionToFormEventArgs>.AddHandler(this, nameof(TransitionToFormEvent), _eventsBus.TransitionToFormEventHandler);

                    break;
                case CustomCommand.BackwardToForm:
                    if (_eventsBus.BackwardToFormEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel BackwardToFormEventHandler is null");
                    }

                    WeakEventManager<FuncKeyViewModel, EventArgs>.AddHandler(this, nameof(BackwardToFormEvent), _eventsBus.BackwardToFormEventHandler);

                    break;
                case CustomCommand.ForwardToForm:
                    if (_eventsBus.ForwardToFormEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel ForwardToFormEventHandler is null");
                    }

                    WeakEventManager<FuncKeyViewModel, EventArgs>.AddHandler(this, nameof(ForwardToFormEvent), _eventsBus.ForwardToFormEventHandler);

                    break;
                case CustomCommand.PreviousToForm:
                    if (_eventsBus.PreviousToFormEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel PreviousToFormEventHandler is null");
                    }

                    WeakEventManager<FuncKeyViewModel, EventArgs>.AddHandler(this, nameof(PreviousToFormEvent), _eventsBus.PreviousToFormEventHandler);

                    break;
                case CustomCommand.NextToForm:
                    if (_eventsBus.NextToFormEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel NextToFormEventHandler is null");
                    }

                    WeakEventManager<FuncKeyViewModel, EventArgs>.AddHandler(this, nameof(NextToFormEvent), _eventsBus.NextToFormEventHandler);

                    break;
                case CustomCommand.AcknowledgeAll:
                    if (_eventsBus.AcknowledgeAllEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel AcknowledgeAllEventHandler is null");
                    }

                    WeakEventManager<FuncKeyViewModel, EventArgs>.AddHandler(this, nameof(AcknowledgeAllEvent), _eventsBus.AcknowledgeAllEventHandler);

                    break;
                case CustomCommand.ToAssociatedForm:
                    if (_eventsBus.ToAssociatedFormEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel ToAssociatedFormEventHandler is null");
                    }

                    WeakEventManager<FuncKeyViewModel, EventArgs>.AddHandler(this, nameof(ToAssociatedFormEvent), _eventsBus.ToAssociatedFormEventHandler);

                    break;
                case CustomCommand.ShowAlarms:
                    if (_eventsBus.TransitionToAlarmsEventHandler == null)
                    {
                        throw new InvalidOperationException("FuncKeyViewModel TransitionToAlarmsEventHandler is null");
                    }

                    WeakEventManager<FuncKeyViewModel, TransitionToAlarmsEventArgs>.AddHandler(this, nameof(TransitionToAlarmsEvent), _eventsBus.TransitionToAlarmsEventHandler);

                    break;
                // AckTheForm, ShowControlWindow and the other types get no bus handler.
                // AckTheFormEvent still fires from Execute for direct subscribers.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Выполнить работу функциональной клавиши.
    /// </summary>
    /// <param name="parameter">Параметр.</param>
    private void Execute(object? parameter)
    {
        switch (CustomCommandType)
        {
            case CustomCommand.TransitionToForm:
                // A null or empty target form name makes the key do nothing.
                if (!String.IsNullOrEmpty(TransitionToFormName))
                {
                    OnTransitionToFormEvent(TransitionToFormName);
                }

                break;
            case CustomCommand.AckTheForm:
                OnAckTheFormEvent();

                break;
            case CustomCommand.BackwardToForm:
                OnBackwardToFormEvent();

                break;
            case CustomCommand.ForwardToForm:
                OnForwardToFormEvent();

                break;
            case CustomCommand.PreviousToForm:
                OnPreviousToFormEvent();

                break;
            case CustomCommand.NextToForm:
                OnNextToFormEvent();

                break;
            case CustomCommand.AcknowledgeAll:
                OnAcknowledgeAllEvent();

                break;
            case CustomCommand.ToAssociatedForm:
                OnToAssociatedFormEvent();

                break;
            case CustomCommand.ShowAlarms:
                OnTransitionToAlarmsEvent();

                break;
            // Command types without a case, such as ShowControlWindow or BinarySwitch, are ignored
            // here.
            default:
                break;
        }
    }

    /// <summary>
    /// Вызвать событие TransitionToFormEvent.
    /// </summary>
    /// <param name="formName">Имя формы, на которую необходимо перейти.</param>
    private void OnTransitionToFormEvent(string formName)
    {
        // Each raise passes fresh arguments that carry the name current at that moment.
        TransitionToFormEvent?.Invoke(this, new TransitionToFormEventArgs(formName));
    }

    /// <summary>
    /// Вызвать событие AckTheFormEvent.
    /// </summary>
    private void OnAckTheFormEvent()
    {
        AckTheFormEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Вызвать событие BackwardToFormEvent.
    /// </summary>
    private void OnBackwardToFormEvent()
    {
        BackwardToFormEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Вызвать событие ForwardToFormEvent.
    /// </summary>
    private void OnForwardToFormEvent()
    {
        ForwardToFormEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Вызвать событие PreviousToFormEvent.
    /// </summary>
    private void OnPreviousToFormEvent()
    {
        PreviousToFormEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Вызвать событие NextToFormEvent.
    /// </summary>
    private void OnNextToFormEvent()
    {
        NextToFormEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Вызвать событие AcknowledgeAllEvent.
    /// </summary>
    private void OnAcknowledgeAllEvent()
    {
        AcknowledgeAllEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Вызвать событие ToAssociatedFormEvent.
    /// </summary>
    private void OnToAssociatedFormEvent()
    {
        ToAssociatedFormEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Вызвать событие TransitionToAlarmsEvent.
    /// </summary>
    private void OnTransitionToAlarmsEvent()
    {
        // The alarms event carries no data of its own; handlers get a new, empty argument object
        // each time.
        TransitionToAlarmsEvent?.Invoke(this, new TransitionToAlarmsEventArgs());
    }
}
