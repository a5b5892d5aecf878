using DataAccess.CommonBinding.VariableDescriptor;
using Opc.Da;

namespace DataAccess.OpcConnection
{
    /// <summary>
    /// Переменная привязки на OPC-сервере.
    /// </summary>
    public class OpcVariableDescriptor : DescriptorBase
    {
        public Item Item { get; set; }
    }
}
