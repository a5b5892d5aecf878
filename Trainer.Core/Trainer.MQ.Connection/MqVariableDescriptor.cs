using DataAccess.CommonBinding.VariableDescriptor;

namespace Trainer.MQ.Connection
{
    /// <summary>
    /// Переменная привязки: тема брокера, в которую приходят её значения.
    /// </summary>
    public class MqVariableDescriptor : DescriptorBase
    {
        public string Topic { get; set; }
    }
}
