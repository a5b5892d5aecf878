using System;

namespace Trainer.CustomEventArgs
{
    /// <summary>
    /// Переход к элементу формы с полным именем <see cref="ItemFullName"/>.
    /// </summary>
    public class TransitionToItemEventArgs : EventArgs
    {
        public string ItemFullName { get; }

        public TransitionToItemEventArgs(string itemFullName)
        {
            ItemFullName = itemFullName;
        }
    }
}
