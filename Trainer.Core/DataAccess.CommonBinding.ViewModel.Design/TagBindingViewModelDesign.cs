using System;

namespace DataAccess.CommonBinding.ViewModel.Design
{
    /// <summary>
    /// Привязка к переменной для режима конструктора: значение и шкала задаются напрямую.
    /// </summary>
    public class TagBindingViewModelDesign
    {
        public static TagBindingViewModelDesign Empty => new TagBindingViewModelDesign(string.Empty);

        public string Source { get; set; }
        public bool IsSet => !string.IsNullOrEmpty(Source);
        public IComparable Value { get; set; }
        public ValueScaleViewModel Scale { get; set; } = new ValueScaleViewModel(new ValueScale());

        public TagBindingViewModelDesign(string source)
        {
            Source = source;
        }
    }
}
