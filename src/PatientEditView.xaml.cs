using System.Windows;
using System.Windows.Controls;

using Common.Util;

namespace MySchedular {
    /// <summary>
    /// Interaction logic for PatientEditView.xaml
    /// </summary>
    public partial class PatientEditView : Window {
        /// <summary>
        /// Caliburn pairs this window with PatientEditViewModel by name.
        /// </summary>
        public PatientEditView() {
            InitializeComponent();
        }
    }
}
