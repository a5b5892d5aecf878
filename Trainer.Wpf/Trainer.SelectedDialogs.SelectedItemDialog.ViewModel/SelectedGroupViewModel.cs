/*
 * Group node of the selection tree; AddItems wraps each of the group's items whose IsPIDValue is
 * true, in the group's own order.
 */
using System;
using System.Collections.ObjectModel;

using Trainer.Model.GroupItems.ViewModel;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    public class SelectedGroupViewModel : SelectedBaseViewModel
    {
        GroupViewModel _group;
        public override string Name { get => _group.Name; }
        public GroupViewModel Group { get => _group; }

        /// <summary>
        /// Filled only by AddItems; it starts empty, and derived classes such as the copy-settings
        /// group apply their own filter.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> Items { get; private set; } = new ObservableCollection<SelectedItemViewModel>();

        public SelectedGroupViewModel(GroupViewModel group)
            : base( group )
        {
            _group = group ?? throw new ArgumentNullException( "SelectedGroupViewModel argument group is null." );
        }

        public virtual void AddItems()
        {
            foreach ( var item in _group.Items )
            {
                if ( item.IsPIDValue )
                {
                    Items.Add( new SelectedItemViewModel( item ) );
                }
            }
        }
    }
}
