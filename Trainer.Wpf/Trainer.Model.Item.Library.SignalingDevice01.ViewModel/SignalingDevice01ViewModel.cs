/*
 * Turns five discrete input values into the fill and border colors of a signaling light. Each
 * ItemValue setter stores its own value and then re-runs the same chain of checks. Its own state
 * is tested first, then the other four in order 1 to 5. The first state whose value equals its
 * Discrete threshold and whose priority passes CanSetItemState decides the colors. StrokeThickness
 * is stored in the model, while BorderColor lives only in this view model. The constructor
 * prepares the viewer or the editor side according to the usage flags.
 */
using System;
using System.IO;
using System.Windows.Media;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.SignalingDevice01.ViewModel;

/// <summary>
/// Представление модели вида формы светового сигнала.
/// </summary>
public sealed class SignalingDevice01ViewModel : FormDiscreteStateItemViewModel
{
    /// <summary>
    /// Модель.
    /// </summary>
    private readonly SignalingDevice01Item _signalingDevice01Item;

    /// <summary>
    /// Состояние переменной 1.
    /// </summary>
    public override int ItemValue1
    {
        get => _itemValue1;
        set
        {
            // The field is updated before the checks so the new value takes part in them; the
            // other four fields are read as they already stand.
            SetValue(ref _itemValue1, value, nameof(ItemValue1));

            // The state that just changed is tested first, so it wins when it matches. For
            // example, with value 1 equal to Discrete1 and value 3 equal to Discrete3, and both
            // priorities allowed, setting ItemValue1 shows Color1 while setting ItemValue3 shows
            // Color3.
            if (_itemValue1 == Discrete1 && CanSetItemState(Priority1))
            {
                // States 1 to 4 fill with their own color and hide the border by making it
                // transparent.
                ItemColor = Color1;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue2 == Discrete2 && CanSetItemState(Priority2))
            {
                ItemColor = Color2;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue3 == Discrete3 && CanSetItemState(Priority3))
            {
                ItemColor = Color3;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue4 == Discrete4 && CanSetItemState(Priority4))
            {
                ItemColor = Color4;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue5 == Discrete5 && CanSetItemState(Priority5))
            {
                // State 5 is the only one that fills with black and draws Color5 on the border
                // instead.
                ItemColor = Colors.Black;
                // If no branch matches, neither ItemColor nor BorderColor is assigned, so the
                // light keeps whatever colors the last matching state gave it.
                BorderColor = Color5;
            }
        }
    }

    /// <summary>
    /// Состояние переменной 2.
    /// </summary>
    public override int ItemValue2
    {
        get => _itemValue2;
        set
        {
            SetValue(ref _itemValue2, value, nameof(ItemValue2));

            // The order is state 2 first, then 1, 3, 4 and 5, so a matching state 2 shows Color2
            // even if state 1 also matches.
            if (_itemValue2 == Discrete2 && CanSetItemState(Priority2))
            {
                ItemColor = Color2;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue1 == Discrete1 && CanSetItemState(Priority1))
            {
                ItemColor = Color1;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue3 == Discrete3 && CanSetItemState(Priority3))
            {
                ItemColor = Color3;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue4 == Discrete4 && CanSetItemState(Priority4))
            {
                ItemColor = Color4;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue5 == Discrete5 && CanSetItemState(Priority5))
            {
                ItemColor = Colors.Black;
                BorderColor = Color5;
            }
        }
    }

    /// <summary>
    /// Состояние переменной 3.
    /// </summary>
    public override int ItemValue3
    {
        get => _itemValue3;
        set
        {
            SetValue(ref _itemValue3, value, nameof(ItemValue3));

            // The order is state 3 first, then 1, 2, 4 and 5.
            if (_itemValue3 == Discrete3 && CanSetItemState(Priority3))
            {
                ItemColor = Color3;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue1 == Discrete1 && CanSetItemState(Priority1))
            {
                ItemColor = Color1;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue2 == Discrete2 && CanSetItemState(Priority2))
            {
                ItemColor = Color2;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue4 == Discrete4 && CanSetItemState(Priority4))
            {
                ItemColor = Color4;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue5 == Discrete5 && CanSetItemState(Priority5))
            {
                ItemColor = Colors.Black;
                BorderColor = Color5;
            }
        }
    }

