namespace Trainer.Model.Item.Interfaces
{
    /// <summary>
    /// Модель представления элемента формы: с дискретными состояниями.
    /// </summary>
    public interface IFormDiscreteStateItemViewModel : IFormItemViewModel
    {
    }
}
