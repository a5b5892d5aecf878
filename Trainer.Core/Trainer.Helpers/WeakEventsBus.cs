/*
 * Shares navigation callbacks between the code that assigns them and the code that fires them, one
 * delegate per navigation or acknowledge-all action.
 */
using System;
using Trainer.CustomEventArgs;

namespace Trainer.Helpers
{
    /// <summary>
    /// Общая шина событий навигации: главная модель представления назначает обработчики,
    /// формы, элементы и функциональные клавиши их вызывают.
    /// </summary>
    public class WeakEventsBus
    {
        /// <summary>
        /// These are settable delegate properties, not events: assigning one replaces any earlier
        /// handler instead of adding to it, an unassigned one is null, and any holder of the bus
        /// may invoke it.
        /// </summary>
        public EventHandler<EventArgs> FormCloseTabEventHandler { get; set; }
        public EventHandler<EventArgs> OpenTabFormEventHandler { get; set; }
        public EventHandler<TransitionToFormEventArgs> TransitionToFormEventHandler { get; set; }
        public EventHandler<TransitionToItemEventArgs> TransitionToItemEventHandler { get; set; }
        public EventHandler<TransitionToAlarmsEventArgs> TransitionToAlarmsEventHandler { get; set; }
        public EventHandler<EventArgs> BackwardToFormEventHandler { get; set; }
        public EventHandler<EventArgs> ForwardToFormEventHandler { get; set; }
        public EventHandler<EventArgs> PreviousToFormEventHandler { get; set; }
        public EventHandler<EventArgs> NextToFormEventHandler { get; set; }
        public EventHandler<EventArgs> AcknowledgeAllEventHandler { get; set; }
        public EventHandler<EventArgs> ToAssociatedFormEventHandler { get; set; }
    }
}
