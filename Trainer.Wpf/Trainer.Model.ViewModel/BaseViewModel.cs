using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Timers;

using Shared.FileUtils;
using Shared.MvvmHelpers;

using Trainer.Model.Interface;
using Trainer.Settings;
using System.Collections.ObjectModel;

namespace Trainer.Model.ViewModel;

/// <summary>
/// Базовая модель представления для моделей представлений проекта.
/// </summary>
public class BaseViewModel : ViewModelBase, IBaseViewModel
{
    /// <summary>
    /// Найдена ли модель по пути.
    /// </summary>
    protected bool _selected;

    /// <summary>
    /// Развернуто ли дерево.
    /// </summary>
    private bool _expanded;


    /// <inheritdoc/>
    public virtual string Name { get; set; } = null!;


    /// <summary>
    /// Имя элемента.
    /// </summary>
    public virtual string ItemName { get; }


    /// <inheritdoc/>
    public virtual bool Selected
    {
        get => _selected;
        set
        {
            // Change notification is raised only when the value actually changes.
            if (_selected != value)
            {
                SetValue(ref _selected, value);
            }
        }
    }

    /// <inheritdoc/>
    public virtual bool Expanded
    {
        get => _expanded;
        set => SetValue(ref _expanded, value);
    }


    /// <summary>
    /// Папка.
    /// </summary>
    public virtual bool IsItem
    {
        // Base view models are never items, forms or groups. Derived types override these flags.
        get => false;
    }

    /// <summary>
    /// Форма.
    /// </summary>
    public virtual bool IsForm
    {
        get => false;
    }

    /// <summary>
    /// Группа.
    /// </summary>
    public virtual bool IsGroup
    {
        get => false;
    }


    /// <summary>
    /// Родительская модель представления.
    /// </summary>
    public virtual BaseViewModel? Parent { get; set; } = null!;

    /// <summary>
    /// Таймер пульса.
    /// </summary>
    public static Timer PulseTimer { get; set; } = null!;

    /// <summary>
    /// Таймер, тикающий раз в секунду.
    /// </summary>
    public static Timer OneSecondPulseTimer { get; set; } = null!;

    /// <summary>
    /// Мигание привязанных объектов.
    /// </summary>
    public static bool Blink { get; set; }

    /// <summary>
    /// IsUsedInEditor - Используется в Редакторе/IsUsedInViewer - Используется в Просмотре.
    /// </summary>
    public static bool UsedInEditor { get; set; }

    /// <summary>
    /// IsUsedInEditor - Используется в Редакторе/IsUsedInViewer - Используется в Просмотре.
    /// </summary>
    public static bool UsedInViewer { get; set; }

    /// <summary>
    /// Максимальное кол-во окон контрольных панелей, которые могут быть открыты одновременно.
    /// </summary>
    public static byte GlobalMaxShowedFaceplates { get; set; }

    /// <summary>
    /// Максимальное кол-во закрепленных контрольных панелей.
    /// </summary>
    public static byte GlobalMaxPinnedFaceplates { get; set; }

    /// <summary>
    /// Заблокированы ли переменные.
    /// </summary>
    public static bool IsGlobalLockedItems { get; set; }

    /// <summary>
    /// Разделитель дробной части чисел.
    /// </summary>
    public static NumberDecimalSeparators NumberDecimalSeparator { get; set; }

    /// <summary>
    /// Модель представлений для режима "Редактор".
    /// </summary>
    public static IEditorMainViewModel EditorMainViewModel { get; set; } = null!;

    /// <summary>
    /// Команда, инициирующая навигацию к текущему объекту.
    /// </summary>
    public ICommand GoToCommand {get; set;} = null!;


    /// <summary>
    /// Параметры приложения (редактор).
    /// </summary>
    protected static TrainerEditorSettings _settings = TrainerEditorSettings.Open();

    /// <summary>
    /// Параметры приложения (просмотр).
    /// </summary>
    protected static TrainerViewerSettings _settingsViewer = TrainerViewerSettings.Open();

