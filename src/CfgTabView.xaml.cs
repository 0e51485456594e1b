using System.Windows.Controls;

namespace MySchedular
{
    /// <summary>
    /// The Application tab of the settings; controls bind to CfgTabViewModel by x:Name.
    /// </summary>
    public partial class CfgTabView : UserControl
    {
        public CfgTabView()
        {
            InitializeComponent();
        }
    }
}
