namespace Trainer.Faceplates.Base.Interfaces
{
    /// <summary>
    /// Настройки панели изменения значения фейсплейта.
    /// </summary>
    public interface IChangeValuePropertiesViewModel
    {
        /// <summary>
        /// Наибольший шаг изменения значения кнопками панели, %.
        /// </summary>
        double MaxPercentageStepInChangeValuePanel { get; set; }

        /// <summary>
        /// Панель изменения значения работает в процентах шкалы.
        /// </summary>
        bool IsPercentageChangeValuePanel { get; set; }
    }
}
