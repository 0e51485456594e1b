using System.Windows;
using Caliburn.Micro;

namespace MySchedular
{
    public class AppWindowManager : WindowManager
    {

        /// <summary>
        /// Forces manual sizing so windows keep their set size instead of sizing to content.
        /// </summary>
        protected override Window EnsureWindow(object model, object view, bool isDialog)
        {
            Window window = base.EnsureWindow(model, view, isDialog);
            window.SizeToContent = SizeToContent.Manual;
            return window;
        }

    }
}
