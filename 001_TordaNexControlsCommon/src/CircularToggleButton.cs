using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using static TordaNex.Utilities.Common.Geometry.MathGeomHelper;

namespace TordaNex.Controls.Common;

/// <summary>
/// Toggle button drawn as a circle. MeasureOverride asks for a square just large enough to enclose
/// the content grid's box, plus Indent on each side.
/// </summary>
public class CircularToggleButton : ToggleButton
{
	/// <summary>
	/// Set in OnApplyTemplate from the template part named "ContentGrid". It stays null when there
	/// is no template or the part is not a Grid, and measuring then measures the template as any
	/// control does.
	/// </summary>
	private Grid PART_contentGrid;
	
	#region Indent

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="Indent"/>
	/// </summary>
	public static readonly DependencyProperty IndentProperty = DependencyProperty.Register(
		nameof(Indent),
		typeof(double),
		typeof(CircularToggleButton),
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
		typeof(CircularToggleButton));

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
		var control = (CircularToggleButton)d;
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
		typeof(CircularToggleButton),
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
		typeof(CircularToggleButton));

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
		var control = (CircularToggleButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<Brush>((Brush)args.OldValue, (Brush)args.NewValue, CheckedBackgroundChangedEvent);
		control.OnCheckedBackgroundChanged(eventArgs);
	}

	private void OnCheckedBackgroundChanged(RoutedPropertyChangedEventArgs<Brush> args) => RaiseEvent(args);

	#endregion

	#region Overrides

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		// The grid is looked up again on every template application, so a swapped template with no
		// "ContentGrid" clears the field.
		PART_contentGrid = TemplateChild("ContentGrid") as Grid;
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
	/// The result is a square whose side is Hypod(w, h) + 2 * Indent. If Hypod is the diagonal,
	/// content of 30x40 with Indent 5 gives a side of 50 + 10 = 60.
	/// </summary>
	protected override Size MeasureOverride(Size availableSize)
	{
		if (PART_contentGrid is not null)
		{
			// The grid is measured with the full available size, so the content's natural size
			// drives the circle and not the other way round.
			PART_contentGrid.Measure(availableSize);
			var desiredSize = PART_contentGrid.DesiredSize;
			double width = Hypod(desiredSize.Width, desiredSize.Height) + 2 * Indent;
			availableSize = new(width, width);
		}

		// Without the grid, the template is measured as any control's is, since the available
		// size can be infinite under an unconstrained parent.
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
		typeof(CircularToggleButton),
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
		typeof(CircularToggleButton));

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
		var control = (CircularToggleButton)d;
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
		typeof(CircularToggleButton),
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

	static CircularToggleButton() => DefaultStyleKeyProperty.OverrideMetadata(
			typeof(CircularToggleButton),
			new FrameworkPropertyMetadata(typeof(CircularToggleButton)));

	#endregion

	#region Constructos

	/// <summary>
	/// InternalForeground tracks this button's Foreground until OnApplyTemplate finds the content
	/// label.
	/// </summary>
	public CircularToggleButton() : base()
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
