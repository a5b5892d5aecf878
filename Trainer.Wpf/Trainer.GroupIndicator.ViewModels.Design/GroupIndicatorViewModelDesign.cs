namespace Trainer.GroupIndicator.ViewModels.Design
{
    /// <summary>
    /// Групповой сигнализатор для конструктора: неквитированная авария.
    /// </summary>
    public class GroupIndicatorViewModelDesign
    {
        public bool HasAlarm { get; set; } = true;
        public bool HasWarning { get; set; }
        public bool IsUnacknowledged { get; set; } = true;
        public bool IsPidIndicator { get; set; }
    }
}
