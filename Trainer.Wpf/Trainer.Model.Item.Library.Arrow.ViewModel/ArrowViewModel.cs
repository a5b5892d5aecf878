/*
 * Runtime view model for an arrow item, wrapping a discrete-state model item passed to the base
 * class. The constructor runs viewer setup and then editor setup, depending on global flags in
 * BaseViewModel. Copy and NewItem produce fresh arrow items for the editor.
 */
using System.IO;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.Arrow.ViewModel
{
    public sealed class ArrowViewModel : FormDiscreteStateItemViewModel
    {
        #region Constructor

        public ArrowViewModel(ModelFormDiscreteStateItem modelDiscreteStateItem)
          : base(modelDiscreteStateItem)
        {
            // The two flags are checked separately, so when both are set InitView runs before
            // InitEdit; when neither is set, no setup runs.
            if (BaseViewModel.UsedInViewer)
                InitView();
            if (!BaseViewModel.UsedInEditor)
                return;
            InitEdit();
        }

        #endregion

        /// <summary>
        /// Wraps a copy of the model item in a new view model, so the copy does not share model
        /// state with this one.
        /// </summary>
        public override BaseFormItemViewModel Copy() => new ArrowViewModel(_modelDiscreteStateItem.Copy() as ModelFormDiscreteStateItem);

        /// <summary>
        /// The new item is created in the folder that holds the form file.
        /// </summary>
        public override ModelFormItem NewItem(string formFileName, string itemName) => ModelFormItem.New<ArrowItem>(Path.GetDirectoryName(formFileName), itemName);

        public override string ToString() => _modelDiscreteStateItem.ItemName;
    }
}
