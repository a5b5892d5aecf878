/*
 * Form node for the copy-settings target tree: instead of the base class's IsPIDValue test, it
 * asks the owning CopyItemSettingsDialogViewModel which groups and items may receive settings
 * copied from its Source.
 */
using System;

using Trainer.Model.Form.Interface;

using Trainer.SelectedDialogs.CopyItemSettingsDialog.ViewModel;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    public sealed class CopyItemSettingsFormViewModel : SelectedFormViewModel
    {
        CopyItemSettingsDialogViewModel _owner;

        public CopyItemSettingsFormViewModel( IFormViewModel form, CopyItemSettingsDialogViewModel owner )
            : base( form )
        {
            _owner = owner ?? throw new ArgumentNullException( "CopyItemSettingsFormViewModel argument owner is null." );
        }

        public override void AddItems()
        {
            foreach ( var group in Form.Groups )
            {
                var viewModel = new CopyItemSettingsGroupViewModel( group, _owner );
                viewModel.AddItems();

                // A group is shown only when at least one of its items passes the same filter, so
                // empty groups never appear.
                if ( viewModel.Items.Count > 0 )
                {
                    Groups.Add( viewModel );
                    TreeItems.Add( viewModel );
                }
            }

            foreach ( var item in Form.Items )
            {
                if ( item != _owner.Source )
                {
                    if ( _owner.IsSameType == false || _owner.Source.GetType() == item.GetType() )
                    {
                        // The name test applies only from three characters: "ab" keeps every item,
                        // while "abc" keeps only names containing "abc" with an exact,
                        // case-sensitive match.
                        if ( _owner.FilterByName.Length <= 2 || item.Name.Contains( _owner.FilterByName ) )
                        {
                            // With IsSameType the types already match, so the property check runs
                            // only when mixed types are allowed.
                            if ( _owner.IsSameType || _owner.CheckItemContainsAllSelectedProperties( item ) )
                            {
                                var viewModel = new CopyItemSettingsItemViewModel( item );
                                Items.Add( viewModel );
                                TreeItems.Add( viewModel );
                            }
                        }
                    }
                }
            }
        }
    }
}
