/*
 * Declares a lookless control whose one added property holds an ExtendedSettings and defaults to
 * null; overriding the default style key makes WPF take its template from a theme style keyed by
 * this type.
 */
namespace TordaNex.DatabaseTest
{
    using System.Windows;
    using System.Windows.Controls;

    internal class SettingsControl : Control
    {
        public static readonly DependencyProperty SettingsProperty;

        static SettingsControl()
        {
            SettingsProperty = DependencyProperty.Register("Settings", typeof(ExtendedSettings), typeof(SettingsControl),
                new FrameworkPropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(SettingsControl), new FrameworkPropertyMetadata(typeof(SettingsControl)));

        }

        public ExtendedSettings Settings
        {
            get => (ExtendedSettings) GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }
    }
}
