using System.Windows;
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.Blower.View
{
   /// <summary>
   /// Логика взаимодействия для BlowerView.xaml
   /// </summary>
   public partial class BlowerView : UserControl
   {
      public BlowerView()
      {
         InitializeComponent();
      }
   }
}
