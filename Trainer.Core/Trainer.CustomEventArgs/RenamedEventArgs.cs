using System;

namespace Trainer.CustomEventArgs
{
    /// <summary>
    /// Объект переименован из <see cref="OldName"/> в <see cref="NewName"/>.
    /// </summary>
    public class RenamedEventArgs : EventArgs
    {
        public string OldName { get; }
        public string NewName { get; }

        public RenamedEventArgs(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }
    }
}
