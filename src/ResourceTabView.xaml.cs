using System.ComponentModel.Composition;
using MySchedular.Common;
using Dto;

namespace MySchedular {
    /// <summary>
    /// Interaction logic for ResourceTabView.xaml
    /// </summary>
    public partial class ResourceTabView {
        /// <summary>
        /// Buttons and labels bind by x:Name through Caliburn.Micro conventions.
        /// </summary>
        public ResourceTabView() {
            InitializeComponent();
        }
    }
}
