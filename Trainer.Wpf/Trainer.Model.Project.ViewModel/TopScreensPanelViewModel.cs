/*
 * Keeps a grid of top-screen cells sized by the project model's row and column counts, an index
 * from form name to screen, a list of forms not yet placed on any screen, and a single checked
 * screen. BuildScreens rebuilds all of these from scratch whenever the grid size changes. Screens
 * report changes back through AddScreenToIndex, RemoveScreenFromIndex and Checked. Forms added to
 * or removed from the project update the free list through the Forms collection event. Navigation
 * lookups resolve a form name through the index and then ask the found screen for its neighbour.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

using Shared.MvvmHelpers;

using Trainer.Helpers;
using Trainer.Model.Form.Interface;
using Trainer.Model.Project.Interface;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Project.ViewModel
{
    /// <summary>
    /// Верхняя панель экранов: сетка ячеек (строки × столбцы), у каждой — форма и иерархия навигации.
    /// </summary>
    public class TopScreensPanelViewModel : ViewModelBase, ITopScreensPanelViewModel
    {
        private readonly ProjectViewModel _project;
        /// <summary>
        /// Every layout property reads and writes this project model directly, so panel edits
        /// become part of the saved project.
        /// </summary>
        private readonly ModelProject _model;
        private readonly WeakEventsBus _eventsBus;

        /// <summary>
        /// Экраны по имени их формы.
        /// </summary>
        private readonly Dictionary<string, BaseScreenViewModel> _index = new Dictionary<string, BaseScreenViewModel>();

        /// <summary>
        /// Holds at most one checked screen, so that Checked can clear the previous one.
        /// </summary>
        private BaseScreenViewModel _selectedScreen;

        /// <summary>
        /// Ячейки панели по строкам.
        /// </summary>
        public ObservableCollection<TopScreenViewModel> Screens { get; } = new ObservableCollection<TopScreenViewModel>();

        /// <summary>
        /// Формы, ещё не назначенные ни одному экрану.
        /// </summary>
        public ObservableCollection<BaseViewModel> FreeScreens { get; } = new ObservableCollection<BaseViewModel>();

        /// <summary>
        /// Отмеченный экран.
        /// </summary>
        public BaseScreenViewModel SelectedScreen
        {
            get => _selectedScreen;
            // The setter is private, so only Checked and UncheckAllScreens change the selection.
            private set => SetValue(ref _selectedScreen, value);
        }

        /// <summary>
        /// Число строк.
        /// </summary>
        public int Rows
        {
            get => _model.TopScreensRows;
            set
            {
                _model.TopScreensRows = value;
                OnPropertyChanged();
                // The rebuild drops the checked screen and the index and recreates every cell.
                // Model entries for cells outside the new row and column range stay in TopScreens
                // but get no view model.
                BuildScreens();
            }
        }

        /// <summary>
        /// Число столбцов.
        /// </summary>
        public int Columns
        {
            get => _model.TopScreensColumns;
            set
            {
                _model.TopScreensColumns = value;
                OnPropertyChanged();
                BuildScreens();
            }
        }

        /// <summary>
        /// Высота строки.
        /// </summary>
        public int RowHeight
        {
            get => _model.TopScreensRowHeight;
            // Size and font properties only notify the view and do not rebuild, because the number
            // of cells stays the same.
            set { _model.TopScreensRowHeight = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Ширина ячейки.
        /// </summary>
        public int CellWidth
        {
            get => _model.TopScreensCellWidth;
            set { _model.TopScreensCellWidth = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Ширина группового сигнализатора ячейки.
        /// </summary>
        public int IndicatorWidth
        {
            get => _model.TopScreensIndicatorWidth;
            set { _model.TopScreensIndicatorWidth = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Размер шрифта имён экранов.
        /// </summary>
        public double FontSize
        {
            get => _model.TopScreensFont.Size;
            set { _model.TopScreensFont.Size = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Размер шрифта групповых сигнализаторов.
        /// </summary>
        public double IndicatorFontSize
        {
            get => _model.TopScreensGroupIndicatorFont.Size;
            set { _model.TopScreensGroupIndicatorFont.Size = value; OnPropertyChanged(); }
        }

        public TopScreensPanelViewModel(ProjectViewModel project, WeakEventsBus eventsBus)
        {
            _project = project;
            _model = project.Project;
            _eventsBus = eventsBus;

            // The subscription keeps the free list in step with forms added or removed later.
            // BuildScreens then fills the list with the forms present now.
            _project.Forms.CollectionChanged += FormsChangedHandler;
            BuildScreens();
        }

        /// <inheritdoc/>
        public BaseScreenViewModel GetScreen(string formName)
        {
            // A null or empty name returns null without a lookup, so the dictionary never receives
            // a null key.
            return !string.IsNullOrEmpty(formName) && _index.TryGetValue(formName, out var screen) ? screen : null;
        }

        /// <inheritdoc/>
        public IBaseScreenViewModel GetLeftScreen(string formName) => GetScreen(formName)?.GetLeftScreen();

        /// <inheritdoc/>
        public IBaseScreenViewModel GetUpScreen(string formName) => GetScreen(formName)?.GetUpScreen();

        /// <inheritdoc/>
        public IBaseScreenViewModel GetDownScreen(string formName) => GetScreen(formName)?.GetDownScreen();

        /// <inheritdoc/>
        public IBaseScreenViewModel GetRightScreen(string formName) => GetScreen(formName)?.GetRightScreen();

        /// <inheritdoc/>
        public void CheckScreen(string formName)
        {
            // An unknown or empty form name clears the selection. For a found screen, this method
            // only sets its IsChecked flag.
            var screen = GetScreen(formName);
            if (screen == null)
            {
                UncheckAllScreens();
            }
            else
            {
                screen.IsChecked = true;
            }
        }

        /// <inheritdoc/>
        public void UncheckAllScreens()
        {
            // The flag on the old screen is cleared before the reference to it is dropped.
            if (SelectedScreen != null)
            {
                SelectedScreen.IsChecked = false;
            }
            SelectedScreen = null;
        }

        /// <summary>
        /// Отмечает экран, снимая отметку с предыдущего.
        /// </summary>
        public void Checked(BaseScreenViewModel screen)
        {
            // Checking the already selected screen again skips the unchecking, so the screen does
            // not uncheck itself.
            if (SelectedScreen != null && SelectedScreen != screen)
            {
                SelectedScreen.IsChecked = false;
            }
            SelectedScreen = screen;
        }

        /// <summary>
        /// Вносит экран в указатель по имени его формы; форма перестаёт быть свободной.
        /// </summary>
        public void AddScreenToIndex(BaseScreenViewModel screen)
        {
            // A screen may still be indexed under an earlier form name, so every key pointing to
            // it is removed first. ToList avoids changing the dictionary while enumerating it.
            // Example: a screen indexed as "A" whose FormName is now "B" loses "A" and gains "B".
            foreach (string formName in _index.Where(e => e.Value == screen).Select(e => e.Key).ToList())
            {
                _index.Remove(formName);
            }
            if (!string.IsNullOrEmpty(screen.FormName))
            {
                // The indexer replaces any other screen that held the same form name, so the
                // screen registered last wins.
                _index[screen.FormName] = screen;
            }
            // The form leaves the free list only when CurrentScreenForm is a BaseViewModel.
            if (screen.CurrentScreenForm is BaseViewModel form)
            {
                FreeScreens.Remove(form);
            }
        }

        /// <summary>
        /// Убирает экран из указателя; его форма (если она ещё в проекте) снова свободна.
        /// </summary>
        public void RemoveScreenFromIndex(BaseScreenViewModel screen)
        {
            // The entry is removed only while it still points to this screen, so a screen that
            // took the name later keeps its entry.
            if (GetScreen(screen.FormName) == screen)
            {
                _index.Remove(screen.FormName);
            }
            // The form returns to the free list only if it is still in the project and not already
            // listed. This avoids duplicates and keeps deleted forms from reappearing.
            if (screen.CurrentScreenForm is BaseViewModel form && _project.Forms.Contains(screen.CurrentScreenForm) && !FreeScreens.Contains(form))
            {
                FreeScreens.Add(form);
            }
        }

        /// <summary>
        /// Создаёт ячейки сетки; ячейки без сохранённого экрана добавляются в проект пустыми.
        /// </summary>
        private void BuildScreens()
        {
            // The old selection is unchecked first, while its screen still exists, and only then
            // is everything cleared.
            UncheckAllScreens();
            _index.Clear();
            Screens.Clear();
            FreeScreens.Clear();
            // Every project form starts out free and leaves the list only when a screen registers
            // it through AddScreenToIndex.
            foreach (BaseViewModel form in _project.Forms.OfType<BaseViewModel>())
            {
                FreeScreens.Add(form);
            }

            for (int row = 0; row < Rows; row++)
            {
                for (int column = 0; column < Columns; column++)
                {
                    // Cells are created in row-major order. Example: 2 rows by 3 columns gives six
                    // cells, (0,0) to (1,2), each matched to a saved model entry by its
                    // coordinates.
                    TopScreenModel model = _model.TopScreens.FirstOrDefault(e => e.Row == row && e.Column == column);
                    if (model == null)
                    {
                        // A cell with no saved entry gets a new empty one, which is added to the
                        // project model so that it persists.
                        model = new TopScreenModel { Row = row, Column = column };
                        _model.TopScreens.Add(model);
                    }
                    Screens.Add(new TopScreenViewModel(this, model, _project, _eventsBus));
                }
            }
        }

        private void FormsChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            // OldItems or NewItems is null for actions that do not carry them. The fallback to an
            // empty sequence makes such events harmless, so a Reset changes nothing here.
            foreach (BaseViewModel form in e.OldItems?.OfType<BaseViewModel>() ?? Enumerable.Empty<BaseViewModel>())
            {
                FreeScreens.Remove(form);
            }
            foreach (IFormViewModel form in e.NewItems?.OfType<IFormViewModel>() ?? Enumerable.Empty<IFormViewModel>())
            {
                // A new form becomes free only if no screen is already indexed under its name.
                if (GetScreen(form.Name) == null && form is BaseViewModel viewModel)
                {
                    FreeScreens.Add(viewModel);
                }
            }
        }
    }
}
