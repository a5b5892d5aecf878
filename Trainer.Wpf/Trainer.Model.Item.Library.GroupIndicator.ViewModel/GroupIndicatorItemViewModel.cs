/*
 * Connects a group indicator item to alarm events. It wraps the item's indicator model in a view
 * model tied to the item's event bus and overrides the alarm handlers so each reacts only to
 * alarms whose source equals the main binding's source. On a match it stores the group state,
 * passes that value to the indicator and re-evaluates attention. Single-alarm events are matched
 * directly; batch events are matched through the last arguments found for that source.
 */
using System;
using System.IO;

using Trainer.Alarm.Storage;
using Trainer.GroupIndicator.ViewModels;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.GroupIndicator.ViewModel
{
    public sealed class GroupIndicatorItemViewModel : FormItemViewModel
    {
        private readonly GroupIndicatorItem _model;
        public GroupIndicatorViewModel Indicator { get; set; }

        public GroupIndicatorItemViewModel(GroupIndicatorItem model) : base(model)
        {
            _model = model ?? throw new ArgumentNullException($"GroupIndicatorItemViewModel argument model is null.");
            // _modelItem comes from the base class, and the indicator view model shares its event
            // bus.
            Indicator = new GroupIndicatorViewModel(model.Indicator, _modelItem.EventsBus);
        }

        public override BaseFormItemViewModel Copy()
        {
            return new GroupIndicatorItemViewModel(_model.Copy() as GroupIndicatorItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            return ModelFormItem.New<GroupIndicatorItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _model.ItemName;
        }

        protected override void AddItemEventHandler(object sender, AlarmItemEventArgs e)
        {
            // Nothing happens when MainBinding is not set or when the alarm comes from another
            // source.
            if (MainBinding.IsSet && e.Alarm.Source == MainBinding.Source)
            {
                GroupState = e.GroupState;
                Indicator.SetGroupState(GroupState);
                EvaluateAttentionValue();
            }
        }

        protected override void UpdateItemEventHandler(object sender, AlarmItemEventArgs e)
        {
            if (MainBinding.IsSet && e.Alarm.Source == MainBinding.Source)
            {
                GroupState = e.GroupState;
                Indicator.SetGroupState(GroupState);
                EvaluateAttentionValue();
            }
        }

        protected override void UpdateItemsEventHandler(object sender, AlarmItemsEventArgs e)
        {
            if (MainBinding.IsSet)
            {
                // Of all arguments in the batch, only the last one for this source is applied.
                // When the lookup returns null, the state is left as it was.
                AlarmItemEventArgs alarmItemEventArgs = e.GetLastSourceArgs(MainBinding.Source);
                if (alarmItemEventArgs != null)
                {
                    GroupState = alarmItemEventArgs.GroupState;
                    Indicator.SetGroupState(GroupState);
                    EvaluateAttentionValue();
                }
            }
        }

        protected override void RemovedItemsEventHandler(object sender, AlarmItemsEventArgs e)
        {
            if (MainBinding.IsSet)
            {
                // The same last-for-source lookup as for updates applies, so a removal batch
                // changes the state only when it holds an entry for this source.
                AlarmItemEventArgs alarmItemEventArgs = e.GetLastSourceArgs(MainBinding.Source);
                if (alarmItemEventArgs != null)
                {
                    GroupState = alarmItemEventArgs.GroupState;
                    Indicator.SetGroupState(GroupState);
                    EvaluateAttentionValue();
                }
            }
        }
    }
}
