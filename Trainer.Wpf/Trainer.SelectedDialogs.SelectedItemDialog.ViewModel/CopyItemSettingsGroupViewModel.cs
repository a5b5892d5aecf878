/*
 * Group node for the copy-settings target tree: AddItems keeps a group's items using the same four
 * tests as CopyItemSettingsFormViewModel, in the same order, and never looks at IsPIDValue.
 */
using System;

using Trainer.Model.GroupItems.ViewModel;

using Trainer.SelectedDialogs.CopyItemSettingsDialog.ViewModel;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    public sealed class CopyItemSettingsGroupViewModel : SelectedGroupViewModel
    {
        CopyItemSettingsDialogViewModel _owner;

        public CopyItemSettingsGroupViewModel( GroupViewModel group, CopyItemSettingsDialogViewModel owner )
            : base( group )
        {
            _owner = owner ?? throw new ArgumentNullException( "CopyItemSettingsGroupViewModel argument owner is null." );
        }

        public override void AddItems()
        {
            foreach ( var item in Group.Items )
            {
                // Skips the source item, so settings are never copied onto the item they come
                // from.
                if ( item != _owner.Source )
                {
                    if ( _owner.IsSameType == false || _owner.Source.GetType() == item.GetType() )
                    {
                        // A FilterByName shorter than three characters disables the name test.
                        if ( _owner.FilterByName.Length <= 2 || item.Name.Contains( _owner.FilterByName ) )
                        {
                            // When types may differ, only items holding every selected property
                            // pass.
                            if ( _owner.IsSameType || _owner.CheckItemContainsAllSelectedProperties( item ) )
                            {
                                Items.Add( new CopyItemSettingsItemViewModel( item ) );
                            }
                        }

                    }
                }
            }
        }
    }
}
