using System;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Faceplates.Base.ViewModel;

namespace Trainer.Faceplates.Base
{
    /// <summary>
    /// Text shown when a parameter equals Code; only the three sheet columns are serialized or
    /// copied.
    /// </summary>
    [Serializable]
    public sealed class TextDiscreteState
    {
        /// <summary>
        /// Используется в качестве ссылки на ViewModel. При уничтожении TextDiscreteState - уничтожается ViewModel
        /// </summary>
        [XmlIgnore]
        private TextDiscreteStateViewModel _viewModel;

        /// <summary>
        /// Возможность использовать аннотацию
        /// </summary>
        [XLSheetColumn(1, Header = "Активность")]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Текст который будет выводиться в форме
        /// </summary>
        [XLSheetColumn(2, Header = "Текст")]
        public string Text { get; set; }

        /// <summary>
        /// Необходимое занчение для текущего параметра для показа аннотации
        /// </summary>
        [XLSheetColumn(3, Header = "Код")]
        public int Code { get; set; }

        /// <summary>
        /// ViewModel для класса TextDiscreteState
        /// </summary>
        [XmlIgnore]
        public TextDiscreteStateViewModel ViewModel
        {
            // Created on first read and bound to this instance; once set, the same view model is
            // returned every time.
            get => _viewModel ?? (_viewModel = new TextDiscreteStateViewModel(this));
            set => _viewModel = value;
        }

        public TextDiscreteState Copy()
        {
            // The view model is not carried over; the copy creates its own on first access.
            return new TextDiscreteState
            {
                IsEnabled = IsEnabled,
                Text = Text,
                Code = Code
            };
        }
    }
}
