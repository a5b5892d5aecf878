using System.Windows;

namespace Shared.FontOptions
{
    /// <summary>
    /// Преобразование сохранённых имён насыщенности и начертания шрифта.
    /// </summary>
    public static class FontHelper
    {
        /// <summary>
        /// Насыщенность по имени («Bold», «Normal»…); пустое имя — обычная.
        /// </summary>
        public static FontWeight GetFontWeight(string weight)
        {
            return string.IsNullOrEmpty(weight)
                ? FontWeights.Normal
                : (FontWeight)new FontWeightConverter().ConvertFromInvariantString(weight);
        }

        /// <summary>
        /// Начертание по имени («Italic», «Normal»…); пустое имя — обычное.
        /// </summary>
        public static FontStyle GetFontStyle(string style)
        {
            return string.IsNullOrEmpty(style)
                ? FontStyles.Normal
                : (FontStyle)new FontStyleConverter().ConvertFromInvariantString(style);
        }
    }
}
