/*
 * Collects a name and a kind of library item for a new form element. The constructor builds one
 * prototype model of each kind and gives it the project's events bus and project. It then exposes
 * each prototype's view model in Items, with the first one preselected. GetString opens the modal
 * palette view bound to this same instance, so whatever the view changes in Text and SelectedItem
 * is what the caller reads afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Trainer.Helpers;
using Trainer.InputDialogs.InputStringDialog.ViewModel;
using Trainer.InputDialogs.InputStringItemDialog.View;
using Trainer.Model.Item;
using Trainer.Model.Item.Library.AnalogValue003;
using Trainer.Model.Item.Library.Arrow;
using Trainer.Model.Item.Library.BlockArrow;
using Trainer.Model.Item.Library.BlockArrowAnalog;
using Trainer.Model.Item.Library.Blower;
using Trainer.Model.Item.Library.Blower02;
using Trainer.Model.Item.Library.BorderState;
using Trainer.Model.Item.Library.Button;
using Trainer.Model.Item.Library.ClassicButton;
using Trainer.Model.Item.Library.Compressor001;
using Trainer.Model.Item.Library.Compressor002;
using Trainer.Model.Item.Library.CustomValve01;
using Trainer.Model.Item.Library.DateTimeLabel;
using Trainer.Model.Item.Library.ElectroValve01;
using Trainer.Model.Item.Library.ElectroValve02;
using Trainer.Model.Item.Library.Ellipse;
using Trainer.Model.Item.Library.EllipseState;
using Trainer.Model.Item.Library.EllipseSwitch;
using Trainer.Model.Item.Library.FormSwitchItems.BlockI;
using Trainer.Model.Item.Library.FormSwitchItems.BlockS;
using Trainer.Model.Item.Library.GroupIndicator;
using Trainer.Model.Item.Library.ProtectValveM;
using Trainer.Model.Item.Library.ProtectValveM90;
using Trainer.Model.Item.Library.Pump001;
using Trainer.Model.Item.Library.Rectangle;
using Trainer.Model.Item.Library.RectangleState;
using Trainer.Model.Item.Library.RegValve01;
using Trainer.Model.Item.Library.SelectPic;
using Trainer.Model.Item.Library.SignalingDevice01;
using Trainer.Model.Item.Library.StartupTimer;
using Trainer.Model.Item.Library.SwitchButton;
using Trainer.Model.Item.Library.SwitchPID;
using Trainer.Model.Item.Library.TextLabel;
using Trainer.Model.Item.Library.ValueBorderLabel;
using Trainer.Model.Item.Library.ValueInput;
using Trainer.Model.Item.Library.ValueLabel;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.InputDialogs.InputStringItemDialog.ViewModel
{
    /// <summary>
    /// Палитра нового элемента формы: имя элемента и его вид из библиотеки. Каждый вид представлен
    /// моделью представления-образцом; её <see cref="BaseFormItemViewModel.NewItem"/> создаёт элемент.
    /// </summary>
    public class InputStringItemViewModel : InputStringViewModel
    {
        /// <summary>
        /// Backing field for SelectedItem. The constructor writes it directly, before any view is
        /// bound, so no change notification is raised for the initial choice.
        /// </summary>
        private BaseFormItemViewModel _selectedItem;

        /// <summary>
        /// Образцы всех видов элементов библиотеки.
        /// </summary>
        public List<BaseFormItemViewModel> Items { get; }

        /// <summary>
        /// Выбранный вид элемента.
        /// </summary>
        public BaseFormItemViewModel SelectedItem
        {
            get => _selectedItem;
            set => SetValue(ref _selectedItem, value);
        }

        /// <param name="eventsBus">Шина событий проекта (нужна моделям представления образцов).</param>
        /// <param name="project">Проект.</param>
        public InputStringItemViewModel(WeakEventsBus eventsBus, BaseViewModel project) : base("Item")
        {
            // The order of this array is the order of Items, and its first entry becomes the
            // default selection. A new library kind needs an instance here plus its using
            // directive.
            ModelFormItem[] prototypes =
            {
                new EllipseItem(), new RectangleItem(), new TextLabelItem(), new DateTimeLabelItem(),
                new ButtonItem(), new ClassicButtonItem(), new SwitchButtonItem(), new StartupTimerItem(),
                new SelectPicItem(), new GroupIndicatorItem(),
                new ValueLabelItem(), new ValueInputItem(), new ValueBorderLabelItem(), new AnalogValue003Item(),
                new BlockArrowAnalogItem(),
                new EllipseStateItem(), new RectangleStateItem(), new BorderStateItem(), new ArrowItem(),
                new BlockArrowItem(), new Compressor001Item(), new Compressor002Item(), new Blower02Item(),
                new ProtectValveMItem(), new ProtectValveM90Item(), new SignalingDevice01Item(), new SwitchPIDItem(),
                new EllipseSwitchItem(), new BlockIItem(), new BlockSItem(), new BlowerItem(), new Pump001Item(),
                new ElectroValve01Item(), new ElectroValve02Item(), new RegValve01Item(), new CustomValve01Item(),
            };
            // EventsBus and Project are assigned before ViewModel is read. A view model that is
            // created lazily on first access, as SwitchPIDItem's is, therefore already sees both.
            // The cast throws InvalidCastException if a kind's view model does not derive from
            // BaseFormItemViewModel.
            Items = prototypes.Select(item =>
            {
                item.EventsBus = eventsBus;
                item.Project = project;
                return (BaseFormItemViewModel)item.ViewModel;
            }).ToList();
            // The prototypes array is fixed and non-empty, so Items[0] always exists and the
            // ellipse prototype is the initial selection.
            _selectedItem = Items[0];
        }

        /// <summary>
        /// Показывает палитру модально.
        /// </summary>
        /// <returns>Имя нового элемента или null при отмене.</returns>
        public new string GetString()
        {
            // The main window must already exist, because it becomes the owner of the modal view.
            var view = new InputStringItemView(this) { Owner = Application.Current.MainWindow };
            // ShowDialog returns bool?, and both false and null count as cancel and give null. On
            // confirmation the text is trimmed, so "  Pump 1 " becomes "Pump 1". Because this
            // method is declared new rather than override, a call made through an
            // InputStringViewModel reference runs the base method and does not show this palette.
            return view.ShowDialog() == true ? Text.Trim() : null;
        }
    }
}
