using Common;
using Dto;
using Microsoft.Win32;
using RudiGrobler.Controls;
using Service;
using System.ComponentModel.Composition.Hosting;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;

namespace MySchedular
{
    /// <summary>
    /// Interaction logic for ServiceTabView.xaml
    /// </summary>
    public partial class ServiceTabView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro binds these controls by x:Name, so renaming one in the XAML silently
        /// drops its binding.
        /// </summary>
        public ServiceTabView()
        {
            InitializeComponent();
        }
    }
}
