/*
 * Wraps one item member that carries an XLSheetColumnAttribute as a checkable row, and provides
 * the static helper that finds such members on an item.
 */
using System.Collections.Generic;
using System.Reflection;

using Shared.MvvmHelpers;

using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;

using Shared.Reflection.Helpers;

namespace Trainer.SelectedDialogs.CopyItemSettingsDialog.ViewModel
{
    public sealed class CopyItemPropertyViewModel : ViewModelBase
    {
        bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;

            set
            {
                SetValue( ref _isSelected, value, "IsSelected" );
            }
        }

        /// <summary>
        /// Falls back to the member's own name when the attribute's Header is null or empty; e.g. a
        /// member named "ItemColor" with no header shows "ItemColor".
        /// </summary>
        public string Header { get => string.IsNullOrEmpty( PropertyAttribute.Header ) ? ItemProperty.Name : PropertyAttribute.Header; }
        public XLSheetColumnAttribute PropertyAttribute { get; private set; }
        public MemberInfo ItemProperty { get; private set; }

        public CopyItemPropertyViewModel( XLSheetColumnAttribute propertyAttribute, MemberInfo itemProperty )
        {
            PropertyAttribute = propertyAttribute;
            ItemProperty = itemProperty;
        }

        /// <summary>
        /// Keeps the order of item.GetMembers() and returns an empty list when no member has the
        /// attribute.
        /// </summary>
        public static List<MemberInfo> GetAllMembers(IFormItemViewModel item)
        {
            var members = new List<MemberInfo>();

            foreach ( var member in item.GetMembers() ) 
            {
                if ( member.GetMemberAttribute<XLSheetColumnAttribute>() != null )
                {
                    members.Add( member );
                }
            }

            return members;
        }
    }
}
