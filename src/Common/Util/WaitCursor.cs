using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Common.Util
{
    public static class WaitCursor
    {
        /// <summary>
        /// Shows the wait cursor until the UI thread is idle again, so callers need not reset it.
        /// </summary>
        public static void Show()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                new Action(() => Mouse.OverrideCursor = null));
        }
    }
}
