using System;

namespace Trainer.CustomEventArgs
{
    /// <summary>
    /// Переход на форму с именем <see cref="FormName"/>.
    /// </summary>
    public class TransitionToFormEventArgs : EventArgs
    {
        public string FormName { get; }

        public TransitionToFormEventArgs(string formName)
        {
            FormName = formName;
        }
    }
}
