namespace WelraDor.Common.Contracts
{
    /// <summary>
    /// Описание переменной для тренда: источник, имя, единицы и пределы шкалы.
    /// </summary>
    public class ValueMetadata
    {
        public string Source { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string EngUnit { get; set; }
        public string Low { get; set; }
        public string High { get; set; }
    }
}
