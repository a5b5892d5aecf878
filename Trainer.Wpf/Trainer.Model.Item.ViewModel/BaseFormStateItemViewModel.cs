/*
 * Form item whose look follows a state: it keeps colors for the normal, alarm, danger, failure and
 * invalid states, along with four limits, a range, a display format and tag bindings for the
 * limits and the range. The constructor takes its colors from DefaultColors and creates empty
 * bindings. Copy clones all of these, including the current ItemState, before CopyTo copies the
 * base fields.
 */
using DataAccess.CommonBinding.ViewModel;
using System.Windows;
using System.Windows.Media;
using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Item.ViewModel
{
    public class BaseFormStateItemViewModel : BaseFormItemViewModel, IFormStateItemViewModel
    {
        public virtual Color NormalColor { get; set; }
        public virtual Color AlarmColor { get; set; }
        public virtual Color DangerColor { get; set; }
        public virtual Color FailureColor { get; set; }
        public virtual Color InvalidColor { get; set; }

        /// <summary>
        /// The limits get no constructor default and start at 0.0, as Minimum and Maximum do.
        /// </summary>
        public virtual double HiHi { get; set; }
        public virtual double Hi { get; set; }
        public virtual double Lo { get; set; }
        public virtual double LoLo { get; set; }

        public virtual double Minimum { get; set; }
        public virtual double Maximum { get; set; }

        /// <summary>
        /// Copy carries this value over, so a clone starts in the same state as its source.
        /// </summary>
        public virtual State ItemState { get; set; }

        /// <summary>
        /// Standard .NET numeric format string; the default F0 shows no decimals, so 12.6 is shown
        /// as 13.
        /// </summary>
        public virtual string Format { get; set; }

        /// <summary>
        /// Each limit and range binding starts as an empty binding and is duplicated through its
        /// own Copy method by Copy; a null binding stays null on the clone.
        /// </summary>
        public virtual TagBindingViewModel HiHiBinding { get; set; }
        public virtual TagBindingViewModel HiBinding { get; set; }
        public virtual TagBindingViewModel LoBinding { get; set; }
        public virtual TagBindingViewModel LoLoBinding { get; set; }

        public virtual TagBindingViewModel MinimumBinding { get; set; }
        public virtual TagBindingViewModel MaximumBinding { get; set; }

        public BaseFormStateItemViewModel() : base()
        {
            NormalColor = DefaultColors.NormalColor;
            AlarmColor = DefaultColors.AlarmColor;
            DangerColor = DefaultColors.DangerColor;
            FailureColor = DefaultColors.FailureColor;
            InvalidColor = DefaultColors.InvalidColor;

            MainBinding = new TagBindingViewModel(string.Empty);

            HiHiBinding = new TagBindingViewModel(string.Empty);
            HiBinding = new TagBindingViewModel(string.Empty);
            LoBinding = new TagBindingViewModel(string.Empty);
            LoLoBinding = new TagBindingViewModel(string.Empty);

            MinimumBinding = new TagBindingViewModel(string.Empty);
            MaximumBinding = new TagBindingViewModel(string.Empty);

            Format = "F0";
        }

        public override BaseFormItemViewModel Copy()
        {
            BaseFormStateItemViewModel item = new BaseFormStateItemViewModel
            {
                NormalColor = NormalColor,
                AlarmColor = AlarmColor,
                DangerColor = DangerColor,
                FailureColor = FailureColor,
                InvalidColor = InvalidColor,

                ItemState = ItemState,

                HiHi = HiHi,
                Hi = Hi,
                Lo = Lo,
                LoLo = LoLo,

                Minimum = Minimum,
                Maximum = Maximum,

                Format = Format,

                HiHiBinding = HiHiBinding?.Copy(),
                HiBinding = HiBinding?.Copy(),
                LoBinding = LoBinding?.Copy(),
                LoLoBinding = LoLoBinding?.Copy(),

                MinimumBinding = MinimumBinding?.Copy(),
                MaximumBinding = MaximumBinding?.Copy()
            };

            CopyTo(item);

            return item;
        }

    }
}
