using System.Windows;
using System.Windows.Controls;
using Common.Util;

namespace MySchedular {
    /// <summary>
    /// Interaction logic for ResourceEditView.xaml
    /// </summary>
    public partial class ResourceEditView : Window {
        /// <summary>
        /// Caliburn pairs this with ResourceEditViewModel, which casts GetView to it.
        /// </summary>
        public ResourceEditView() {
            InitializeComponent();
        }
    }
}