    /// <summary>
    /// Состояние переменной 4.
    /// </summary>
    public override int ItemValue4
    {
        get => _itemValue4;
        set
        {
            SetValue(ref _itemValue4, value, nameof(ItemValue4));

            // The order is state 4 first, then 1, 2, 3 and 5.
            if (_itemValue4 == Discrete4 && CanSetItemState(Priority4))
            {
                ItemColor = Color4;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue1 == Discrete1 && CanSetItemState(Priority1))
            {
                ItemColor = Color1;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue2 == Discrete2 && CanSetItemState(Priority2))
            {
                ItemColor = Color2;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue3 == Discrete3 && CanSetItemState(Priority3))
            {
                ItemColor = Color3;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue5 == Discrete5 && CanSetItemState(Priority5))
            {
                ItemColor = Colors.Black;
                BorderColor = Color5;
            }
        }
    }

    /// <summary>
    /// Состояние переменной 5.
    /// </summary>
    public override int ItemValue5
    {
        get => _itemValue5;
        set
        {
            SetValue(ref _itemValue5, value, nameof(ItemValue5));

            // State 5 is tested first here, so a matching state 5 gives the black fill and Color5
            // border over any other matching state.
            if (_itemValue5 == Discrete5 && CanSetItemState(Priority5))
            {
                ItemColor = Colors.Black;
                BorderColor = Color5;
            }
            else if (_itemValue1 == Discrete1 && CanSetItemState(Priority1))
            {
                ItemColor = Color1;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue2 == Discrete2 && CanSetItemState(Priority2))
            {
                ItemColor = Color2;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue3 == Discrete3 && CanSetItemState(Priority3))
            {
                ItemColor = Color3;
                BorderColor = Colors.Transparent;
            }
            else if (_itemValue4 == Discrete4 && CanSetItemState(Priority4))
            {
                ItemColor = Color4;
                // When none of the five states match, the colors are left unchanged, as in the
                // other setters.
                BorderColor = Colors.Transparent;
            }
        }
    }

    /// <summary>
    /// Цвет границы элемента.
    /// </summary>
    public Color BorderColor
    {
        // The border color is kept only in this view model and is not written to the model, so it
        // starts at DefaultColors.DefaultColor for each new instance, including copies.
        get => _borderColor;
        set => SetValue(ref _borderColor, value, nameof(BorderColor));
    }

    /// <summary>
    /// Толщина границы элемента.
    /// </summary>
    public double StrokeThickness
    {
        // Reads straight from the model, so the thickness is kept in the model and goes with it
        // when the model is saved or copied.
        get => _signalingDevice01Item.StrokeThickness;
        set
        {
            _signalingDevice01Item.StrokeThickness = value;
            // The change notice is raised by hand because the value is stored in the model and not
            // in a field of this class.
            OnPropertyChanged(nameof(StrokeThickness));
        }
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="signalingDevice01Item">Модель.</param>
    /// <exception cref="ArgumentNullException">signalingDevice01Item is null.</exception>
    public SignalingDevice01ViewModel(SignalingDevice01Item signalingDevice01Item) : base(signalingDevice01Item)
    {
        // A null model throws here, before InitView or InitEdit can run.
        _signalingDevice01Item = signalingDevice01Item ?? throw new ArgumentNullException(
            @"SignalingDevice01ViewModel argument signalingDevice01Item is null.");

        // Each flag is tested on its own, so neither, one or both of InitView and InitEdit can
        // run, depending on the flags.
        if (UsedInViewer) InitView();

        if (UsedInEditor) InitEdit();
    }

    /// <summary>
    /// Создает копию представления модели.
    /// </summary>
    /// <returns>Копия<see cref="BaseFormItemViewModel"/></returns>
    public override BaseFormItemViewModel Copy() =>
        new SignalingDevice01ViewModel(_modelDiscreteStateItem.Copy() as SignalingDevice01Item);

    /// <summary>
    /// Создает новый экземпляр модели.
    /// </summary>
    /// <param name="formFileName">Полный путь к файлу XML формы.</param>
    /// <param name="itemName">Имя создаваемого элемента.</param>
    /// <returns>Созданная модель.</returns>
    public override ModelFormItem NewItem(string formFileName, string itemName) =>
        ModelFormItem.New<SignalingDevice01Item>(Path.GetDirectoryName(formFileName), itemName);

    /// <summary>
    /// Возвращает строку, которая представляет текущий объект.
    /// </summary>
    public override string ToString() => _signalingDevice01Item.ItemName;

    /// <summary>
    /// Цвет границы элемента.
    /// </summary>
    private Color _borderColor = DefaultColors.DefaultColor;
}
