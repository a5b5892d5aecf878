/*
 * Contract through which forms, groups and the project handle one form item. It covers position
 * and zoom, selection state, path mode, the click command type, alarm and group-indicator state,
 * the control-panel process and its view model, rename and remove commands, and events for
 * acknowledging the form and reporting alarm signs. It also declares lifecycle operations for
 * alarms, actions, state reset and setpoints, plus reading and writing item members through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;

using Trainer.Alarm.GroupState;
using Trainer.Alarm.Storage;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model.Interface;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Interfaces
{
    /// <summary>
    /// Модель представления элемента формы, как её видят форма, группа, проект и приложения.
    /// </summary>
    public interface IFormItemViewModel : IBaseViewModel
    {
        /// <summary>
        /// Typed as BaseViewModel so that either a form or a group can own the item.
        /// GroupViewModel's constructor sets it to the group.
        /// </summary>
        BaseViewModel Parent { get; set; }
        bool Catched { get; set; }
        double FormZoom { get; set; }
        double X { get; set; }
        double Y { get; set; }
        bool SelectedView { get; set; }
        bool UsingFullPaths { get; set; }
        CustomCommand CustomCommandType { get; set; }
        string ItemFullName { get; }
        bool CanAlarm { get; }
        bool AttentionValue { get; set; }
        bool HasAlarm { get; }
        AlarmItem MostImportantActiveAlarm { get; }
        GroupIndicatorState GroupState { get; set; }
        BaseControlProcess ControlProcess { get; set; }
        BaseControlProcessViewModel ControlProcessViewModel { get; }
        bool IsPIDValue { get; }
        ICommand RenameCommand { get; set; }
        ICommand RemoveCommand { get; set; }

        event EventHandler AckTheFormEvent;
        event EventHandler EvaluatedAlarmSignsEvent;

        void InitAlarms();
        void AcknowledgeAll();
        void Rename(string itemName);
        void InitActions();
        void ClearActions();
        void ResetState();
        void WriteSetpointsToServer();
        /// <summary>
        /// GetMemberValue and SetMemberValue take a MemberInfo, such as one of those returned here.
        /// </summary>
        List<MemberInfo> GetMembers();
        object GetMemberValue(MemberInfo memberInfo);
        void SetMemberValue(MemberInfo memberInfo, object value);
    }
}
