using System;
using System.Collections.Generic;
using DataAccess.CommonBinding.VariableDescriptor;

namespace DataAccess.Service
{
    /// <summary>
    /// Подключение к источнику данных (OPC-серверу или брокеру сообщений), общее для всех поставщиков данных.
    /// </summary>
    public abstract class DataAccessClient
    {
        /// <summary>
        /// Находит переменную на источнике; IsFailed, если источник её не знает.
        /// </summary>
        public abstract DescriptorBase Resolve(string source);

        /// <summary>
        /// Читает переменные; для каждой выставляет IsFailed и возвращает значение (null у неудачных).
        /// </summary>
        public abstract IComparable[] Read(IList<DescriptorBase> descriptors);

        /// <summary>
        /// Записывает значение переменной на источник.
        /// </summary>
        public abstract void Write(DescriptorBase descriptor, IComparable value);

        /// <summary>
        /// Имена всех переменных источника.
        /// </summary>
        public abstract List<string> FetchAllSources();

        /// <summary>
        /// Закрывает подключение.
        /// </summary>
        public abstract void Close();
    }
}
