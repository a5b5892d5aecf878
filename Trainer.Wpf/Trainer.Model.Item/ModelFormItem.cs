/*
 * Base for every form element. It holds the common layout, binding, command, visibility and
 * highlight settings, saves and loads them as XML, and manages the element's file on disk.
 * XmlSerializer can read a file whose root is this abstract type only for the concrete kinds
 * listed in XmlInclude, so a new kind needs an entry there. Public fields and properties without
 * XmlIgnore are written, while FileName, EventsBus, Project and ViewModel exist only at run time
 * and are set after loading or copying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

using DataAccess.CommonBinding;

using Shared.CustomProgress.ViewModel;
using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Faceplates.Base;
using Trainer.Helpers;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item
{
    /// <summary>
    /// Модель элемента формы (мнемосхемы). Каждый элемент хранится в своём файле «Имя.item» в каталоге формы;
    /// корнем XML служит <see cref="ModelFormItem"/>, конкретный тип передаётся через xsi:type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Library.AnalogValue003.AnalogValue003Item))]
    [XmlInclude(typeof(Library.Arrow.ArrowItem))]
    [XmlInclude(typeof(Library.BlockArrow.BlockArrowItem))]
    [XmlInclude(typeof(Library.BlockArrowAnalog.BlockArrowAnalogItem))]
    [XmlInclude(typeof(Library.Blower.BlowerItem))]
    [XmlInclude(typeof(Library.Blower02.Blower02Item))]
    [XmlInclude(typeof(Library.BorderState.BorderStateItem))]
    [XmlInclude(typeof(Library.Button.ButtonItem))]
    [XmlInclude(typeof(Library.ClassicButton.ClassicButtonItem))]
    [XmlInclude(typeof(Library.Compressor001.Compressor001Item))]
    [XmlInclude(typeof(Library.Compressor002.Compressor002Item))]
    [XmlInclude(typeof(Library.CustomValve01.CustomValve01Item))]
    [XmlInclude(typeof(Library.DateTimeLabel.DateTimeLabelItem))]
    [XmlInclude(typeof(Library.ElectroValve01.ElectroValve01Item))]
    [XmlInclude(typeof(Library.ElectroValve02.ElectroValve02Item))]
    [XmlInclude(typeof(Library.Ellipse.EllipseItem))]
    [XmlInclude(typeof(Library.EllipseState.EllipseStateItem))]
    [XmlInclude(typeof(Library.EllipseSwitch.EllipseSwitchItem))]
    [XmlInclude(typeof(Library.FormSwitchItems.BlockI.BlockIItem))]
    [XmlInclude(typeof(Library.FormSwitchItems.BlockS.BlockSItem))]
    [XmlInclude(typeof(Library.GroupIndicator.GroupIndicatorItem))]
    [XmlInclude(typeof(Library.ProtectValveM.ProtectValveMItem))]
    [XmlInclude(typeof(Library.ProtectValveM90.ProtectValveM90Item))]
    [XmlInclude(typeof(Library.Pump001.Pump001Item))]
    [XmlInclude(typeof(Library.Rectangle.RectangleItem))]
    [XmlInclude(typeof(Library.RectangleState.RectangleStateItem))]
    [XmlInclude(typeof(Library.RegValve01.RegValve01Item))]
    [XmlInclude(typeof(Library.SelectPic.SelectPicItem))]
    [XmlInclude(typeof(Library.SignalingDevice01.SignalingDevice01Item))]
    [XmlInclude(typeof(Library.StartupTimer.StartupTimerItem))]
    [XmlInclude(typeof(Library.SwitchButton.SwitchButtonItem))]
    [XmlInclude(typeof(Library.SwitchPID.SwitchPIDItem))]
    [XmlInclude(typeof(Library.TextLabel.TextLabelItem))]
    [XmlInclude(typeof(Library.ValueBorderLabel.ValueBorderLabelItem))]
    [XmlInclude(typeof(Library.ValueInput.ValueInputItem))]
    [XmlInclude(typeof(Library.ValueLabel.ValueLabelItem))]
    public abstract class ModelFormItem
    {
        /// <summary>
        /// Положение на форме (левый верхний угол).
        /// </summary>
        public Point Position;

        /// <summary>
        /// Размер элемента.
        /// </summary>
        public Size ItemSize;

        /// <summary>
        /// Точка поворота и отражения (в долях размера элемента).
        /// </summary>
        public Point RenderTransformItem;

        /// <summary>
        /// Имя элемента (имя его файла без расширения).
        /// </summary>
        public string Name { get; set; }

        // Without XLSheetColumn, these layout settings are not written to or read from the
        // spreadsheet, though they still serialize to the item file.
        public int ZIndex { get; set; }
        public double Angle { get; set; }
        public bool FlipHorizontal { get; set; }
        public bool FlipVertical { get; set; }

        // Columns 2 to 13 hold the common settings, and derived kinds continue from 14. Tag adds
        // this string to GetAllBindings, as it does for the other Tag-marked sources below.
        [XLSheetColumn(2, Header = "Основная привязка"), Tag]
        public string MainSource { get; set; }

        [XLSheetColumn(3, Header = "Команда")]
        public CustomCommand CustomCommandType { get; set; }

        [XLSheetColumn(4, Header = "Переход на форму")]
        public string TransitionToFormName { get; set; }

        [XLSheetColumn(5, Header = "Привязка источника копирования"), Tag]
        public string SettingSourceSource { get; set; }

        [XLSheetColumn(6, Header = "Записываемое значение")]
        public double SettingConstantValue { get; set; }

        [XLSheetColumn(7, Header = "Привязка назначения записи"), Tag]
        public string SettingDestinationSource { get; set; }

        [XLSheetColumn(8, Header = "Привязка видимости"), Tag]
        public string VisibilitySource { get; set; }

        [XLSheetColumn(9, Header = "Значение видимости")]
        public int VisibleValue { get; set; }

        [XLSheetColumn(10, Header = "Значение невидимости")]
        public int InvisibleValue { get; set; }

        [XLSheetColumn(11, Header = "Рамка внимания")]
        public bool BorderAttention { get; set; }

        [XLSheetColumn(12, Header = "Толщина рамки внимания")]
        public double AttentionBorderThickness { get; set; }

        [XLSheetColumn(13, Header = "Цвет подсветки")]
        public Color HighlightColor { get; set; }

        // These display settings have no column either, so only the item file stores them.
        public bool IsVisible { get; set; }
        public bool ShowHoverBorder { get; set; }
        public double HoverBorderThickness { get; set; }
        public bool ShowSelectedBorder { get; set; }
        public double SelectedBorderThickness { get; set; }
        public string ViewImageSource { get; set; }
        public string PlayerSource { get; set; }

        /// <summary>
        /// Контрольная панель (faceplate) элемента.
        /// </summary>
        public BaseControlProcess ControlProcess { get; set; }

        /// <summary>
        /// Полный путь к файлу элемента.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }

        // Runtime wiring kept out of the XML; CopyTo hands the same EventsBus and Project values
        // to the target.
        [XmlIgnore]
        public WeakEventsBus EventsBus { get; set; }

        [XmlIgnore]
        public BaseViewModel Project { get; set; }

        [XmlIgnore]
        public abstract IFormItemViewModel ViewModel { get; set; }

        /// <summary>
        /// Название вида элемента в библиотеке.
        /// </summary>
        [XmlIgnore]
        public abstract string ItemName { get; }

        // XmlSerializer runs this constructor before applying file values, so these defaults hold
        // for any setting absent from a file. They give a 50×50 size, a pivot at the center (0.5,
        // 0.5), visibility, attention border 2, yellow highlight, hover border 1 and selection
        // border 2.
        protected ModelFormItem()
        {
            ItemSize = new Size(50, 50);
            RenderTransformItem = new Point(0.5, 0.5);
            IsVisible = true;
            VisibleValue = 1;
            InvisibleValue = 0;
            AttentionBorderThickness = 2;
            HighlightColor = Colors.Yellow;
            ShowHoverBorder = true;
            HoverBorderThickness = 1;
            SelectedBorderThickness = 2;
        }

        // New calls this right after creating an element, so the file exists from the start.
        public abstract void Save();

        public abstract ModelFormItem Copy();

        /// <summary>
        /// Копирует общие настройки элемента в <paramref name="item"/>.
        /// </summary>
        public virtual void CopyTo(ModelFormItem item)
        {
            // Name is copied but FileName is not, so the target keeps its own path.
            item.Name = Name;
            item.Position = Position;
            item.ItemSize = ItemSize;
            item.RenderTransformItem = RenderTransformItem;
            item.ZIndex = ZIndex;
            item.Angle = Angle;
            item.FlipHorizontal = FlipHorizontal;
            item.FlipVertical = FlipVertical;
            item.MainSource = MainSource;
            item.CustomCommandType = CustomCommandType;
            item.TransitionToFormName = TransitionToFormName;
            item.SettingSourceSource = SettingSourceSource;
            item.SettingConstantValue = SettingConstantValue;
            item.SettingDestinationSource = SettingDestinationSource;
            item.VisibilitySource = VisibilitySource;
            item.VisibleValue = VisibleValue;
            item.InvisibleValue = InvisibleValue;
            item.BorderAttention = BorderAttention;
            item.AttentionBorderThickness = AttentionBorderThickness;
            item.HighlightColor = HighlightColor;
            item.IsVisible = IsVisible;
            item.ShowHoverBorder = ShowHoverBorder;
            item.HoverBorderThickness = HoverBorderThickness;
            item.ShowSelectedBorder = ShowSelectedBorder;
            item.SelectedBorderThickness = SelectedBorderThickness;
            item.ViewImageSource = ViewImageSource;
            item.PlayerSource = PlayerSource;
            // The panel goes through its own Copy instead of sharing the reference, and a null
            // panel stays null.
            item.ControlProcess = ControlProcess?.Copy();
            // These two are excluded from XML, so this assignment is how a copy gets the same bus
            // and project as its source.
            item.EventsBus = EventsBus;
            item.Project = Project;
        }

        /// <summary>
        /// Удаляет файл элемента.
        /// </summary>
        public void Remove()
        {
            // A missing file is not an error: nothing is deleted and FileName is kept.
            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
        }

        /// <summary>
        /// Переименовывает файл элемента.
        /// </summary>
        /// <param name="itemFileName">Новое имя файла («Имя.item»).</param>
        public void Rename(string itemFileName)
        {
            // When the file doesn't exist, nothing happens and FileName keeps its old value.
            if (File.Exists(FileName))
            {
                // The new name stays in the current folder, so Forms\F1\Pump.item renamed to
                // Pump2.item becomes Forms\F1\Pump2.item.
                string newFileName = Path.Combine(Path.GetDirectoryName(FileName), itemFileName);
                // File.Move throws if the target already exists, which leaves FileName unchanged.
                // Name is not updated here.
                File.Move(FileName, newFileName);
                FileName = newFileName;
            }
        }

        /// <summary>
        /// Все привязки элемента: его теги (<see cref="TagAttribute"/>) и теги контрольной панели.
        /// </summary>
        public TagBinding[] GetAllBindings()
        {
            // Reflection runs over the runtime type, so Tag properties of derived kinds, such as
            // Source1 to Source5 or HiHiSource, are included. Only properties of type string
            // count.
            List<TagBinding> bindings = GetType().GetProperties()
                .Where(p => p.PropertyType == typeof(string) && p.IsDefined(typeof(TagAttribute), true))
                .Select(p => TagBindingFactory.GetOrAdd((string)p.GetValue(this)))
                .ToList();
            // A null panel adds nothing.
            if (ControlProcess != null)
            {
                bindings.AddRange(ControlProcess.GetAllBindings());
            }
            // Entries the factory returned as null are dropped. Duplicates are not removed, so two
            // properties naming the same tag give two entries.
            return bindings.Where(b => b != null).ToArray();
        }

        /// <summary>
        /// Создаёт элемент вида <typeparamref name="T"/> в каталоге формы и сохраняет его.
        /// </summary>
        /// <param name="formPath">Каталог формы.</param>
        /// <param name="itemFileName">Имя файла элемента («Имя.item»).</param>
        public static ModelFormItem New<T>(string formPath, string itemFileName) where T : ModelFormItem, new()
        {
            // Name is the file name without its extension, so formPath Forms\F1 and Pump.item give
            // Name Pump and FileName Forms\F1\Pump.item.
            T item = new T
            {
                Name = Path.GetFileNameWithoutExtension(itemFileName),
                FileName = Path.Combine(formPath, itemFileName)
            };
            // The element is saved at once, so its file exists before it is returned.
            item.Save();
            return item;
        }

        /// <summary>
        /// Загружает элемент из файла.
        /// </summary>
        /// <returns>Элемент или null, если файл не прочитан.</returns>
        public static ModelFormItem Open(string fileName, ProgressViewModel progressViewModel)
        {
            // Deserializing as the base type relies on the XmlInclude list to yield the concrete
            // kind. A result that isn't a ModelFormItem returns null.
            if (SerializeHelperXML.Deserialize(typeof(ModelFormItem), fileName) is ModelFormItem item)
            {
                // FileName is excluded from XML, so it is restored from the path that was just
                // read.
                item.FileName = fileName;
                // Progress advances and shows the element's name only for elements that loaded;
                // the null path leaves progress untouched.
                progressViewModel.IncrementProgress();
                progressViewModel.Text = item.Name;
                return item;
            }
            return null;
        }
    }
}
