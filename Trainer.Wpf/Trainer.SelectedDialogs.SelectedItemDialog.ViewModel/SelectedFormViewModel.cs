/*
 * Form node of the selection tree. AddItems wraps the form's groups and its direct items, keeping
 * each in its own typed collection and also in TreeItems, which holds groups first and then items
 * as one list of children.
 */
using System;
using System.Collections.ObjectModel;

using Trainer.Model.Form.Interface;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    public class SelectedFormViewModel : SelectedBaseViewModel
    {
        IFormViewModel _form;

        public override string Name { get => _form.Name; }
        public IFormViewModel Form { get => _form; }

        public ObservableCollection<SelectedBaseViewModel> TreeItems { get; private set; }

        public ObservableCollection<SelectedGroupViewModel> Groups { get; private set; }
        public ObservableCollection<SelectedItemViewModel> Items { get; private set; }

        public SelectedFormViewModel( IFormViewModel form )
            : base( form )
        {
            _form = form ?? throw new ArgumentNullException( "SelectedFormViewModel argument form is null." );

            TreeItems = new ObservableCollection<SelectedBaseViewModel>();
            Groups = new ObservableCollection<SelectedGroupViewModel>();
            Items = new ObservableCollection<SelectedItemViewModel>();
        }

        public virtual void AddItems()
        {
            foreach ( var group in _form.Groups )
            {
                var viewModel = new SelectedGroupViewModel( group );
                viewModel.AddItems();

                // Groups are added even when none of their items has IsPIDValue, unlike in the
                // copy-settings form node.
                Groups.Add( viewModel );
                TreeItems.Add( viewModel );
            }

            // Only items with IsPIDValue become nodes; calling AddItems again appends duplicates,
            // since nothing is cleared first.
            foreach ( var item in _form.Items )
            {
                if ( item.IsPIDValue )
                {
                    var viewModel = new SelectedItemViewModel( item );

                    Items.Add( viewModel );
                    TreeItems.Add( viewModel );
                }
            }
        }
    }
}
