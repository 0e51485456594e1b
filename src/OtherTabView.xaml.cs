using System.Windows;
using System.Windows.Controls;
using MySchedular.Common;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using System.Dynamic;
using Ionic.Crc;


namespace MySchedular {
    /// <summary>
    /// Interaction logic for OtherTabView.xaml
    /// </summary>
    public partial class OtherTabView : UserControl {
        /// <summary>
        /// Controls bind to view model members by x:Name under Caliburn.Micro conventions.
        /// </summary>
        public OtherTabView() {
            InitializeComponent();
        }
    }
}
