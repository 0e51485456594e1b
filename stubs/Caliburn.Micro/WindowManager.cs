// Stand-in for Caliburn.Micro 1.x (WPF) written for this project; it is not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);
        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    /// <summary>
    /// Shows a view model in a window. The view is the type named like the view model with
    /// "ViewModel" replaced by "View".
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            return CreateWindow(rootModel, true, settings).ShowDialog();
        }

        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            CreateWindow(rootModel, false, settings).Show();
        }

        /// <summary>Uses the view when it is a Window, otherwise hosts it in a new Window.</summary>
        protected virtual Window EnsureWindow(object model, object view, bool isDialog)
        {
            var window = view as Window;
            if (window == null)
            {
                window = new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight, DataContext = model };
            }
            var screen = model as Screen;
            if (screen != null && !string.IsNullOrEmpty(screen.DisplayName)) window.Title = screen.DisplayName;
            return window;
        }

        Window CreateWindow(object rootModel, bool isDialog, IDictionary<string, object> settings)
        {
            if (rootModel == null) throw new ArgumentNullException("rootModel");
            object view = CreateView(rootModel);
            Window window = EnsureWindow(rootModel, view, isDialog);
            if (settings != null)
                foreach (var setting in settings) ApplySetting(window, setting.Key, setting.Value);

            var screen = rootModel as Screen;
            if (screen != null)
            {
                Action close = window.Close;
                screen.AttachView(view, close);
                window.Closed += (s, e) => screen.ViewClosed(close);
                screen.ActivateByManager();
            }
            return window;
        }

        /// <summary>Creates the view of <paramref name="model"/>, sets its DataContext and binds its named elements.</summary>
        internal static object CreateView(object model)
        {
            object view = Activator.CreateInstance(LocateViewType(model));
            var element = view as FrameworkElement;
            if (element != null)
            {
                element.DataContext = model;
                ViewModelBinder.Bind(model, element);
            }
            return view;
        }

        static Type LocateViewType(object model)
        {
            Type modelType = model.GetType();
            string viewName = modelType.FullName.Replace("ViewModel", "View");
            Type viewType = modelType.Assembly.GetType(viewName)
                ?? AssemblySource.Instance.Select(a => a.GetType(viewName)).FirstOrDefault(t => t != null);
            if (viewType == null) throw new InvalidOperationException("No view found for " + modelType.FullName + " (looked for " + viewName + ").");
            return viewType;
        }

        /// <summary>Sets the window property named <paramref name="name"/>.</summary>
        static void ApplySetting(Window window, string name, object value)
        {
            PropertyInfo property = window.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null) property.SetValue(window, value, null);
        }
    }

    /// <summary>
    /// Declared as a resource in App.xaml; on application startup it configures the container and
    /// shows <typeparamref name="TRootModel"/> through the window manager.
    /// </summary>
    public class Bootstrapper<TRootModel>
    {
        public Bootstrapper()
        {
            Application.Current.Startup += OnStartup;
        }

        void OnStartup(object sender, EventArgs e)
        {
            Assembly entry = Assembly.GetEntryAssembly() ?? GetType().Assembly;
            if (!AssemblySource.Instance.Contains(entry)) AssemblySource.Instance.Add(entry);
            Configure();
            var windowManager = (IWindowManager)GetInstance(typeof(IWindowManager), null);
            windowManager.ShowWindow(GetInstance(typeof(TRootModel), null));
        }

        protected virtual void Configure() { }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }
    }
}
