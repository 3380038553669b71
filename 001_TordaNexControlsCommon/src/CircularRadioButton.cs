using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using static TordaNex.Utilities.Common.Geometry.MathGeomHelper;


namespace TordaNex.Controls.Common;

/// <summary>
/// Radio button drawn as a circle. Its sizing logic and properties match CircularToggleButton, but
/// it keeps its own Indent, CheckedBackground and Bevel registrations instead of sharing them
/// through AddOwner.
/// </summary>
public class CircularRadioButton : RadioButton
{
	/// <summary>
	/// Filled from the template's "ContentGrid" part. When it is null, MeasureOverride measures the
	/// template as any control does.
	/// </summary>
	private Grid PART_contentGrid;
	
	#region Indent

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="Indent"/>
	/// </summary>
	public static readonly DependencyProperty IndentProperty = DependencyProperty.Register(
		nameof(Indent),
		typeof(double),
		typeof(CircularRadioButton),
		new FrameworkPropertyMetadata(
			0.0d,
			FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
			OnIndentChanged));

	/// <summary>
	/// The IndentChanged event.
	/// </summary>
	public static readonly RoutedEvent IndentChangedEvent = EventManager.RegisterRoutedEvent(
		nameof(IndentChanged),
		RoutingStrategy.Bubble,
		typeof(RoutedPropertyChangedEventHandler<double>),
		typeof(CircularRadioButton));

	/// <summary>
	/// Gets or sets the Indent.
	/// </summary>
	public double Indent
	{
		get => (double)GetValue(IndentProperty);
		set => SetValue(IndentProperty, value);
	}

	/// <summary>
	/// Occurs when the <see cref="Indent" /> property is changed.
	/// </summary>
	public event RoutedPropertyChangedEventHandler<double> IndentChanged
	{
		add => AddHandler(IndentChangedEvent, value);
		remove => RemoveHandler(IndentChangedEvent, value);
	}

	private static void OnIndentChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (CircularRadioButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<double>((double)args.OldValue, (double)args.NewValue, IndentChangedEvent);
		control.OnIndentChanged(eventArgs);
	}

	private void OnIndentChanged(RoutedPropertyChangedEventArgs<double> args) => RaiseEvent(args);

	#endregion

	#region CheckedBackground

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="CheckedBackground"/>
	/// </summary>
	public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.Register(
		nameof(CheckedBackground),
		typeof(Brush),
		typeof(CircularRadioButton),
		new FrameworkPropertyMetadata(
			Brushes.Transparent,
			FrameworkPropertyMetadataOptions.AffectsRender,
			OnCheckedBackgroundChanged));

	/// <summary>
	/// The CheckedBackgroundChanged event.
	/// </summary>
	public static readonly RoutedEvent CheckedBackgroundChangedEvent = EventManager.RegisterRoutedEvent(
		nameof(CheckedBackgroundChanged),
		RoutingStrategy.Bubble,
		typeof(RoutedPropertyChangedEventHandler<Brush>),
		typeof(CircularRadioButton));

	/// <summary>
	/// Gets or sets a value indicating the Background to show when the button is checked.
	/// </summary>
	public Brush CheckedBackground
	{
		get => (Brush)GetValue(CheckedBackgroundProperty);
		set => SetValue(CheckedBackgroundProperty, value);
	}

	/// <summary>
	/// Occurs when the <see cref="CheckedBackground" /> property is changed.
	/// </summary>
	public event RoutedPropertyChangedEventHandler<Brush> CheckedBackgroundChanged
	{
		add => AddHandler(CheckedBackgroundChangedEvent, value);
		remove => RemoveHandler(CheckedBackgroundChangedEvent, value);
	}

	private static void OnCheckedBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (CircularRadioButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<Brush>((Brush)args.OldValue, (Brush)args.NewValue, CheckedBackgroundChangedEvent);
		control.OnCheckedBackgroundChanged(eventArgs);
	}

	private void OnCheckedBackgroundChanged(RoutedPropertyChangedEventArgs<Brush> args) => RaiseEvent(args);

	#endregion

