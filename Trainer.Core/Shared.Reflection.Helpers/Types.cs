using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Reflection.Helpers
{
    /// <summary>
    /// Поиск типов и создание их экземпляров.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// Неабстрактные наследники типа из сборки, в которой он объявлен.
        /// </summary>
        public static IEnumerable<Type> GetAllSubclassOf(Type baseType)
        {
            return baseType.Assembly.GetTypes().Where(type => type.IsSubclassOf(baseType) && !type.IsAbstract);
        }

        /// <summary>
        /// Экземпляр типа, созданный конструктором без параметров; null, если такого конструктора нет.
        /// </summary>
        public static object GetInstanceOf(Type type)
        {
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }
    }
}
