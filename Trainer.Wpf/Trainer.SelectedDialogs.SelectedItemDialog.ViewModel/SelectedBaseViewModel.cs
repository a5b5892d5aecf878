/*
 * Base node of the selection tree: wraps one model object, exposes its Name, and tracks the tree's
 * Selected and Expanded flags with change notification.
 */
using System;

using Trainer.Model.Interface;

using Shared.MvvmHelpers;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    public class SelectedBaseViewModel : ViewModelBase
    {
        IBaseViewModel _base;
        bool _selected = false;
        bool _expanded = false;

        public virtual string Name { get => _base.Name; }
        public virtual IBaseViewModel Base { get => _base; }

        public virtual bool Selected
        {
            get => _selected;

            set
            {
                SetValue( ref _selected, value, "Selected" );
                // Selecting any node stores it in the static
                // SelectedItemDialogViewModel.SelectedItem, so the last node set to true wins;
                // setting false leaves that property unchanged.
                if ( _selected )
                {
                    SelectedItemDialogViewModel.SelectedItem = this;
                }
            }
        }

        public virtual bool Expanded
        {
            get => _expanded;

            set
            {
                SetValue( ref _expanded, value, "Expanded" );
            }
        }

        public SelectedBaseViewModel( IBaseViewModel baseItem )
        {
            _base = baseItem ?? throw new ArgumentNullException( "SelectedBaseViewModel argument baseItem is null." );
        }
    }
}
