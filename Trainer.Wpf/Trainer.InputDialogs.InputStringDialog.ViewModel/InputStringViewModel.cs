using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Shared.MvvmHelpers;
using Trainer.InputDialogs.InputStringDialog.View;

namespace Trainer.InputDialogs.InputStringDialog.ViewModel
{
    /// <summary>
    /// Модальный ввод имени (формы, группы, элемента); имя становится именем файла.
    /// </summary>
    public class InputStringViewModel : ViewModelBase
    {
        private string _text = string.Empty;

        /// <summary>
        /// Заголовок окна.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Введённое имя.
        /// </summary>
        public string Text
        {
            get => _text;
            set => SetValue(ref _text, value);
        }

        /// <summary>
        /// Занятые имена.
        /// </summary>
        public List<string> ForbiddenStrings { get; set; } = new List<string>();

        /// <summary>
        /// Подтверждение ввода.
        /// </summary>
        public ICommand OkCommand { get; }

        /// <summary>
        /// Закрывает окно с подтверждением (задаёт окно).
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// Создаёт ввод имени.
        /// </summary>
        /// <param name="kind">Что именуется: «Form», «Group» или «Item».</param>
        public InputStringViewModel(string kind)
        {
            Title = kind switch
            {
                "Form" => "Имя формы",
                "Group" => "Имя группы",
                _ => "Имя элемента",
            };
            OkCommand = new ViewCommand(_ => CloseAction?.Invoke(), _ => IsValid());
        }

        /// <summary>
        /// Показывает окно ввода.
        /// </summary>
        /// <returns>Введённое имя или null при отмене.</returns>
        public string GetString()
        {
            var view = new InputStringView(this) { Owner = Application.Current.MainWindow };
            return view.ShowDialog() == true ? Text.Trim() : null;
        }

        private bool IsValid()
        {
            string name = Text?.Trim();
            return !string.IsNullOrEmpty(name)
                && !ForbiddenStrings.Contains(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
