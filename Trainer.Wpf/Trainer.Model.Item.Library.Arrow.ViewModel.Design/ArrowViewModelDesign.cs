using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Arrow.ViewModel.Design
{
    public sealed class ArrowViewModelDesign : BaseFormDiscreteStateItemViewModel
    {
        #region New

        public ArrowViewModelDesign()
        {
            Color1 = Colors.Green;
            Color2 = Colors.Yellow;
            Color3 = Colors.White;
            Color4 = Colors.BlueViolet;
            Color5 = Colors.Transparent;
            ItemWidth = 150.0;
            ItemHeight = 150.0;
            ItemColor = DefaultColors.DefaultColor;
            // The first item value is set to 1 and the others to 0, so the preview has one active
            // value.
            ItemValue1 = 1;
            ItemValue2 = 0;
            ItemValue3 = 0;
            ItemValue4 = 0;
            ItemValue5 = 0;
        }

        #endregion

        /// <summary>
        /// Returns a fixed label because there is no model item to take a name from.
        /// </summary>
        public override string ToString() => "Arrow";
    }
}
