using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Shared.MvvmHelpers;

namespace Trainer.Alarm.Controls.ViewModel
{
    /// <summary>
    /// Пользовательские фильтры панели сообщений: выбор мест, сообщения которых показываются.
    /// </summary>
    public class SetUserFiltersViewModel : ViewModelBase
    {
        /// <summary>
        /// Места проекта с отметкой показа.
        /// </summary>
        public ObservableCollection<LocationFilterViewModel> Locations { get; } = new ObservableCollection<LocationFilterViewModel>();

        /// <summary>
        /// Возникает при смене отметки любого места.
        /// </summary>
        public event EventHandler FiltersChanged;

        /// <summary>
        /// Задаёт список мест; все места отмечены.
        /// </summary>
        public void SetLocations(IEnumerable<string> locations)
        {
            Locations.Clear();
            foreach (string location in locations)
            {
                Locations.Add(new LocationFilterViewModel(location, () => FiltersChanged?.Invoke(this, EventArgs.Empty)));
            }
            FiltersChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// <c>false</c>, если место сообщения есть в списке и снято с показа.
        /// </summary>
        public bool IsVisible(string location)
        {
            return !Locations.Any(e => !e.IsChecked && e.Name == location);
        }
    }
}