    /// <summary>
    /// Имена проектных форм.
    /// </summary>
    public static System.Collections.ObjectModel.ObservableCollection<string> ProjectFormsNames { get; set; } = new System.Collections.ObjectModel.ObservableCollection<string>();

    /// <summary>
    /// Событие, генерируемое в случае изменения свойства Parent.
    /// </summary>
    public event EventHandler ParentChanged = null!;

    /// <summary>
    /// Инициализация.
    /// </summary>
    public BaseViewModel()
    {
        // Only the viewer gets a GoToCommand, so in the editor it stays null.
        if (UsedInViewer)
        {
            GoToCommand = new ViewCommand(ExecuteGoToCommand, CanExecuteGoToCommand);

            // The timer is static and shared by all view models. The first one creates it, and
            // later ones reset the interval to 1000 ms.
            if (OneSecondPulseTimer == null)
            {
                OneSecondPulseTimer = new Timer(1000);
            }
            else
            {
                OneSecondPulseTimer.Interval = 1000;
            }

            // Restarts the shared timer if something stopped it, each time a view model is
            // constructed.
            if (!OneSecondPulseTimer.Enabled)
            {
                OneSecondPulseTimer.Start();
            }
        }
    }

    /// <inheritdoc/>
    public virtual void MoveCanvasContent(Point offset)
    {
        return;
    }

    /// <inheritdoc/>
    public virtual void CloseWindowForm()
    {
    }

    /// <summary>
    /// Снять выделение со всех выделенных переменных.
    /// </summary>
    public virtual void UnselectItems()
    {
        return;
    }

    /// <summary>
    /// Получить путь, определяющий положение элемента относительно корневой папки Items.
    /// </summary>
    /// <returns>Путь.</returns>
    public string GetPathInsideProject()
    {
        // Joins the names of all ancestors with backslashes. Example: root "Items", parent
        // "Tanks", self "T1" gives "Items\Tanks\T1". A cycle in Parent would recurse without end.
        if (Parent != null)
        {
            // рекурсивный вызов для получения полного пути.
            return Parent.GetPathInsideProject() + "\\" + Name;
        }

        return Name;
    }

    /// <summary>
    /// Получить отображаемое имя в случае необходимости подробной информации.
    /// </summary>
    /// <returns>Путь.</returns>
    public virtual string GetLocation()
    {
        return Name;
    }

    /// <summary>
    /// Ищет соответствующую модель представления.
    /// </summary>
    /// <param name="itemPath">Путь к модели представления.</param>
    /// <returns>Искомый элемент.</returns>
    public virtual BaseViewModel GetItem(string itemPath)
    {
        // The base implementation finds nothing, so callers must handle null.
        return null;
    }

    /// <summary>
    /// Показать свойства копируемого элемента в случае его выделения.
    /// </summary>
    /// <param name="viewModel">Модель представления.</param>
    public virtual void ShowCopyItemSettings(BaseViewModel viewModel)
    {
        return;
    }

    /// <summary>
    /// Получить список форм.
    /// </summary>
    /// <returns>Список папок.</returns>
    public virtual List<BaseViewModel> GetForms()
    {
        return new List<BaseViewModel>();
    }

    /// <summary>
    /// Получить список групп.
    /// </summary>
    /// <returns>Список группировок.</returns>
    public virtual List<BaseViewModel> GetGroups()
    {
        return new List<BaseViewModel>();
    }

    /// <summary>
    /// Вернуть выделенный элемент.
    /// </summary>
    /// <returns>Выделенный элемент.</returns>
    public virtual BaseViewModel ShowSelectedItem()
    {
        return null;
    }

    /// <summary>
    /// Вернуть форму, на которую необходимо перейти
    /// </summary>
    /// <param name="formName">Имя формы, на которую необходимо перейти.</param>
    /// <returns>Модель представления.</returns>
    public virtual BaseViewModel GetForm(string formName)
    {
        return null;
    }

    /// <summary>
    /// Группировка.
    /// </summary>
    public virtual void Grouping()
    {
        return;
    }

    /// <summary>
    /// Разгруппировка.
    /// </summary>
    /// <param name="group">Группа.</param>
    public virtual void Ungroup(object group)
    {
        return;
    }

