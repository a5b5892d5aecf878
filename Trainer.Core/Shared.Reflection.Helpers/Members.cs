using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Shared.Reflection.Helpers
{
    /// <summary>
    /// Доступ к открытым свойствам и полям объекта через отражение.
    /// </summary>
    public static class Members
    {
        /// <summary>
        /// Открытые свойства и поля экземпляра.
        /// </summary>
        public static List<MemberInfo> GetMembers(object obj)
        {
            return obj.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m is FieldInfo || m is PropertyInfo)
                .ToList();
        }

        /// <summary>
        /// Значение свойства или поля.
        /// </summary>
        public static T GetValue<T>(MemberInfo member, object obj)
        {
            return (T)(member is PropertyInfo property ? property.GetValue(obj) : ((FieldInfo)member).GetValue(obj));
        }

        /// <summary>
        /// Записывает значение свойства или поля.
        /// </summary>
        public static void SetValue(MemberInfo member, object obj, object value)
        {
            if (member is PropertyInfo property)
            {
                property.SetValue(obj, value);
            }
            else
            {
                ((FieldInfo)member).SetValue(obj, value);
            }
        }

        /// <summary>
        /// Атрибут вида <typeparamref name="T"/> члена или null.
        /// </summary>
        public static T GetMemberAttribute<T>(this MemberInfo member) where T : Attribute
        {
            return member.GetCustomAttribute<T>(true);
        }
    }
}
