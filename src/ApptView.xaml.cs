using Dto;
using System.Windows;
using System.Windows.Controls;

namespace MySchedular
{
    /// <summary>
    /// Interaction logic for ApptView.xaml
    /// </summary>

    
    public partial class ApptView : Window
    {
        public ApptView()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the patient box first, so booking starts from choosing a patient.
            this.Patients.Focus();
        }
    }
}
