namespace Trainer.Model.Item.Interfaces
{
    /// <summary>
    /// Модель представления элемента формы: переключатель Вкл/Выкл.
    /// </summary>
    public interface IFormSwitchItemViewModel : IFormItemViewModel
    {
    }
}
