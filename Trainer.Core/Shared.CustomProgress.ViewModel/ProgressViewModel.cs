using System.Collections.Generic;
using System.Threading;
using Shared.MvvmHelpers;

namespace Shared.CustomProgress.ViewModel
{
    /// <summary>
    /// Ход длительной операции (открытие, сохранение проекта); обновляется и из рабочих потоков.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        /// <summary>
        /// Ходы, связанные общей отменой: отмена одного отменяет все.
        /// </summary>
        private static readonly List<ProgressViewModel> _director = new List<ProgressViewModel>();

        private int _progress;
        private int _maximum;
        private bool _showProgress;
        private bool _canceled;
        private string _text;

        /// <summary>
        /// Выполнено шагов.
        /// </summary>
        public int Progress
        {
            get => _progress;
            set => SetValue(ref _progress, value);
        }

        /// <summary>
        /// Всего шагов.
        /// </summary>
        public int Maximum
        {
            get => _maximum;
            set => SetValue(ref _maximum, value);
        }

        /// <summary>
        /// Показывать ли ход операции; показ начинает новую операцию и снимает отмену прежней.
        /// </summary>
        public bool ShowProgress
        {
            get => _showProgress;
            set
            {
                SetValue(ref _showProgress, value);
                if (value)
                {
                    SetValue(ref _canceled, false, nameof(Canceled));
                }
            }
        }

        /// <summary>
        /// Текущий шаг.
        /// </summary>
        public string Text
        {
            get => _text;
            set => SetValue(ref _text, value);
        }

        /// <summary>
        /// Операция отменена.
        /// </summary>
        public bool Canceled
        {
            get => _canceled;
            set
            {
                SetValue(ref _canceled, value);
                if (value)
                {
                    lock (_director)
                    {
                        if (_director.Contains(this))
                        {
                            _director.ForEach(e => e.SetValue(ref e._canceled, true, nameof(Canceled)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Связывает ход с остальными ходами приложения общей отменой.
        /// </summary>
        /// <returns>Этот же ход.</returns>
        public ProgressViewModel AddToDirector()
        {
            lock (_director)
            {
                _director.Add(this);
            }
            return this;
        }

        /// <summary>
        /// Отмечает выполненный шаг.
        /// </summary>
        public void IncrementProgress()
        {
            Interlocked.Increment(ref _progress);
            OnPropertyChanged(nameof(Progress));
        }
    }
}
