/*
 * Defines a WPF control that shows two pieces of content, a header and an icon. Each piece can be
 * shaped by its own string format, data template and template selector. Each piece also has a
 * read-only flag, HasHeader or HasIcon, which a property-changed callback keeps in step with
 * whether the value is non-null. Corner radius and icon width and height are plain dependency
 * properties. Their visual effect depends on whatever default style is resolved through the
 * type-keyed style key set in the static constructor.
 */
using TordaNex.Controls.Common.Commands;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Controls.Common
{
    public class IconHeader : Control
    {
        /// <summary>
        /// AddOwner reuses Border's CornerRadius identifier rather than registering a new one, so
        /// this property and Border's are the same property; the default here is a radius of 0 on
        /// every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(typeof(IconHeader), new FrameworkPropertyMetadata(new CornerRadius(0.0)));
        /// <summary>
        /// The change callback is what keeps HasHeader current; without it the flag would stay at
        /// its false default whatever Header holds.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(IconHeader), new FrameworkPropertyMetadata(null, OnHeaderChanged));
        public static readonly DependencyProperty HeaderStringFormatProperty = DependencyProperty.Register("HeaderStringFormat", typeof(string), typeof(IconHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(IconHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty HeaderTemplateSelectorProperty = DependencyProperty.Register("HeaderTemplateSelector", typeof(DataTemplateSelector), typeof(IconHeader), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// The key is private, so only this class can write HasHeader, and it does so only through
        /// OnHeaderChanged; the false default matches Header's null default.
        /// </summary>
        private static readonly DependencyPropertyKey HasHeaderPropertyKey = DependencyProperty.RegisterReadOnly("HasHeader", typeof(bool), typeof(IconHeader), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));
        public static readonly DependencyProperty HasHeaderProperty = HasHeaderPropertyKey.DependencyProperty;
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(IconHeader), new FrameworkPropertyMetadata(null, OnIconChanged));
        public static readonly DependencyProperty IconStringFormatProperty = DependencyProperty.Register("IconStringFormat", typeof(string), typeof(IconHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register("IconTemplate", typeof(DataTemplate), typeof(IconHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty IconTemplateSelectorProperty = DependencyProperty.Register("IconTemplateSelector", typeof(DataTemplateSelector), typeof(IconHeader), new FrameworkPropertyMetadata(null));
        private static readonly DependencyPropertyKey HasIconPropertyKey = DependencyProperty.RegisterReadOnly("HasIcon", typeof(bool), typeof(IconHeader), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));
        public static readonly DependencyProperty HasIconProperty = HasIconPropertyKey.DependencyProperty;

        /// <summary>
        /// No validation or coercion callback is registered for IconWidth or IconHeight, so any
        /// double is accepted and range checks are left to whatever consumes them.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register(nameof(IconWidth), typeof(double), typeof(IconHeader), new FrameworkPropertyMetadata((double)0d));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register(nameof(IconHeight), typeof(double), typeof(IconHeader), new FrameworkPropertyMetadata((double)0d));


        static IconHeader()
        {
            // Overriding the default style key makes WPF look up a style keyed by
            // typeof(IconHeader) instead of inheriting Control's lookup, which would leave the
            // control without a template of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconHeader), new FrameworkPropertyMetadata(typeof(IconHeader)));
        }


        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
        public object Header
        {
            get
            {
                return GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }
        /// <summary>
        /// Runs when Header's effective value changes; HasHeader becomes true for any non-null
        /// value, so Header = "" gives true and Header = null gives false.
        /// </summary>
        private static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IconHeader HeaderedContentControl = (IconHeader)d;
            // Writing through the key is required because calling SetValue with the public
            // read-only identifier throws.
            HeaderedContentControl.SetValue(HasHeaderPropertyKey, (e.NewValue != null));
        }
        public string HeaderStringFormat
        {
            get
            {
                return (string)GetValue(HeaderStringFormatProperty);
            }
            set
            {
                SetValue(HeaderStringFormatProperty, value);
            }
        }
        public DataTemplate HeaderTemplate
        {
            get
            {
                return (DataTemplate)GetValue(HeaderTemplateProperty);
            }
            set
            {
                SetValue(HeaderTemplateProperty, value);
            }
        }
        public DataTemplateSelector HeaderTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(HeaderTemplateSelectorProperty);
            }
            set
            {
                SetValue(HeaderTemplateSelectorProperty, value);
            }
        }
        /// <summary>
        /// No setter: the value is derived from Header and can only be changed by assigning Header.
        /// </summary>
        public bool HasHeader
        {
            get
            {
                return (bool)GetValue(HasHeaderProperty);
            }
        }

        public object Icon
        {
            get
            {
                return GetValue(IconProperty);
            }
            set
            {
                SetValue(IconProperty, value);
            }
        }
        /// <summary>
        /// Same rule as OnHeaderChanged, applied to Icon and HasIcon: any non-null Icon, even an
        /// empty string, sets HasIcon to true.
        /// </summary>
        private static void OnIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IconHeader HeaderedContentControl = (IconHeader)d;
            HeaderedContentControl.SetValue(HasIconPropertyKey, (e.NewValue != null));
        }
        public string IconStringFormat
        {
            get
            {
                return (string)GetValue(IconStringFormatProperty);
            }
            set
            {
                SetValue(IconStringFormatProperty, value);
            }
        }
        public DataTemplate IconTemplate
        {
            get
            {
                return (DataTemplate)GetValue(IconTemplateProperty);
            }
            set
            {
                SetValue(IconTemplateProperty, value);
            }
        }
        public DataTemplateSelector IconTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(IconTemplateSelectorProperty);
            }
            set
            {
                SetValue(IconTemplateSelectorProperty, value);
            }
        }
        public bool HasIcon
        {
            get
            {
                return (bool)GetValue(HasIconProperty);
            }
        }

        /// <summary>
        /// Plain CLR wrappers; bindings and styles go through IconWidthProperty and
        /// IconHeightProperty directly and bypass these accessors.
        /// </summary>
        public double IconWidth { get => (double)GetValue(IconWidthProperty); set => SetValue(IconWidthProperty, value); }
        public double IconHeight { get => (double)GetValue(IconHeightProperty); set => SetValue(IconHeightProperty, value); }
    }
}
