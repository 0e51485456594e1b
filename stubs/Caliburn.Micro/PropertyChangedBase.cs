// Stand-in for Caliburn.Micro 1.x (WPF) written for this project; it is not the real library.
// This file deliberately names no WPF type, so it also runs where WPF is absent (e.g. Mono tests).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Caliburn.Micro
{
    /// <summary>Base class raising PropertyChanged for properties named by a lambda.</summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            Expression body = property.Body;
            var unary = body as UnaryExpression;          // () => (object)Prop
            if (unary != null) body = unary.Operand;
            var member = body as MemberExpression;
            if (member == null) throw new ArgumentException("Expected a property access like () => Name.", "property");
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(member.Member.Name));
        }
    }

    /// <summary>Observable collection used for bindable lists.</summary>
    public class BindableCollection<T> : ObservableCollection<T>
    {
    }

    /// <summary>The assemblies the application scans; filled by the bootstrapper.</summary>
    public static class AssemblySource
    {
        public static readonly BindableCollection<Assembly> Instance = new BindableCollection<Assembly>();
    }

    /// <summary>Exported by the bootstrapper; nothing in the program publishes through it.</summary>
    public interface IEventAggregator
    {
    }

    public class EventAggregator : IEventAggregator
    {
    }
}
