namespace DataAccess.CommonBinding
{
    /// <summary>
    /// Способ обмена данными с моделью процесса.
    /// </summary>
    public enum DataAccessEngineType
    {
        OPC,
        MQ
    }
}
