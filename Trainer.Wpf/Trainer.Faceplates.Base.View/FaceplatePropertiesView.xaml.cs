using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary>
    /// Общие настройки фейсплейта в редакторе: имя, описание, привязки, режимы, цвета и надписи команд.
    /// </summary>
    public partial class FaceplatePropertiesView : UserControl
    {
        public FaceplatePropertiesView()
        {
            InitializeComponent();
        }
    }
}
