// Stand-in for TelneVia.Common.Controls.EnumComboBox of the maker's TelneVia.Common library (not available anywhere).
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TelneVia.Common.Controls
{
    /// <summary>
    /// A combo box offering the values of <see cref="EnumType"/> (each once, whatever its aliases); the chosen value is its SelectedItem.
    /// </summary>
    public class EnumComboBox : ComboBox
    {
        public static readonly DependencyProperty EnumTypeProperty = DependencyProperty.Register(nameof(EnumType), typeof(Type), typeof(EnumComboBox),
            new PropertyMetadata(null, OnEnumTypeChanged));

        public Type EnumType
        {
            get => (Type)GetValue(EnumTypeProperty);
            set => SetValue(EnumTypeProperty, value);
        }

        private static void OnEnumTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var enumType = (Type)e.NewValue;
            ((EnumComboBox)sender).ItemsSource = enumType == null ? null : Enum.GetValues(enumType).Cast<object>().Distinct().ToList();
        }
    }
}
