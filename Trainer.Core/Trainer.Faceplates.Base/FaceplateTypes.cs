namespace Trainer.Faceplates.Base
{
    /// <summary>
    /// Вид контрольной панели (фейсплейта) элемента мнемосхемы.
    /// </summary>
    public enum FaceplateTypes
    {
        None,
        MonAnS,
        ElectroValve01,
        ElectroValve02,
        RegValve01,
        RegValve02,
        SPID,
        Pump01,
        Pump02,
        AVO01,
        CustomValve01,
        Louvers01
    }
}
