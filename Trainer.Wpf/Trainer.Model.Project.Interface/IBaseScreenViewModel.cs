namespace Trainer.Model.Project.Interface
{
    /// <summary>
    /// Экран навигации (ячейка верхней панели или экран её иерархии).
    /// </summary>
    public interface IBaseScreenViewModel
    {
        /// <summary>
        /// Имя формы экрана.
        /// </summary>
        string FormName { get; set; }
    }
}
