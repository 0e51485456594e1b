// Stand-in for the Extended WPF Toolkit's DateTimeUpDown (WPFToolkit.Extended); not the real library.
// A single TextBox shows Value as a short time; typed text is parsed back on Enter or when focus leaves.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class DateTimeUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimeUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DateTimeUpDown)d).ShowValue()));

        public DateTime? Value { get { return (DateTime?)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }

        private readonly TextBox text = new TextBox();

        public DateTimeUpDown()
        {
            Focusable = false;
            Template = null; // the TextBox is this control's only visual child; Control measures and arranges it
            text.LostFocus += (s, e) => Commit();
            text.KeyDown += (s, e) => { if (e.Key == Key.Enter) Commit(); };
            AddLogicalChild(text);
            AddVisualChild(text);
            ShowValue();
        }

        protected override IEnumerator LogicalChildren { get { return new object[] { text }.GetEnumerator(); } }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            if (index != 0) throw new ArgumentOutOfRangeException("index");
            return text;
        }

        private void ShowValue()
        {
            text.Text = Value.HasValue ? Value.Value.ToString("t") : "";
        }

        private void Commit()
        {
            DateTime typed;
            if (DateTime.TryParse(text.Text, out typed))
                Value = (Value.HasValue ? Value.Value.Date : typed.Date) + typed.TimeOfDay;
            ShowValue();
        }
    }
}
