// Stand-in for Caliburn.Micro 1.x (WPF) written for this project; it is not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Binds the named elements of a view to its view model by name. A name A_B is the property
    /// path A.B. A Button or MenuItem named like a public method of the view model calls it on
    /// Click; otherwise the element's main property binds to the property of that name, two-way
    /// where it has a public setter. A ComboBox, ListBox or TabControl named Xs binds ItemsSource
    /// to Xs and SelectedItem to SelectedX. Names that match nothing, and properties the XAML
    /// binds already, are left alone.
    /// </summary>
    public static class ViewModelBinder
    {
        public static void Bind(object viewModel, FrameworkElement view)
        {
            var names = NameScope.GetNameScope(view) as IEnumerable<KeyValuePair<string, object>>;
            if (names == null) return;
            foreach (var named in names)
            {
                var element = named.Value as FrameworkElement;
                if (element != null) BindElement(viewModel, named.Key, element);
            }
        }

        static void BindElement(object viewModel, string name, FrameworkElement element)
        {
            Type type = viewModel.GetType();
            if (element is Button || element is MenuItem)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (method != null)
                {
                    // Parameters that can't be supplied get their type's default.
                    object[] args = method.GetParameters()
                        .Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                    element.AddHandler(element is MenuItem ? MenuItem.ClickEvent : ButtonBase.ClickEvent,
                        new RoutedEventHandler((sender, e) => method.Invoke(viewModel, args)));
                    return;
                }
            }

            string path = name.Replace('_', '.');
            PropertyInfo property = FindProperty(type, path);
            if (property == null) return;
            if (element is Selector)
            {
                SetBinding(element, ItemsControl.ItemsSourceProperty, path, false);
                PropertyInfo selected = name.EndsWith("s") ? FindProperty(type, "Selected" + name.Substring(0, name.Length - 1)) : null;
                if (selected != null)
                    SetBinding(element, Selector.SelectedItemProperty, selected.Name, selected.GetSetMethod() != null);
                var tabs = element as TabControl;
                if (tabs != null && tabs.ContentTemplate == null)
                {
                    var host = new FrameworkElementFactory(typeof(ContentControl));
                    host.SetBinding(ContentControl.ContentProperty, new Binding { Converter = new ViewForModel() });
                    tabs.ContentTemplate = new DataTemplate { VisualTree = host };
                }
                return;
            }
            DependencyProperty target = element is TextBox ? TextBox.TextProperty
                : element is TextBlock ? TextBlock.TextProperty
                : element is CheckBox ? ToggleButton.IsCheckedProperty
                : element is DatePicker ? DatePicker.SelectedDateProperty
                : element is ProgressBar ? RangeBase.ValueProperty
                : element is ContentControl ? ContentControl.ContentProperty
                : null;
            if (target != null) SetBinding(element, target, path, property.GetSetMethod() != null);
        }

        /// <summary>The public instance property at the end of <paramref name="path"/>, or null.</summary>
        static PropertyInfo FindProperty(Type type, string path)
        {
            PropertyInfo property = null;
            foreach (string part in path.Split('.'))
            {
                property = type.GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                if (property == null) return null;
                type = property.PropertyType;
            }
            return property;
        }

        static void SetBinding(FrameworkElement element, DependencyProperty target, string path, bool twoWay)
        {
            if (BindingOperations.IsDataBound(element, target)) return;
            element.SetBinding(target, new Binding(path)
            {
                Mode = twoWay ? BindingMode.TwoWay : BindingMode.OneWay,
                UpdateSourceTrigger = element is TextBox ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.Default
            });
        }

        /// <summary>Turns a tab's view model into its view, bound the same way.</summary>
        sealed class ViewForModel : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value == null ? null : WindowManager.CreateView(value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
