/*
 * Adds a corner radius, a chamfer size and a content foreground brush to a repeat button, sharing
 * the property identifiers of RoundedButton through AddOwner. A change to CornerRadius or Bevel
 * raises a bubbling routed event with the old and new values. InternalForeground starts bound to
 * the button's own Foreground and, once a template with a content label is applied, follows that
 * label's Foreground instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace TordaNex.Controls.Common;

public class RoundedRepeatButton : RepeatButton
{
	#region CornerRadius

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="CornerRadius"/>
	/// </summary>
	public static readonly DependencyProperty CornerRadiusProperty = RoundedButton.CornerRadiusProperty.AddOwner(
		typeof(RoundedRepeatButton),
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
		typeof(RoundedRepeatButton));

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
	/// Called by the property system only when the effective radius changes; it builds typed event
	/// arguments and passes them to the instance method, which raises CornerRadiusChanged.
	/// </summary>
	private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (RoundedRepeatButton)d;
		var eventArgs = new RoutedPropertyChangedEventArgs<CornerRadius>((CornerRadius)args.OldValue, (CornerRadius)args.NewValue, CornerRadiusChangedEvent);
		control.OnCornerRadiusChanged(eventArgs);
	}

	/// <summary>
	/// The event bubbles, so a container can listen once for radius changes of all repeat buttons
	/// inside it.
	/// </summary>
	private void OnCornerRadiusChanged(RoutedPropertyChangedEventArgs<CornerRadius> args) => RaiseEvent(args);

	#endregion

	#region Bevel

	/// <summary>
	/// Идентификатор зависимого свойства <see cref="Bevel"/>
	/// </summary>
	public static readonly DependencyProperty BevelProperty = RoundedButton.BevelProperty.AddOwner(
		typeof(RoundedRepeatButton),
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
		typeof(RoundedRepeatButton));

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
	/// With the default of 0, the first assignment of a non-zero chamfer raises BevelChanged with
	/// OldValue 0.
	/// </summary>
	private static void OnBevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
	{
		var control = (RoundedRepeatButton)d;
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
		typeof(RoundedRepeatButton),
		new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Gets internal Brush for Content
	/// </summary>
	public Brush InternalForeground
	{
		// A direct set replaces the Foreground binding with a local value.
		get => (Brush)GetValue(InternalForegroundProperty);
		set => SetValue(InternalForegroundProperty, value);
	}

	#endregion

	#region Overrides

	static RoundedRepeatButton()
	{
		// Without this override the control would take RepeatButton's default style, and the
		// rounded template would not be applied.
		DefaultStyleKeyProperty.OverrideMetadata(typeof(RoundedRepeatButton), new FrameworkPropertyMetadata(typeof(RoundedRepeatButton)));
	}

	/// <inheritdoc/>
	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();

		// When the template has no Control with the label name, the binding made in the
		// constructor remains.
		if (Template?.FindName(RoundedButton.ContentLabelName, this) is Control labelControl)
		{
			// Rebinding here means the brush read by the template tracks the label's Foreground
			// rather than the button's.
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

	public RoundedRepeatButton() : base()
	{
		// Bound before any template exists, so InternalForeground has a value from the start.
		SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
		{
			Source = this,
			Mode = BindingMode.OneWay,
			UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});
	}

	#endregion
}
