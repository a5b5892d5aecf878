using System.Linq;
using System.Windows;
using System.Windows.Input;
using Trainer.Model.GroupItems.ViewModel;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.ViewModel;

namespace Trainer.App.Editor
{
    /// <summary>
    /// Главное окно редактора.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainViewModel _viewModel;

        public MainWindow()
        {
            _viewModel = new MainViewModel();
            DataContext = _viewModel;
            InitializeComponent();

            // Выделенные элементы и группы — то, что копирует команда «Копировать».
            _viewModel.SelectedEntities.CollectionChanged += (s, e) => UpdateSelectedItems();
            _viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(MainViewModel.SelectedEntity))
                {
                    UpdateSelectedItems();
                }
            };
        }

        private void UpdateSelectedItems()
        {
            _viewModel.SelectedItems.Clear();
            foreach (var entity in _viewModel.SelectedEntities.Concat(_viewModel.SelectedGroups)
                .Where(e => e is IFormItemViewModel || e is GroupViewModel))
            {
                _viewModel.SelectedItems.Add(entity);
            }
        }

        /// <summary>
        /// Выбор в дереве выделяет сущность (форма открывается во вкладке, элемент — на своей форме).
        /// </summary>
        private void TreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is BaseViewModel viewModel)
            {
                viewModel.Selected = true;
            }
        }

        /// <summary>
        /// С нажатой Ctrl щелчки добавляют элементы к выделению.
        /// </summary>
        private void ModifierKeysChanged(object sender, KeyEventArgs e)
        {
            _viewModel.IsMultiSelected = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
        }

        private void ExitClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