	#region Overrides

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		// The field is refreshed on each template change. When it is not a Grid it becomes null,
		// and measuring falls back to the available size.
		PART_contentGrid = TemplateChild("ContentGrid") as Grid;
		// When the template has the named content label, InternalForeground mirrors the label's
		// Foreground from then on, in place of the button's own Foreground.
		if (Template?.FindName(RoundedButton.ContentLabelName, this) is Control labelControl)
		{
			SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
			{
				Source = labelControl,
				Mode = BindingMode.OneWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});
		}
	}

	private DependencyObject TemplateChild(string name) => GetTemplateChild(name);

	/// <summary>
	/// Asks for a square with side Hypod(w, h) + 2 * Indent around the content grid. For example,
	/// 30x40 content with Indent 5 gives 60 if Hypod is the diagonal, so the circle encloses the
	/// content's corners.
	/// </summary>
	protected override Size MeasureOverride(Size availableSize)
	{
		if (PART_contentGrid is not null)
		{
			PART_contentGrid.Measure(availableSize);
			var desiredSize = PART_contentGrid.DesiredSize;
			double width = Hypod(desiredSize.Width, desiredSize.Height) + 2 * Indent;
			availableSize = new(width, width);
		}

		// When no content grid exists, the template is measured as any control's is, since the
		// incoming size may be infinite when the parent does not constrain it.
		return PART_contentGrid is not null ? availableSize : base.MeasureOverride(availableSize);
	}

	#endregion

	#region Bevel

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="Bevel"/>
	/// </summary>
	public static readonly DependencyProperty BevelProperty = DependencyProperty.Register(
		nameof(Bevel),
		typeof(double),
		typeof(CircularRadioButton),
		new FrameworkPropertyMetadata(
			0.0,
			FrameworkPropertyMetadataOptions.AffectsRender,
			OnBevelChanged));

	/// <summary>
	/// The BevelChanged event.
	/// </summary>
	public static readonly RoutedEvent BevelChangedEvent = EventManager.RegisterRoutedEvent(
		nameof(BevelChanged),
		RoutingStrategy.Bubble,
		typeof(RoutedPropertyChangedEventHandler<double>),
		typeof(CircularRadioButton));

	/// <summary>
	/// Gets or sets a value indicating the border chamfer size.
	/// </summary>
	public double Bevel
	{
		get => (double)GetValue(BevelProperty);
		set => SetValue(BevelProperty, value);
	}

	/// <summary>
	/// Occurs when the <see cref="Bevel" /> property is changed.
	/// </summary>
	public event RoutedPropertyChangedEventHandler<double> BevelChanged
	{
		add => AddHandler(BevelChangedEvent, value);
		remove => RemoveHandler(BevelChangedEvent, value);
	}

	private static void OnBevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (CircularRadioButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<double>((double)args.OldValue, (double)args.NewValue, BevelChangedEvent);
		control.OnBevelChanged(eventArgs);
	}

	private void OnBevelChanged(RoutedPropertyChangedEventArgs<double> args) => RaiseEvent(args);

	#endregion

	#region InternalForeground

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="InternalForeground"/>
	/// </summary>
	public static readonly DependencyProperty InternalForegroundProperty = RoundedButton.InternalForegroundProperty.AddOwner(
		typeof(CircularRadioButton),
		new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Gets internal Brush for Content
	/// </summary>
	public Brush InternalForeground
	{
		get => (Brush)GetValue(InternalForegroundProperty);
		set => SetValue(InternalForegroundProperty, value);
	}

	#endregion

	#region Override metadata

	static CircularRadioButton() => DefaultStyleKeyProperty.OverrideMetadata(
			typeof(CircularRadioButton),
			new FrameworkPropertyMetadata(typeof(CircularRadioButton)));

	#endregion

	#region Constructos

	/// <summary>
	/// The self-binding gives InternalForeground a value before any template exists.
	/// OnApplyTemplate may replace it with a binding to the content label.
	/// </summary>
	public CircularRadioButton() : base()
	{
		SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
		{
			Source = this,
			Mode = BindingMode.OneWay,
			UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});
	}

	#endregion
}
