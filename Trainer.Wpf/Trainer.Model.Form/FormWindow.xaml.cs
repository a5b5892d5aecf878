/*
 * Window that shows one form view model. The constructor links both ways: the window gets the view
 * model as its DataContext, and the view model gets GetWindow to reach the window. Show brings an
 * already open window for the same FileName to the front instead of opening a second one.
 * ShowDialog always opens a new modal window.
 */
using System;
using System.Linq;

using Trainer.Model.Form.Interface;

namespace Trainer.Model.Form
{
   public partial class FormWindow : System.Windows.Window
   {
      public FormWindow(IFormViewModel formViewModel)
      {
         this.DataContext = formViewModel;
         formViewModel.GetWindow = () => this;
         InitializeComponent();
      }

      public static FormWindow Show(IFormViewModel formViewModel, System.Windows.Window owner)
      {
         if (owner != null)
         {
            // Only windows owned by the given owner are searched; with a null owner a new window
            // is always created.
            foreach (FormWindow item in owner.OwnedWindows.OfType<FormWindow>())
            {
               IFormViewModel formVM = item.DataContext as IFormViewModel;
               if (formVM != null)
               {
                  // Windows are matched by exact FileName; the first match is activated and
                  // returned.
                  if (formVM.FileName.Equals(formViewModel.FileName))
                  {
                     item.Activate();
                     return item;
                  }
               }
            }
         }

         FormWindow result = new FormWindow(formViewModel)
         {
            Owner = owner
         };

         result.Show();
         return result;
      }

      public static FormWindow ShowDialog(IFormViewModel formViewModel, System.Windows.Window owner)
      {
         FormWindow result = new FormWindow(formViewModel)
         {
            Owner = owner
         };

         // Blocks until the user closes the window, so the window returned is already closed.
         result.ShowDialog();
         return result;
      }
   }
}
