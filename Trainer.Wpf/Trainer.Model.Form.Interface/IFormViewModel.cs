/*
 * Contract through which a form is seen by its owners. It covers the form's settings, its item and
 * group collections, its place among the project's forms (ProjectForms, Owner, OwnHierarchy),
 * editing commands, events for alarm signs, removal, renaming and description changes, and
 * operations to evaluate attention, find an item by full name and acknowledge. It declares no
 * behaviour, so each implementer decides how Items and CanvasItems relate and when each event
 * fires.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Trainer.Alarm.Storage;
using Trainer.CustomEventArgs;
using Trainer.GroupIndicator.Interfaces;
using Trainer.Model.GroupItems.ViewModel;
using Trainer.Model.Interface;
using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Form.Interface
{
    /// <summary>
    /// Модель представления формы (мнемосхемы).
    /// </summary>
    public interface IFormViewModel : IBaseViewModel
    {
        string Description { get; set; }
        bool IsWindowForm { get; set; }
        bool UsingFullPaths { get; set; }
        string FileName { get; }
        /// <summary>
        /// GetWindow is a delegate assigned from outside, so the window is fetched on demand.
        /// Invoking it while it is still null throws NullReferenceException.
        /// </summary>
        Func<Window> GetWindow { get; set; }
        IGroupIndicatorViewModel GroupIndicator { get; set; }
        ObservableCollection<GroupViewModel> Groups { get; }
        ObservableCollection<IFormItemViewModel> Items { get; }
        ObservableCollection<IFormItemViewModel> CanvasItems { get; }
        ObservableCollection<IFormViewModel> ProjectForms { get; set; }
        List<IFormViewModel> OwnHierarchy { get; set; }
        IFormViewModel Owner { get; set; }

        ICommand NewItemCommand { get; set; }
        ICommand PasteCommand { get; set; }
        ICommand RenameCommand { get; set; }
        ICommand RemoveCommand { get; set; }

        event EventHandler<AlarmItemSignsEventArgs> EvaluatedAlarmSignsEvent;
        event EventHandler RemovedEvent;
        event EventHandler<RenamedEventArgs> RenamedEvent;
        event EventHandler DescriptionChangedEvent;

        void EvaluateAttentionValue();
        bool ContainsItem(string itemFullName);
        void Acknowledge();
    }
}
