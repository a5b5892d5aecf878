using Trainer.Helpers;

namespace Trainer.Model.Project.ViewModel
{
    /// <summary>
    /// Ячейка верхней панели экранов: корень своей иерархии навигации.
    /// </summary>
    public class TopScreenViewModel : BaseScreenViewModel
    {
        private readonly TopScreenModel _model;

        /// <summary>
        /// Строка ячейки.
        /// </summary>
        public int Row => _model.Row;

        /// <summary>
        /// Столбец ячейки.
        /// </summary>
        public int Column => _model.Column;

        public TopScreenViewModel(TopScreensPanelViewModel container, TopScreenModel model, ProjectViewModel project, WeakEventsBus eventsBus)
            : base(null, container, model, project, eventsBus)
        {
            _model = model;
        }

        /// <summary>
        /// Ячейку панели удалить нельзя (число ячеек задаётся строками и столбцами панели).
        /// </summary>
        protected override bool CanRemove(object parameter)
        {
            return false;
        }
    }
}
