/*
 * Builds a tree of the project's forms, groups and PID-value items, shows it modally and returns
 * the item the user confirms. Nodes write themselves into the static SelectedItem; SaveCommand is
 * enabled only while that is an item node, and saving runs the CloseAction the window installed,
 * ending the dialog with true.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Trainer.Model.ViewModel;
using Trainer.Model.Form.Interface;
using Trainer.Model.Item.Interfaces;

using Trainer.SelectedDialogs.SelectedItemDialog.View;

using Shared.MvvmHelpers;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    public class SelectedItemDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so every dialog instance shares it and it keeps its value after a dialog closes
        /// until a node is selected again.
        /// </summary>
        public static SelectedBaseViewModel SelectedItem { get; set; }

        public Action CloseAction { get; set; }

        public System.Windows.Input.ICommand SaveCommand { get; set; }

        public ObservableCollection<SelectedFormViewModel> Forms { get; private set; } = new ObservableCollection<SelectedFormViewModel>();

        public SelectedItemDialogViewModel()
        {
            SaveCommand = new ViewCommand( ExecuteSave, CanExecuteSave );

            // Forms is still empty here; the project constructor calls this again after filling
            // it.
            DefaultSelected();
        }

        public SelectedItemDialogViewModel( BaseViewModel project )
            : this()
        {
            foreach ( var form in project.GetForms() )
            {
                var viewModel = (IFormViewModel)form;

                // A form is skipped when none of its CanvasItems has IsPIDValue.
                if ( viewModel.CanvasItems.Any( e => e.IsPIDValue ) )
                {
                    var selectedForm = new SelectedFormViewModel( viewModel );
                    selectedForm.AddItems();
                    Forms.Add( selectedForm );
                }
            }

            DefaultSelected();
        }

        public static IFormItemViewModel Show(BaseViewModel project)
        {
            var view = new SelectedItemView( new SelectedItemDialogViewModel( project ) )
            {
                Owner = System.Windows.Application.Current.MainWindow
            };

            bool? result = view.ShowDialog();

            // A false or null result, such as closing the window without saving, returns null.
            if ( result.HasValue && result.Value )
            {
                if ( SelectedItem is SelectedItemViewModel itemViewModel )
                {
                    return itemViewModel.Item;
                }
            }

            return null;
         }

        bool CanExecuteSave( object parameter )
        {
            return SelectedItem != null && SelectedItem is SelectedItemViewModel;
        }

        void ExecuteSave( object parameter )
        {
            CloseAction?.Invoke();
        }

        /// <summary>
        /// Selects the first form that has a group item or a direct item; each inner loop only
        /// tests for an element. This puts a form node into SelectedItem, so Save stays disabled
        /// until an item is picked.
        /// </summary>
        protected void DefaultSelected()
        {
            foreach ( var form in Forms )
            {
                foreach ( var group in form.Groups )
                {
                    foreach ( var item in group.Items )
                    {
                        form.Selected = true;
                        return;

                    }
                }

                foreach ( var item in form.Items )
                {
                    form.Selected = true;
                    return;
                }
            }
        }
    }
}
