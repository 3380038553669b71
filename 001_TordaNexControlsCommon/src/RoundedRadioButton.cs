/*
 * Gives a radio button a corner radius, a chamfer size, a checked-state background and a
 * foreground brush for its content, all as dependency properties whose identifiers are shared with
 * RoundedButton and RoundedToggleButton through AddOwner, so setters and styles written against
 * those identifiers also apply here. When the corner radius, chamfer or checked background
 * changes, the button raises a bubbling routed event carrying the old and new values.
 * InternalForeground is bound in the constructor to the button's own Foreground and rebound in
 * OnApplyTemplate to the Foreground of the template's content label when the template has one, so
 * the template can read a single brush either way.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace TordaNex.Controls.Common;

public class RoundedRadioButton : RadioButton
{
	#region CornerRadius

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="CornerRadius"/>
	/// </summary>
	public static readonly DependencyProperty CornerRadiusProperty = RoundedButton.CornerRadiusProperty.AddOwner(
		typeof(RoundedRadioButton),
		new FrameworkPropertyMetadata(
			new CornerRadius(0),
			FrameworkPropertyMetadataOptions.AffectsRender,
			OnCornerRadiusChanged));

	/// <summary>
	/// The CornerRadiusChanged event.
	/// </summary>
	public static readonly RoutedEvent CornerRadiusChangedEvent = EventManager.RegisterRoutedEvent(
		nameof(CornerRadiusChanged),
		RoutingStrategy.Bubble,
		typeof(RoutedPropertyChangedEventHandler<CornerRadius>),
		typeof(RoundedRadioButton));

	/// <summary>
	/// Gets or sets the border corner radius.
	/// </summary>
	public CornerRadius CornerRadius
	{
		get => (CornerRadius)GetValue(CornerRadiusProperty);
		set => SetValue(CornerRadiusProperty, value);
	}

	/// <summary>
	/// Occurs when the <see cref="CornerRadius"/> property is changed.
	/// </summary>
	public event RoutedPropertyChangedEventHandler<CornerRadius> CornerRadiusChanged
	{
		add => AddHandler(CornerRadiusChangedEvent, value);
		remove => RemoveHandler(CornerRadiusChangedEvent, value);
	}

	/// <summary>
	/// The property system calls this only when the effective value really changes, so assigning
	/// the default CornerRadius(0) again raises nothing; it converts the untyped change arguments
	/// into typed ones for the event.
	/// </summary>
	private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (RoundedRadioButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<CornerRadius>((CornerRadius)args.OldValue, (CornerRadius)args.NewValue, CornerRadiusChangedEvent);
		control.OnCornerRadiusChanged(eventArgs);
	}

	/// <summary>
	/// RaiseEvent bubbles from this button up the element tree, so a parent panel can handle the
	/// change for every button inside it.
	/// </summary>
	private void OnCornerRadiusChanged(RoutedPropertyChangedEventArgs<CornerRadius> args) => RaiseEvent(args);

	#endregion

	#region CheckedBackground

	/// <summary>
	/// Идентификаитор зависимого свойства <see cref="CheckedBackground"/>
	/// </summary>
	public static readonly DependencyProperty CheckedBackgroundProperty = RoundedToggleButton.CheckedBackgroundProperty.AddOwner(
		typeof(RoundedRadioButton),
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
		typeof(RoundedRadioButton));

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

	/// <summary>
	/// The property is owned together with RoundedToggleButton, so a value set on this button
	/// through RoundedToggleButton.CheckedBackgroundProperty also arrives here.
	/// </summary>
	private static void OnCheckedBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (RoundedRadioButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<Brush>((Brush)args.OldValue, (Brush)args.NewValue, CheckedBackgroundChangedEvent);
		control.OnCheckedBackgroundChanged(eventArgs);
	}

	private void OnCheckedBackgroundChanged(RoutedPropertyChangedEventArgs<Brush> args) => RaiseEvent(args);

	#endregion

	#region Bevel

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="Bevel"/>
	/// </summary>
	public static readonly DependencyProperty BevelProperty = RoundedButton.BevelProperty.AddOwner(
		typeof(RoundedRadioButton),
		new FrameworkPropertyMetadata(
			0d,
			FrameworkPropertyMetadataOptions.AffectsRender,
			OnBevelChanged));

	/// <summary>
	/// The BevelChanged event.
	/// </summary>
	public static readonly RoutedEvent BevelChangedEvent = EventManager.RegisterRoutedEvent(
		nameof(BevelChanged),
		RoutingStrategy.Bubble,
		typeof(RoutedPropertyChangedEventHandler<double>),
		typeof(RoundedRadioButton));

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

	/// <summary>
	/// Follows the same path as the corner radius callback, unboxing the old and new chamfer sizes
	/// as double for BevelChanged.
	/// </summary>
	private static void OnBevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (RoundedRadioButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<double> ((double)args.OldValue, (double)args.NewValue, BevelChangedEvent);
		control.OnBevelChanged(eventArgs);
	}
	
	private void OnBevelChanged(RoutedPropertyChangedEventArgs<double> args) => RaiseEvent(args);

	#endregion

	#region InternalForeground

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="InternalForeground"/>
	/// </summary>
	public static readonly DependencyProperty InternalForegroundProperty = RoundedButton.InternalForegroundProperty.AddOwner(
		typeof(RoundedRadioButton),
		new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Gets internal Brush for Content
	/// </summary>
	public Brush InternalForeground
	{
		// Calling the setter stores a local value, which removes the one-way binding set up in the
		// constructor or in OnApplyTemplate until one of them runs again.
		get => (Brush)GetValue(InternalForegroundProperty);
		set => SetValue(InternalForegroundProperty, value);
	}

	#endregion

	#region Overrides

	static RoundedRadioButton()
	{
		// Makes WPF look up the theme style keyed to RoundedRadioButton instead of the RadioButton
		// style, so the rounded template is the one applied.
		DefaultStyleKeyProperty.OverrideMetadata(typeof(RoundedRadioButton), new FrameworkPropertyMetadata(typeof(RoundedRadioButton)));
	}

	/// <inheritdoc/>
	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();

		// FindName searches the applied template's name scope with this button as templated
		// parent; if no element has that name or it is not a Control, the constructor's binding to
		// the button's own Foreground stays in place.
		if (Template?.FindName(RoundedButton.ContentLabelName, this) is Control labelControl)
		{
			// SetBinding replaces the earlier binding, so from here on InternalForeground follows
			// the label's Foreground rather than the button's.
			SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
			{
				Source = labelControl,
				Mode = BindingMode.OneWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});
		}
	}

	#endregion

	#region Constructors

	public RoundedRadioButton() : base()
	{
		// Gives InternalForeground a source before any template is applied, so it mirrors
		// Foreground even when the template has no content label.
		SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
		{
			Source = this,
			Mode = BindingMode.OneWay,
			UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});
	}

	#endregion
}
