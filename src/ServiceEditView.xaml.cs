using System.Windows;

namespace MySchedular
{
    /// <summary>
    /// Interaction logic for ServiceEditView.xaml
    /// </summary>
    public partial class ServiceEditView : Window
    {
        public ServiceEditView()
        {
            InitializeComponent();
        }
    }
}
