/*
 * Mutable fields of a limit message: one enable flag per limit from HiHi to LoLo, text, the trip
 * value as an untyped object, and the tag binding.
 */
using DataAccess.CommonBinding;

namespace Trainer.Alarm.Storage.Interfaces
{
    /// <summary>
    /// Поля сообщения о выходе значения за границы.
    /// </summary>
    public interface ILimitFieldsMessage
    {
        bool HiHiEnabled { get; set; }
        bool HiEnabled { get; set; }
        bool LoEnabled { get; set; }
        bool LoLoEnabled { get; set; }

        string Name { get; set; }
        string Description { get; set; }
        object TripValue { get; set; }
        TagBinding Binding { get; set; }
    }
}
