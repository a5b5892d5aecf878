/*
 * Routes mouse events from item elements and resize handles on the form canvas to the commands of
 * the item view model found in each sender's DataContext. BaseViewModel.UsedInEditor is read on
 * each event and chooses between editor commands and the trainer's custom command. Button release
 * reaches the item only in the editor. The sender casts assume every wired element is a
 * FrameworkElement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Views
{
    /// <summary>
    /// Холст формы: DataContext — модель представления формы (CanvasItems, FormWidth, FormHeight, FormColor).
    /// Мышь передаётся командам <see cref="FormItemViewModel"/>: в редакторе — выделение, перемещение и размер,
    /// в тренажёре — щелчок выполняет команду элемента, перемещение с нажатой кнопкой — перетаскивание в тренды.
    /// </summary>
    public partial class FormCanvasView : UserControl
    {
        public FormCanvasView()
        {
            InitializeComponent();
        }

        private void ItemMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Elements whose DataContext isn't a FormItemViewModel are ignored.
            if (((FrameworkElement)sender).DataContext is FormItemViewModel item)
            {
                (BaseViewModel.UsedInEditor ? item.MouseDownCommand : item.UserCustomCommand).Execute(e);
                if (BaseViewModel.UsedInEditor)
                {
                    // Клавиши-стрелки сдвигают выбранный элемент.
                    Keyboard.Focus((IInputElement)sender);
                }
            }
        }

        /// <summary>
        /// Forwarded in both modes, and the command receives the raw event args.
        /// </summary>
        private void ItemMouseMove(object sender, MouseEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as FormItemViewModel)?.MouseMoveCommand.Execute(e);
        }

        private void ItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Outside the editor the button release isn't forwarded at all.
            if (BaseViewModel.UsedInEditor && ((FrameworkElement)sender).DataContext is FormItemViewModel item)
            {
                item.MouseUpCommand.Execute(e);
            }
        }

        private void ResizeMouseDown(object sender, MouseButtonEventArgs e) => Resize(sender, e, "Down");

        private void ResizeMouseMove(object sender, MouseEventArgs e) => Resize(sender, e, "Move");

        private void ResizeMouseUp(object sender, MouseButtonEventArgs e) => Resize(sender, e, "Up");

        /// <summary>
        /// Передаёт событие ручки (Tag: Left, Top, Right, Bottom) соответствующей команде изменения размера.
        /// </summary>
        private static void Resize(object sender, MouseEventArgs e, string phase)
        {
            var handle = (FrameworkElement)sender;
            if (handle.DataContext is not FormItemViewModel item)
            {
                return;
            }
            // Tag and phase pick one of twelve commands. For Left, Top and Right, any phase other
            // than Down or Move (here only Up) falls to that tag's mouse-up arm. Bottom with Up,
            // and any unknown or missing tag whatever the phase, reach the final arm, the bottom
            // mouse-up command.
            ICommand command = (handle.Tag as string, phase) switch
            {
                ("Left", "Down") => item.ResizeLeftMouseDownCommand,
                ("Left", "Move") => item.ResizeLeftMouseMoveCommand,
                ("Left", _) => item.ResizeLeftMouseUpCommand,
                ("Top", "Down") => item.ResizeTopMouseDownCommand,
                ("Top", "Move") => item.ResizeTopMouseMoveCommand,
                ("Top", _) => item.ResizeTopMouseUpCommand,
                ("Right", "Down") => item.ResizeRightMouseDownCommand,
                ("Right", "Move") => item.ResizeRightMouseMoveCommand,
                ("Right", _) => item.ResizeRightMouseUpCommand,
                ("Bottom", "Down") => item.ResizeBottomMouseDownCommand,
                ("Bottom", "Move") => item.ResizeBottomMouseMoveCommand,
                _ => item.ResizeBottomMouseUpCommand,
            };
            command.Execute(e);
            // Marks the routed event handled, so later handlers on its route skip it unless they
            // are registered for handled events.
            e.Handled = true;
        }
    }
}
