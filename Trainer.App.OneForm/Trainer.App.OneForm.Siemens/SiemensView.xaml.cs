using System.Windows.Controls;

namespace Trainer.App.OneForm.Siemens
{
    /// <summary>
    /// Содержимое окна просмотра: верхняя панель, панель экранов, мнемосхема и нижние панели.
    /// Получает фокус при загрузке, чтобы работали функциональные клавиши F1–F12.
    /// </summary>
    public partial class SiemensView : UserControl
    {
        public SiemensView()
        {
            InitializeComponent();
            Loaded += (sender, e) => Focus();
        }
    }
}
