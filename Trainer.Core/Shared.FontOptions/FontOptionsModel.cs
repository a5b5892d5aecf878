using System;

namespace Shared.FontOptions
{
    /// <summary>
    /// Параметры шрифта, сохраняемые в проекте.
    /// </summary>
    [Serializable]
    public class FontOptionsModel
    {
        /// <summary>
        /// Размер шрифта.
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Насыщенность шрифта (имя FontWeight, например «Bold»).
        /// </summary>
        public string Weight { get; set; }
    }
}
