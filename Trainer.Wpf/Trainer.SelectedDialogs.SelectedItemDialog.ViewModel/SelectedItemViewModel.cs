/*
 * Leaf node of the selection tree wrapping one form item; Show returns its Item once the dialog is
 * confirmed with this node selected.
 */
using System;

using Trainer.Model.Item.Interfaces;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    public class SelectedItemViewModel : SelectedBaseViewModel
    {
        IFormItemViewModel _item;
        public override string Name { get => _item.Name; }
        public IFormItemViewModel Item { get => _item; }

        /// <summary>
        /// Shows the item's ToString() text.
        /// </summary>
        public string ItemTypeName { get => _item.ToString(); }

        public SelectedItemViewModel( IFormItemViewModel item )
            : base( item )
        {
            _item = item ?? throw new ArgumentNullException( "SelectedItemViewModel argument item is null." );
        }
    }
}
