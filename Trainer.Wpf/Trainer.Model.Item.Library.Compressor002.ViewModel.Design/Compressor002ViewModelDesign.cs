/*
 * Design-time view model for the Compressor002 element with no model object behind it. Its
 * parameterless constructor fills fixed sample values so the view can render in a designer. The
 * five colors match Compressor002Item's defaults, the size is 50 by 50 and the command is
 * ShowControlWindow. ItemValue1 is 1 and the other four values are 0.
 */
using System.Windows;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Compressor002.ViewModel.Design
{
    public sealed class Compressor002ViewModelDesign : BaseFormDiscreteStateItemViewModel
    {
        public override bool CommandSettingsAvailable
        {
            get
            {
                return false;
            }
        }

        public override bool BorderAttentionPropertyAvailable
        {
            get
            {
                return true;
            }
        }

        public Compressor002ViewModelDesign() : base()
        {
            CustomCommandType = CustomCommand.ShowControlWindow;
            Color1 = Colors.Green;
            Color2 = Colors.White;
            Color3 = Colors.BlueViolet;
            Color4 = Colors.Transparent;
            Color5 = Colors.Transparent;
            ItemWidth = 50;
            ItemHeight = 50;
            ItemColor = DefaultColors.DefaultColor;
            ItemValue1 = 1;
            ItemValue2 = 0;
            ItemValue3 = 0;
            ItemValue4 = 0;
            ItemValue5 = 0;
        }

        public override string ToString()
        {
            return "Compressor 002";
        }
    }
}
