namespace Trainer.Model.Item.Interfaces
{
    /// <summary>
    /// Модель представления элемента формы: индикатор значения.
    /// </summary>
    public interface IFormProgressItemViewModel : IFormItemViewModel
    {
    }
}
