using Caliburn.Micro;
using Common;
using Dto;
using Microsoft.Win32;
using Service;
using System.ComponentModel.Composition.Hosting;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MySchedular
{
    /// <summary>
    /// Interaction logic for AppView.xaml
    /// </summary>
    public partial class AppView : Window
    {

        public AppView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Calendar keeps mouse capture after a date click; releasing it here lets the next
        /// click on another control register at once.
        /// </summary>
        private void MainCalendar_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            {
                if (Mouse.Captured is Calendar ||
              Mouse.Captured is CalendarItem)
                {
                    // Without this, the first click outside the calendar is swallowed.
                    Mouse.Capture(null);
                }
            }
        }


        private void RibbonWindow_Loaded_1(object sender, RoutedEventArgs e)
        {


        }


    }

}
