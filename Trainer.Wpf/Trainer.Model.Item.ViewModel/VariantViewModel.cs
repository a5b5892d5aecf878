namespace Trainer.Model.Item.ViewModel
{
    /// <summary>
    /// Вариант отображения элемента (ориентация, исполнение символа).
    /// </summary>
    public class VariantViewModel
    {
        public VariantViewModel(int variant, string description)
        {
            Variant = variant;
            Description = description;
        }

        /// <summary>
        /// Номер варианта.
        /// </summary>
        public int Variant { get; }

        /// <summary>
        /// Описание варианта.
        /// </summary>
        public string Description { get; }

        public override string ToString() => Description;
    }
}