    /// <summary>
    /// Удаление элемента с детского холста.
    /// </summary>
    /// <param name="viewModel">Модель представления.</param>
    public virtual void RemoveCanvasItem(BaseViewModel viewModel)
    {
        return;
    }

    /// <summary>
    /// Добавление элемента на детский холст.
    /// </summary>
    /// <param name="viewModel">Модель представления.</param>
    public virtual void AddCanvasItem(BaseViewModel viewModel)
    {
        return;
    }

    /// <summary>
    /// Обработчик события удаления переменной.
    /// </summary>
    /// <param name="sender">Источник сигнала.</param>
    public virtual void ItemRemovedHandler(object sender)
    {
        return;
    }

    /// <summary>
    /// Событие открытия вкладки с формой.
    /// </summary>
    /// <param name="sender">Источник сигнала.</param>
    public virtual void OpenTabFormHandler(object sender)
    {
        return;
    }

    /// <summary>
    /// Обработчик события переименования переменной.
    /// </summary>
    /// <param name="sender">Источник сигнала.</param>
    public virtual void RenameItemHandler(object sender)
    {
        return;
    }

    /// <summary>
    /// Предпринять проверку, можно ли выполнить переход на форму.
    /// </summary>
    /// <param name="parameter">Имя формы.</param>
    /// <returns>Можно ли выполнить переход на форму.</returns>
    protected virtual bool CanExecuteGoToCommand(object parameter)
    {
        return false;
    }

    /// <summary>
    /// Выполнить переход на форму.
    /// </summary>
    /// <param name="parameter">Имя формы.</param>
    protected virtual void ExecuteGoToCommand(object parameter)
    {
    }

    /// <summary>
    /// Вызвать событие ParentChanged.
    /// </summary>
    public void OnParentChanged()
    {
        // Setting Parent does not raise this event. Code that changes Parent has to call this
        // method.
        ParentChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Рекурсивное разворачивание необходимого представления.
    /// </summary>
    /// <param name="viewModel">Модель.</param>
    public virtual void Expand(IBaseViewModel viewModel)
    {
    }

    /// <summary>
    /// Преобразование пути в относительный или абсолютный путь в зависимости от параметра.
    /// </summary>
    /// <param name="path">Путь.</param>
    /// <param name="usingFullPaths">Использовать полные пути.</param>
    /// <returns>Преобразованный путь.</returns>
    public static string ConvertPath(string path, bool usingFullPaths)
    {
        // этот путь уже должен быть абсолютным.
        if (Path.IsPathRooted(path))
        {
            // но мы не хотим использовать полные пути, поэтому преобразу в относительный путь.
            if (!usingFullPaths)
            {
                // Relative paths are based on the viewer's Project setting in the viewer, and on
                // LastOpenedProject in the editor.
                if (UsedInViewer)
                {
                    return FileUtils.GetRelativePath(path, _settingsViewer.Project);
                }
                else
                {
                    return FileUtils.GetRelativePath(path, _settings.LastOpenedProject);
                }
            }
        }
        // этот путь уже должен быть относительным.
        else
        {
            // но мы хотим использовать полные пути, поэтому преобразуем в абсолютный путь.
            if (usingFullPaths)
            {
                return GetFullPath(path);
            }
        }

        // Reached when the path is already in the requested form, so it is returned unchanged.
        return path;
    }

    /// <summary>
    /// Получить абсолютный путь.
    /// </summary>
    /// <param name="path">Путь.</param>
    /// <returns>Полный путь.</returns>
    public static string GetFullPath(string path)
    {
        // Null, empty and rooted paths are returned as they are.
        if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
        {
            return path;
        }

        // преобразование в абсолютный путь.
        if (UsedInViewer)
        {
            // Path.GetFullPath also resolves "." and ".." segments against the base folder.
            return Path.GetFullPath(Path.Combine(_settingsViewer.Project, path));
        }
        else
        {
            return Path.GetFullPath(Path.Combine(_settings.LastOpenedProject, path));
        }
    }
}
