using System;

namespace Trainer.GroupIndicator
{
    /// <summary>
    /// Параметры группового сигнализатора (экрана, элемента или контрольной панели).
    /// </summary>
    [Serializable]
    public class GroupIndicatorModel
    {
        /// <summary>
        /// Сигнализатор ПИД-регулятора.
        /// </summary>
        public bool IsPidIndicator { get; set; }

        /// <summary>
        /// Копия параметров.
        /// </summary>
        public GroupIndicatorModel Copy()
        {
            return new GroupIndicatorModel { IsPidIndicator = IsPidIndicator };
        }
    }
}
