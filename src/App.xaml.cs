using System.Windows;

namespace MySchedular
{
    /// <summary>
    /// The AppBootstrapper in App.xaml's resources shows LoadingView on startup.
    /// </summary>
    public partial class App : Application
    {
    }
}
