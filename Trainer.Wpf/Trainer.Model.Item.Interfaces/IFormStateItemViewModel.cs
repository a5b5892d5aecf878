namespace Trainer.Model.Item.Interfaces
{
    /// <summary>
    /// Модель представления элемента формы: аналоговый (норма/предупреждение/авария).
    /// </summary>
    public interface IFormStateItemViewModel : IFormItemViewModel
    {
    }
}
