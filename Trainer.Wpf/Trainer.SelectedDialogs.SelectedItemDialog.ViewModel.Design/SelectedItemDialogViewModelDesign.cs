/*
 * Supplies fixed sample data with the same public members as SelectedItemDialogViewModel: a Forms
 * collection, a SaveCommand and a CloseAction. The constructor fills Forms from GetForms, which
 * builds one form holding four configured items and wraps it in a SelectedFormViewModel. Saving is
 * always enabled and does nothing, Clear does nothing, and the methods in the event region have
 * empty bodies.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using System.Windows.Media;

using Trainer.Model.Form.ViewModel;

using Trainer.Model.Item.Library.ElectroValve01.ViewModel.Design;
using Trainer.Model.Item.Library.Button.ViewModel.Design;
using Trainer.Model.Item.Library.BlockArrow.ViewModel.Design;
using Trainer.Model.Item.Library.TextLabel.ViewModel.Design;

using Trainer.CustomEventArgs;

using Shared.MvvmHelpers;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel.Design
{
    public class SelectedItemDialogViewModelDesign
    {
        public Action CloseAction { get; set; }

        public System.Windows.Input.ICommand SaveCommand { get; set; }

        /// <summary>
        /// The initializer's empty collection is replaced in the constructor by one holding the
        /// GetForms result.
        /// </summary>
        public ObservableCollection<SelectedFormViewModel> Forms { get; private set; } = new ObservableCollection<SelectedFormViewModel>();

        public SelectedItemDialogViewModelDesign()
        {
            Forms = new ObservableCollection<SelectedFormViewModel>( GetForms() );

            // CanExecuteSave returns true, so any control bound to SaveCommand stays enabled.
            SaveCommand = new ViewCommand( ExecuteSave, CanExecuteSave );
        }

        bool CanExecuteSave( object parameter )
        {
            return true;
        }

        void ExecuteSave( object parameter )
        {
            
        }

        public void Clear()
        {
            
        }

        #region Event handling

        void FormCloseTabEventHandler( object sender, EventArgs args )
        {
            
        }

        void OpenTabFormEventHandler( object sender, EventArgs args )
        {
            
        }

        void TransitionToFormEventHandler( object sender, TransitionToFormEventArgs args )
        {
           
        }

        void BackwardToFormEventHandler( object sender, EventArgs args )
        {
            
        }

        void ForwardToFormEventHandler( object sender, EventArgs args )
        {
            
        }

        void PreviousToFormEventHandler( object sender, EventArgs args )
        {
            
        }

        void NextToFormEventHandler( object sender, EventArgs args )
        {
            
        }

        void AcknowledgeAllEventHandler( object sender, EventArgs args )
        {
            
        }

        void ToAssociatedFormEventHandler( object sender, EventArgs args )
        {
            
        }
        #endregion

        #region forms
        /// <summary>
        /// The first three items share X = 1 and are stacked one pixel apart: the valve spans Y 1
        /// to 51, the arrow starts at 52 and reaches 102, and the button starts at 103. The label
        /// sits apart at (300, 300), and all four use ZIndex 0.
        /// </summary>
        public List<SelectedFormViewModel> GetForms()
        {
            var valveItem = new ElectroValve01ViewModelDesign();
            valveItem.Name = "Valve";
            valveItem.ItemColor = Colors.Fuchsia;
            valveItem.ItemWidth = 50;
            valveItem.ItemHeight = 50;
            valveItem.X = 1;
            valveItem.Y = 1;
            valveItem.ZIndex = 0;

            var blockArrowItem = new BlockArrowViewModelDesign();
            blockArrowItem.Name = "BlockArrow";
            blockArrowItem.ItemColor = Colors.DarkOrange;
            blockArrowItem.ItemWidth = 250;
            blockArrowItem.ItemHeight = 50;
            blockArrowItem.X = 1;
            blockArrowItem.Y = 52;
            blockArrowItem.ZIndex = 0;
            blockArrowItem.BodySize = 0.2;
            blockArrowItem.HeadAngle = 30;

            var buttonItem = new ButtonViewModelDesign();
            buttonItem.Name = "Button";
            buttonItem.ItemColor = Colors.SkyBlue;
            buttonItem.ItemWidth = 75;
            buttonItem.ItemHeight = 25;
            buttonItem.X = 1;
            buttonItem.Y = 103;
            buttonItem.ZIndex = 0;

            buttonItem.Text = "Button";
            // Button and label set their text styling directly; the label uses size 16 semibold
            // italic against the button's size 12 normal weight.
            buttonItem.FontFamilyName = new System.Windows.Media.FontFamily( "Segoe UI" );
            buttonItem.FontSize = 12;
            buttonItem.TextFontWeight = System.Windows.FontWeights.Normal;
            buttonItem.TextFontStyle = System.Windows.FontStyles.Normal;
            buttonItem.ButtonClickMode = System.Windows.Controls.ClickMode.Press;
            buttonItem.BorderColor = Colors.Black;
            buttonItem.BorderThickness = 1;

            var labelItem1 = new TextLabelViewModelDesign();
            labelItem1.Name = "TextLabel1";
            labelItem1.ItemColor = Colors.BlueViolet;
            labelItem1.ItemWidth = 50;
            labelItem1.ItemHeight = 15;
            labelItem1.X = 300;
            labelItem1.Y = 300;
            labelItem1.ZIndex = 0;
            labelItem1.Text = "TestText";
            labelItem1.FontFamilyName = new System.Windows.Media.FontFamily("Times New Roman");
            labelItem1.FontSize = 16;
            labelItem1.TextFontWeight = System.Windows.FontWeights.SemiBold;
            labelItem1.TextFontStyle = System.Windows.FontStyles.Italic;

            // At 1920 by 500 the form contains every item placed above; the label ends at (350,
            // 315).
            var form1 = new BaseFormViewModel();
            form1.Name = "Form1";
            form1.FormColor = Colors.Black;
            form1.FormWidth = 1920;
            form1.FormHeight = 500;
            form1.Expanded = true;

            // Items are added in this order, so Form.Items lists valve, arrow, button, then label.
            form1.Items.Add( valveItem );
            form1.Items.Add( blockArrowItem );
            form1.Items.Add( buttonItem );
            form1.Items.Add( labelItem1 );

            // AddItems is not called on the wrapper, so its Groups, Items and TreeItems stay empty
            // and the four items are reached only through its Form property.
            return new List<SelectedFormViewModel>()
            {
                new SelectedFormViewModel(form1)
            };
        }
        #endregion
    }
}
