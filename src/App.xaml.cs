using System.Windows;

namespace MySchedular
{
    /// <summary>
    /// The AppBootstrapper in App.xaml's resources shows LoadingView on startup.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // A keyed resource is built only when looked up; building it here lets the
            // bootstrapper handle the Startup event that base.OnStartup raises.
            FindResource("bootstrapper");
            base.OnStartup(e);
        }
    }
}
