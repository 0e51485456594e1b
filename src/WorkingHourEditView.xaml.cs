using System.Windows;

namespace MySchedular
{
    /// <summary>
    /// Interaction logic for WorkingHourEditView.xaml
    /// </summary>
    public partial class WorkingHourEditView : Window
    {
        public WorkingHourEditView()
        {
            InitializeComponent();
        }
    }
}
