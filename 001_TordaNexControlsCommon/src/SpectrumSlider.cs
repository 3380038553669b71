/*
 * Turns a Slider into a hue picker. The slider's value is read as a hue in degrees and converted
 * at full saturation and value into SelectedColor every time it changes. When the template is
 * applied, a vertical rainbow brush from CreateHueGradientBrush fills the template's
 * PART_SpectrumDisplay rectangle. SelectedColor is then recomputed once, so it matches the current
 * value before the user moves the thumb.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TordaNex.Controls.Common
{
    public class SpectrumSlider : Slider
    {
        private Rectangle m_spectrumDisplay;
        private LinearGradientBrush pickerBrush;

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(SpectrumSlider), new PropertyMetadata(Colors.Transparent));

        static SpectrumSlider()
        {
            // Makes WPF use the default style keyed on SpectrumSlider rather than Slider; that
            // style's template is where OnApplyTemplate looks for PART_SpectrumDisplay.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpectrumSlider), new FrameworkPropertyMetadata(typeof(SpectrumSlider)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Apply template
            m_spectrumDisplay = GetTemplateChild("PART_SpectrumDisplay") as Rectangle;

            updateColorSpectrum();
            // The override reads only newValue, so the NaN old value just forces SelectedColor to
            // be set from the current Value.
            OnValueChanged(double.NaN, this.Value);
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // newValue is used as hue degrees and ConvertHsvToRgb wraps it modulo 360: 120 gives
            // pure green (0,255,0), and 480 gives the same.
            base.OnValueChanged(oldValue, newValue);

            // calcuate value and set SelectedColor
            Color c = ColorUtilities.ConvertHsvToRgb(newValue, 100, 100);
            this.SetValue(SelectedColorProperty, c);
        }

        private void updateColorSpectrum()
        {
            if (null != m_spectrumDisplay)
                createSpectrum();
        }

        public static LinearGradientBrush CreateHueGradientBrush(byte alpha, Orientation orientation)
        {
            LinearGradientBrush b = new LinearGradientBrush();

            // Set brush direction
            if (orientation == Orientation.Vertical)
            {
                b.StartPoint = new Point(.5, 1);
                b.EndPoint = new Point(.5, 0);
            }
            else
            {
                b.StartPoint = new Point(0, .5);
                b.EndPoint = new Point(1, .5);
            }

            // Create gradient brush

            b.ColorInterpolationMode = ColorInterpolationMode.SRgbLinearInterpolation;

            // Setting up the colors of the gradient
            var spectrum = ColorUtilities.GenerateHsvSpectrum();
            var colorDivision = 1.0 / spectrum.Count;

            int i = 0;
            for (; i < spectrum.Count; ++i)
            {
                Color color = alpha == 255 ? spectrum[i] : Color.FromArgb(alpha, spectrum[i].R, spectrum[i].G, spectrum[i].B);
                b.GradientStops.Add(new GradientStop(color, i * colorDivision));
            }
            // Without this the closing red stop would sit at 29/30, leaving the last thirtieth
            // padded flat; moving it to 1 stretches the final segment to the end.
            b.GradientStops[i - 1].Offset = 1;

            // Return gradient brush
            return b;
        }

        private void createSpectrum()
        {
            pickerBrush = CreateHueGradientBrush(255, Orientation.Vertical);
            m_spectrumDisplay.Fill = pickerBrush;
        }
    }
}
