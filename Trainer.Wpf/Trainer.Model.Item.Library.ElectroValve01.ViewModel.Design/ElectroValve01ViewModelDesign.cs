/*
 * Design-time view model for the first electro valve, filled with fixed sample values so the
 * designer can render its views without a real item. The size of 75 by 85 and variant 1 match the
 * defaults set in ElectroValve01Item's constructor, and the selected variant is simply the first
 * entry of the shared variant list.
 */
using System.Collections.Generic;
using System.Linq;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.Item.Valves.ViewModel.Design;

namespace Trainer.Model.Item.Library.ElectroValve01.ViewModel.Design
{
    public sealed class ElectroValve01ViewModelDesign : ValveCmdStateItemViewModelDesign
    {
        public int Variant { get; set; }

        public List<ElectroValve01VariantViewModel> Variants { get; private set; }

        public ElectroValve01VariantViewModel SelectedVariant { get; set; }

        public ElectroValve01ViewModelDesign()
        {
            ItemWidth = 75;
            ItemHeight = 85;

            Variant = 1;

            Variants = ElectroValve01VariantViewModel.GetVariants();
            SelectedVariant = Variants.FirstOrDefault();
        }

        public override string ToString()
        {
            return "Electro Valve 01";
        }
    }
}
