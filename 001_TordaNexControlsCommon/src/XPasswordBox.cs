using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Attached properties that mirror a PasswordBox's password into a bindable string, and a
    /// corner radius used by its template.
    /// </summary>
    public static class XPasswordBox
    {
		#region ASSOCIATED_PROPERTIES

		/// <summary>
		/// Returns the "PasswordBox-IsPasswordTextEnabled" state.
		/// </summary>
		/// <param name="box">The <see cref="PasswordBox"/>.</param>
		public static bool GetEnablePlainTextPassword(this PasswordBox box) => (bool)box.GetValue(EnablePlainTextPasswordProperty);

		/// <summary>
		/// Sets the "PasswordBox-IsPasswordTextEnabled" state
		/// </summary>
		/// <param name="box">The <see cref="PasswordBox"/>.</param>
		/// <param name="value">The value.</param>
		public static void SetEnablePlainTextPassword(this PasswordBox box, bool value) => box.SetValue(EnablePlainTextPasswordProperty, value);

		/// <summary>
		/// Property definition of the <see cref="EnablePlainTextPasswordProperty"/> attached property.
		/// </summary>
		public static readonly DependencyProperty EnablePlainTextPasswordProperty =
			DependencyProperty.RegisterAttached("EnablePlainTextPassword",
				typeof(bool), typeof(XPasswordBox), new FrameworkPropertyMetadata(false, OnEnablePlainTextPasswordChanged));
		/// <summary>
		/// Property changed handler for the <see cref="EnablePlainTextPasswordProperty"/> attached property.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> that the property was changed on.</param>
		/// <param name="args">The event arguments for the property change event.</param>
		private static void OnEnablePlainTextPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			// The cast throws if the property is set on anything other than a PasswordBox.
			var passwordBox = (PasswordBox)d;
			var args2 = new RoutedPropertyChangedEventArgs<bool>((bool)args.OldValue, (bool)args.NewValue, EnablePlainTextPasswordChangedEvent);
			if (args2.NewValue)
			{
				// Turning mirroring on pushes the plain-text value into the box first, so the
				// bound value wins over what is already typed.
				string password = GetPlainTextPassword(passwordBox);
				if (password != passwordBox.Password) passwordBox.Password = password;
				// The handler is attached only while mirroring is on. Setting the property to true
				// again does not call this method, because an unchanged value raises no change, so
				// the handler is never added twice.
				passwordBox.PasswordChanged += OnPasswordChanged;
			}
			else passwordBox.PasswordChanged -= OnPasswordChanged;
			passwordBox.RaiseEvent(args2);
		}

		/// <summary>
		/// Returns the currently displayed as plain text password.
		/// </summary>
		/// <param name="box">The <see cref="PasswordBox"/>.</param>
		public static string GetPlainTextPassword(this PasswordBox box) => (string)box.GetValue(PlainTextPasswordProperty);

		/// <summary>
		/// Sets the currently visible text password. This value is only used/visible when <see cref="EnablePlainTextPasswordProperty"/> is true.
		/// </summary>
		/// <param name="box">The <see cref="PasswordBox"/>.</param>
		/// <param name="value">The value.</param>
		public static void SetPlainTextPassword(this PasswordBox box, string value) => box.SetValue(PlainTextPasswordProperty, value);

		/// <summary>
		/// Property definition for the <see cref="PlainTextPasswordProperty"/> attached property.
		/// </summary>
		public static readonly DependencyProperty PlainTextPasswordProperty =
			DependencyProperty.RegisterAttached("PlainTextPassword",
				typeof(string), typeof(XPasswordBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPlainTextPasswordChanged));
		/// <summary>
		/// Property changed handler for the <see cref="PlainTextPasswordProperty"/> attached property.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> that the property was changed on.</param>
		/// <param name="args">The event arguments for the property change event.</param>
		private static void OnPlainTextPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			var passwordBox = (PasswordBox)d;
			var args2 = new RoutedPropertyChangedEventArgs<string>((string)args.OldValue, (string)args.NewValue, PlainTextPasswordChangedEvent);
			// The box is updated only while mirroring is on. The equality check stops the loop
			// between PasswordChanged and this handler, since each one writes to the other.
			if (passwordBox.Password != args2.NewValue && GetEnablePlainTextPassword(passwordBox)) passwordBox.Password = args2.NewValue;
			passwordBox.RaiseEvent(args2);
		}

		/// <summary>
		/// Returns the CornerRadius of the <see cref="PasswordBox"/>.
		/// </summary>
		/// <param name="box">The <see cref="PasswordBox"/>.</param>
		public static CornerRadius GetPasswordBoxCornerRadius(PasswordBox box) => (CornerRadius)box.GetValue(PasswordBoxCornerRadiusProperty);

		/// <summary>
		/// Sets the CornerRadius of the <see cref="PasswordBox"/>.
		/// </summary>
		/// <param name="box">The <see cref="PasswordBox"/>.</param>
		/// <param name="value">The value.</param>
		public static void SetPasswordBoxCornerRadius(PasswordBox box, CornerRadius value) => box.SetValue(PasswordBoxCornerRadiusProperty, value);

		/// <summary>
		/// Property definition for the <see cref="PasswordBoxCornerRadiusProperty"/> attached property.
		/// </summary>
		public static readonly DependencyProperty PasswordBoxCornerRadiusProperty =
			DependencyProperty.RegisterAttached("PasswordBoxCornerRadius",
				typeof(CornerRadius), typeof(XPasswordBox), new FrameworkPropertyMetadata(new CornerRadius(0)));
		#endregion

		#region ROUTED_EVENTS

		/// <summary>
		/// Routed event definition for the <see cref="EnablePlainTextPasswordChangedEvent"/> event.
		/// </summary>
		public static readonly RoutedEvent EnablePlainTextPasswordChangedEvent = EventManager.RegisterRoutedEvent("EnablePlainTextPasswordChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(PasswordBox));
		/// <summary>
		/// Routed event definition for the <see cref="PlainTextPasswordChangedEvent"/> event.
		/// </summary>
		public static readonly RoutedEvent PlainTextPasswordChangedEvent = EventManager.RegisterRoutedEvent("PlainTextPasswordChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(PasswordBox));

		/// <summary>
		/// Event handler for the <see cref="PasswordBox.PasswordChanged"/> event of the passwordBox.
		/// </summary>
		/// <param name="sender">The passwordBox.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private static void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			// Copies each edit back into PlainTextPassword. Because that property binds two-way by
			// default, the edit also reaches its bound source.
			var passwordBox = (PasswordBox)sender;
			SetPlainTextPassword(passwordBox, passwordBox.Password);
		}
		#endregion
	}
}
