/*
 * Turns a classic button into a toggle for one tag: in the viewer, each command execution reads
 * the tag and writes back the opposite of 0 or 1. The command type is pinned to a binary switch
 * and command settings are hidden from editing. The switch tag is registered for both reading and
 * writing when it is set.
 */
using System;
using System.IO;
using Trainer.Model.Item.Library.ClassicButton.ViewModel;
using Trainer.Model.Item.ViewModel;
using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;
using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Item.Library.SwitchButton.ViewModel
{
    public sealed class SwitchButtonViewModel : ClassicButtonViewModel
    {
        #region Fields

        private readonly SwitchButtonItem _switchButtonItem;

        #endregion

        #region Properties

        public TagBindingViewModel SwitchButtonBinding { get; set; }

        public string SwitchButtonSource
        {
            get => _switchButtonItem.SwitchButtonSource;
            set
            {
                _switchButtonItem.SwitchButtonSource = value;
                OnPropertyChanged(nameof(SwitchButtonSource));
            }
        }

        public override CustomCommand CustomCommandType
        {
            get
            {
                // Any other stored command type is overwritten on the item as soon as it is read,
                // so a value passed to the setter only lasts until the next read.
                if (_modelItem.CustomCommandType != CustomCommand.BinarySwitch)
                {
                    _modelItem.CustomCommandType = CustomCommand.BinarySwitch;
                }
                return _modelItem.CustomCommandType;
            }
            set
            {
                _modelItem.CustomCommandType = value;
                OnPropertyChanged(nameof(CustomCommandType));
                OnPropertyChanged(nameof(IsShowControlWindowCommand));
            }
        }

        public override bool CommandSettingsAvailable => false;

        #endregion

        #region Constructors

        public SwitchButtonViewModel(SwitchButtonItem switchButtonItem) : base(switchButtonItem)
        {
            _switchButtonItem = switchButtonItem ??
                                throw new ArgumentNullException(
                                    $"{nameof(SwitchButtonViewModel)} argument {nameof(switchButtonItem)} is null.");
            
            SwitchButtonBinding =
                new TagBindingViewModel(this.SwitchButtonSource).Subscribe(source => SwitchButtonSource = source);

            // The same tag is read to learn the current state and written to flip it, so it is
            // registered both ways.
            if (UsedInViewer && !SwitchButtonBinding.IsNotSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(SwitchButtonBinding.CurrentBinding);
                ServiceContext.DataAccessProvider.AddWriteBinding(SwitchButtonBinding.CurrentBinding);
            }
        }

        #endregion

        #region Methods

        private void BinarySwitch()
        {
            // Only 0 and 1 are toggled; any other value writes nothing.
            var value = SwitchButtonBinding.ToInt();
            if (value == 1)
            {
                ServiceContext.DataAccessProvider.Write(SwitchButtonBinding.CurrentBinding, 0);
            }
            else if (value == 0)
            {
                ServiceContext.DataAccessProvider.Write(SwitchButtonBinding.CurrentBinding, 1);
            }
        }

        /// <summary>
        /// Clones the item and wraps the clone in a new view model.
        /// </summary>
        public override BaseFormItemViewModel Copy() => new SwitchButtonViewModel(_switchButtonItem.Copy() as SwitchButtonItem);

        /// <summary>
        /// The new item is placed in the directory of the form file.
        /// </summary>
        public override ModelFormItem NewItem(string formFileName, string itemName) => ModelFormItem.New<SwitchButtonItem>(Path.GetDirectoryName(formFileName), itemName);

        #endregion

        public override string ToString() => _switchButtonItem.ItemName;

        #region Commands

        public override void ExecuteCustomCommand(object parameter)
        {
            if (!UsedInViewer) return;
            // When selection borders are shown, the first click on an unselected button only
            // selects it after clearing other selections; a later click toggles.
            if (!SelectedView && ShowSelectedBorder)
            {
                Parent?.UnselectItems();
                SelectedView = true;
            }
            else if (CustomCommandType == CustomCommand.BinarySwitch)
            {
                BinarySwitch();
            }
        }
        #endregion
    }
}
