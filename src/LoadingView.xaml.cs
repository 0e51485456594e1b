using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Service;
using Dto;
using System.Windows.Threading;
using Common;
using Common.Util;
using System.Windows.Forms;

namespace MySchedular
{
    public partial class LoadingView : Window
    {
        /// <summary>
        /// Controls bind by x:Name to LoadingViewModel members.
        /// </summary>
        public LoadingView() {
            InitializeComponent();
        }



    }
}
