namespace Trainer.Trend.Storage.AmbientContext
{
    /// <summary>
    /// Хранилище трендов, общее для всего приложения.
    /// </summary>
    public static class TrendStorageContext
    {
        public static ITrendStorage Storage { get; set; } = new TrendStorage();
    }
}
