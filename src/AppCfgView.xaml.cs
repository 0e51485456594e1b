using Dto;
using System.Windows;
using System.Windows.Controls;

namespace MySchedular
{
    /// <summary>
    /// Interaction logic for AppCfgView.xaml
    /// </summary>
    public partial class AppCfgView : Window
    {
        /// <summary>
        /// The settings buttons and CfgTabs are wired by x:Name, not by code here.
        /// </summary>
        public AppCfgView()
        {
            InitializeComponent();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
