using Trainer.Model.Project.ViewModel;

namespace Trainer.Model.Project.Interface
{
    /// <summary>
    /// Панель верхних экранов и их иерархий навигации.
    /// </summary>
    public interface ITopScreensPanelViewModel
    {
        /// <summary>
        /// Экран формы или null.
        /// </summary>
        BaseScreenViewModel GetScreen(string formName);

        IBaseScreenViewModel GetLeftScreen(string formName);
        IBaseScreenViewModel GetUpScreen(string formName);
        IBaseScreenViewModel GetDownScreen(string formName);
        IBaseScreenViewModel GetRightScreen(string formName);

        /// <summary>
        /// Отмечает экран формы (или снимает отметки, если форма ни на одном экране).
        /// </summary>
        void CheckScreen(string formName);

        /// <summary>
        /// Снимает отметку со всех экранов.
        /// </summary>
        void UncheckAllScreens();
    }
}
