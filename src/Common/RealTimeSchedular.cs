/*
 * One DispatcherTimer is set up in the constructor; Enable and Disable only start and stop it, so
 * they can be called repeatedly. Each tick runs on the UI thread and asks the shared view model in
 * AppContext to refresh its items and then its records.
 */
using System;
using System.Windows.Threading;

namespace MySchedular.Common
{
    /// <summary>
    /// While enabled, reloads the main calendar's appointments from the database once a minute.
    /// </summary>
    public class RealTimeSchedular
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public RealTimeSchedular()
        {
            timer.Interval = TimeSpan.FromMinutes(1);
            timer.Tick += OnTick;
        }

        private void OnTick(object sender, EventArgs e)
        {
            AppViewModel appViewModel = AppContext.Instance.appViewModel;
            // Ticks that come while AppContext holds no view model do nothing.
            if (appViewModel != null)
            {
                appViewModel.RefreshItems();
                appViewModel.RefreshRecords();
            }
        }

        public void Enable()
        {
            timer.Start();
        }

        public void Disable()
        {
            timer.Stop();
        }
    }
}
