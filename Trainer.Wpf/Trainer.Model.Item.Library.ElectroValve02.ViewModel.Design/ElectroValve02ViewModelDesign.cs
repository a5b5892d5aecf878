/*
 * Design-time view model for the second electro valve, carrying sample fill and text colours,
 * limits, size and variant so the designer can render its views. The values repeat the defaults
 * set in ElectroValve02Item's constructor. The current state text colour is fixed to the
 * intermediate text colour, black, and the selected variant is the first entry of the shared list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.Item.Valves.ViewModel.Design;

namespace Trainer.Model.Item.Library.ElectroValve02.ViewModel.Design
{
    public sealed class ElectroValve02ViewModelDesign : ValveCmdStateItemViewModelDesign
    {
        public Color ClosedTextColor { get; set; }
        public Color IntermediateTextColor { get; set; }
        public Color OpenedTextColor { get; set; }
        public Color DetachedTextColor { get; set; }
        public int Variant { get; set; }

        public List<ElectroValve02VariantViewModel> Variants { get; private set; }

        public ElectroValve02VariantViewModel SelectedVariant { get; set; }

        public Color CurrentStateTextColor { get; private set; }

        public ElectroValve02ViewModelDesign()
        {
            ClosedColor = Colors.Black;
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Lime;

            ClosedTextColor = Colors.Yellow;
            IntermediateTextColor = Colors.Black;
            OpenedTextColor = Colors.Black;
            DetachedTextColor = Colors.Black;

            CloseLimit = 2;
            OpenLimit = 98;

            ItemWidth = 75;
            ItemHeight = 85;

            Variant = 1;

            Variants = ElectroValve02VariantViewModel.GetVariants();
            SelectedVariant = Variants.FirstOrDefault();

            CurrentStateTextColor = IntermediateTextColor;
        }

        public override string ToString()
        {
            return "Electro Valve 02";
        }
    }
}
