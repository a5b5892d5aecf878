namespace Trainer.Model.Item.Interfaces
{
    /// <summary>
    /// Модель представления элемента формы: переключатель с состояниями переключения.
    /// </summary>
    public interface IFormSwitchStateItemViewModel : IFormItemViewModel
    {
    }
}
