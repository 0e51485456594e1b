using System.Windows;

namespace MySchedular
{
    /// <summary>
    /// Shows the backup's progress; AppViewModel.DoBackup sets progressbar from 0 to 100.
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }
    }
}
