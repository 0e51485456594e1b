// Stand-in for Caliburn.Micro 1.x (WPF) written for this project; it is not the real library.
// This file deliberately names no WPF type, so view models run where WPF is absent (e.g. Mono tests).
using System;

namespace Caliburn.Micro
{
    public class ActivationEventArgs : EventArgs { }

    public class DeactivationEventArgs : EventArgs { }

    /// <summary>A view model with a display name, a life cycle and an optional attached view.</summary>
    public class Screen : PropertyChangedBase
    {
        string displayName;
        bool isInitialized;
        object view;          // set by the window manager
        Action closeView;     // set by the window manager; closes the window showing this screen

        public virtual string DisplayName
        {
            get { return displayName; }
            set { displayName = value; NotifyOfPropertyChange(() => DisplayName); }
        }

        public event EventHandler<ActivationEventArgs> Activated;
        public event EventHandler<DeactivationEventArgs> Deactivated;

        /// <summary>Called once, on the first activation, before OnActivate.</summary>
        protected virtual void OnInitialize() { }

        /// <summary>Called on every activation, before Activated is raised.</summary>
        protected virtual void OnActivate() { }

        /// <summary>The view the window manager attached, or null.</summary>
        public object GetView(object context = null)
        {
            return view;
        }

        /// <summary>Closes the attached view; does nothing when no view is showing.</summary>
        public void TryClose()
        {
            var close = closeView;
            if (close != null) close();
        }

        internal void AttachView(object attachedView, Action close)
        {
            view = attachedView;
            closeView = close;
        }

        internal void ActivateByManager()
        {
            if (!isInitialized)
            {
                isInitialized = true;
                OnInitialize();
            }
            OnActivate();
            var handler = Activated;
            if (handler != null) handler(this, new ActivationEventArgs());
        }

        /// <summary>Called when the window opened with <paramref name="close"/> has closed.</summary>
        internal void ViewClosed(Action close)
        {
            if (closeView == close) closeView = null;
            var handler = Deactivated;
            if (handler != null) handler(this, new DeactivationEventArgs());
        }
    }
}
