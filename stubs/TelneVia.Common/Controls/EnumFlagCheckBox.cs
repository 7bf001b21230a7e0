// Stand-in for TelneVia.Common.Controls.EnumFlagCheckBox of the maker's TelneVia.Common library (not available anywhere).
using System.Windows;
using System.Windows.Controls;
using TelneVia.Common.Utilities;

namespace TelneVia.Common.Controls
{
    /// <summary>
    /// A check box showing one <see cref="Flag"/> of the enum <see cref="Value"/>; checking sets the flag, unchecking clears it.
    /// </summary>
    public class EnumFlagCheckBox : CheckBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(object), typeof(EnumFlagCheckBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueOrFlagChanged));

        public static readonly DependencyProperty FlagProperty = DependencyProperty.Register(nameof(Flag), typeof(object), typeof(EnumFlagCheckBox),
            new PropertyMetadata(null, OnValueOrFlagChanged));

        /// <summary>
        /// The enum value (binds two-way by default).
        /// </summary>
        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// The flag shown: an enum value or its name.
        /// </summary>
        public object Flag
        {
            get => GetValue(FlagProperty);
            set => SetValue(FlagProperty, value);
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            UpdateValue(true);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            UpdateValue(false);
        }

        private static void OnValueOrFlagChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var checkBox = (EnumFlagCheckBox)sender;
            checkBox.SetCurrentValue(IsCheckedProperty, EnumFlags.HasFlag(checkBox.Value, checkBox.Flag));
        }

        private void UpdateValue(bool set)
        {
            if (Value is System.Enum && Flag != null)
            {
                var value = EnumFlags.WithFlag(Value, Flag, set);
                if (!Equals(value, Value))
                {
                    SetCurrentValue(ValueProperty, value);
                }
            }
        }
    }
}
