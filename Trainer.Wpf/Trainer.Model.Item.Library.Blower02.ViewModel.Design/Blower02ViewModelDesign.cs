using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Blower02.ViewModel.Design
{
    public sealed class Blower02ViewModelDesign : BaseFormDiscreteStateItemViewModel
    {
        #region New

        /// <summary>
        /// Matches the runtime view model, which fixes the command to ShowControlWindow, so there
        /// are no command settings to edit.
        /// </summary>
        public override bool CommandSettingsAvailable => false;

        public override bool BorderAttentionPropertyAvailable => true;

        public Blower02ViewModelDesign()
        {
            CustomCommandType = CustomCommand.ShowControlWindow;
            Color1 = Colors.Green;
            Color2 = Colors.White;
            Color3 = Colors.BlueViolet;
            Color4 = Colors.Transparent;
            Color5 = Colors.Transparent;
            ItemWidth = 54.0;
            ItemHeight = 46.0;
            ItemColor = DefaultColors.DefaultColor;
            // Only the first item value is set to 1, the others to 0.
            ItemValue1 = 1;
            ItemValue2 = 0;
            ItemValue3 = 0;
            ItemValue4 = 0;
            ItemValue5 = 0;
        }

        #endregion

        public override string ToString() => "Blower 02";
    }
}
