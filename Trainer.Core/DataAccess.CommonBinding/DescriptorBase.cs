namespace DataAccess.CommonBinding.VariableDescriptor
{
    /// <summary>
    /// Описание переменной на источнике данных, найденное поставщиком данных для привязки.
    /// </summary>
    public abstract class DescriptorBase
    {
        /// <summary>
        /// Переменная не найдена или последнее чтение не удалось.
        /// </summary>
        public bool IsFailed { get; set; }
    }
}
