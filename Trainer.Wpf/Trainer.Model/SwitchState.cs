using System;

namespace Trainer.Model
{
    /// <summary>
    /// Состояние переключеля.
    /// </summary>
    [Serializable]
    public enum SwitchState
    {
        /// <summary>
        /// Выключен.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Off,

        /// <summary>
        /// Включен.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        On,
    }
}
