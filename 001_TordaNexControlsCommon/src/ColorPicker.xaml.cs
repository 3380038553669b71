/*
 * Picks a colour from a hue spectrum (SpectrumSlider) with saturation, value and alpha sliders,
 * showing the new colour above the previous one. Simple hides all but the hue; SolidColorOnly hides
 * alpha and keeps the colour opaque. Setting PreviousColor also starts the sliders at that colour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TordaNex.Controls.Common
{
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// SelectedColor is red until a slider change or a PreviousColor change recomputes it. The
        /// setter is private, so only UpdateSelectedColor writes it.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color), typeof(ColorPicker), new PropertyMetadata(Colors.Red));

        /// <summary>
        /// Assigning a new PreviousColor runs ShowColor with it, which moves all four sliders to
        /// that colour and then recomputes SelectedColor.
        /// </summary>
        public static readonly DependencyProperty PreviousColorProperty = DependencyProperty.Register(
            nameof(PreviousColor), typeof(Color), typeof(ColorPicker), new PropertyMetadata(Colors.Transparent, (d, e) => ((ColorPicker)d).ShowColor((Color)e.NewValue)));

        /// <summary>
        /// Toggling this recomputes SelectedColor at once. Turning it on forces alpha to 255, and
        /// turning it off restores the alpha slider's value.
        /// </summary>
        public static readonly DependencyProperty SolidColorOnlyProperty = DependencyProperty.Register(
            nameof(SolidColorOnly), typeof(bool), typeof(ColorPicker), new PropertyMetadata(false, (d, e) => ((ColorPicker)d).UpdateSelectedColor()));

        public static readonly DependencyProperty SimpleProperty = DependencyProperty.Register(
            nameof(Simple), typeof(bool), typeof(ColorPicker), new PropertyMetadata(false));

        public ColorPicker()
        {
            InitializeComponent();
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            private set { SetValue(SelectedColorProperty, value); }
        }

        public Color PreviousColor
        {
            get { return (Color)GetValue(PreviousColorProperty); }
            set { SetValue(PreviousColorProperty, value); }
        }

        public bool SolidColorOnly
        {
            get { return (bool)GetValue(SolidColorOnlyProperty); }
            set { SetValue(SolidColorOnlyProperty, value); }
        }

        public bool Simple
        {
            get { return (bool)GetValue(SimpleProperty); }
            set { SetValue(SimpleProperty, value); }
        }

        /// <summary>
        /// Converts the colour to HSV and loads the components into the sliders.
        /// </summary>
        private void ShowColor(Color color)
        {
            var hsv = ColorUtilities.ConvertRgbToHsv(color);
            // Taking the hue modulo 360 maps a hue of 360 to 0, which is the same red.
            hueSlider.Value = hsv.H % 360;
            saturationSlider.Value = hsv.S;
            valueSlider.Value = hsv.V;
            alphaSlider.Value = color.A;
            // This final call recomputes the colour even when no slider value changed and so no
            // slider notification arrives.
            UpdateSelectedColor();
        }

        /// <summary>
        /// A change on any slider recomputes the colour from all four sliders together.
        /// </summary>
        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSelectedColor();
        }

        private void UpdateSelectedColor()
        {
            // Sliders raise ValueChanged while InitializeComponent is still creating the others.
            if (hueSlider == null || saturationSlider == null || valueSlider == null || alphaSlider == null)
                return;
            var color = ColorUtilities.ConvertHsvToRgb(hueSlider.Value, saturationSlider.Value, valueSlider.Value);
            // Casting to byte drops the fraction, so an alpha slider at 127.8 gives alpha 127.
            color.A = SolidColorOnly ? (byte)255 : (byte)alphaSlider.Value;
            // During ShowColor this can run once per slider, so SelectedColor may briefly hold
            // colours built from partly updated sliders.
            SelectedColor = color;
        }
    }
}
