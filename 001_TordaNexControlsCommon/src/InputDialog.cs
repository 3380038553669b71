/*
 * Shows a modal WPF window that asks for one value and returns it through static helpers that
 * build the dialog, show it and read the result. The constructor picks one input control by style
 * and wires a two-way binding between that control and the Value dependency property, adding any
 * converter and validation rule the caller gives. The OK command's CanExecute test, which differs
 * by style, decides when OK is enabled, and executing it sets DialogResult so the helpers return
 * the value. Cancelling yields null or -1. Numeric prompts add a range rule and a string-to-number
 * converter, and enum prompts turn values into a list index and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TordaNex.Controls.Common.Styles;
using TordaNex.Utilities.Common;
using TordaNex.Utilities.Localization;
using KeyboardNavigation = System.Windows.Input.KeyboardNavigation;

namespace TordaNex.Controls.Common
{
	public partial class InputDialog : Window
	{
		/// <summary>
		/// Value is the single result slot for every style: the text and selection controls bind to
		/// it, and in password mode it is itself bound to the helper's Password.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object),
			typeof(InputDialog), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The window's command binding routes this shared command to OkCmdCanExecute and
		/// OkCmdExecuted, so OK is enabled only while the current style's test passes.
		/// </summary>
		public static RoutedCommand OkCmd = new RoutedCommand();
		/// <summary>
		/// Fixed at construction, and OkCmdCanExecute switches on it, so it must match the control
		/// wired up in the constructor.
		/// </summary>
		private readonly InputDialogStyle m_dialogStyle;

		/// <summary>
		/// Gives a plain, unlocalized text prompt with no owner, converter or rule.
		/// </summary>
		public InputDialog() : this(InputDialogStyle.Text, null, null, null, false)
		{
		}

		public InputDialog(InputDialogStyle style, Window owner, IValueConverter converter,
			System.Windows.Controls.ValidationRule rule,
			bool localized)
		{
			m_dialogStyle = style;
			// InitializeComponent must run before any PART_ control is touched, because it assigns
			// those fields.
			InitializeComponent();

			if (localized)
			{
				// Replaces the fixed OK and Cancel captions from the markup with localized
				// content.
				LocCtrl.SetLocalizedProperty(PART_okBtn, "Content,okBtn");
				LocCtrl.SetLocalizedProperty(PART_cancelBtn, "Content,cancelBtn");
			}

			if (owner != null)
			{
				Owner = owner;
				WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}
			else
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen;
			}

			switch (m_dialogStyle)
			{
				case InputDialogStyle.Text:
					// The PropertyChanged trigger pushes every keystroke into Value, so validation
					// and the OK command's CanExecute are re-evaluated as the user types, not when
					// focus leaves the field.
					var textBinding = new Binding("Value")
					{
						Source = this,
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
						Mode = BindingMode.TwoWay,
						Converter = converter
					};
					// A failing rule sets Validation.HasError on the text box, and OkCmdCanExecute
					// reads that flag to disable OK.
					if (rule != null)
					{
						textBinding.ValidationRules.Add(rule);
					}

					PART_inputField.SetBinding(TextBox.TextProperty, textBinding);
					PART_inputField.Focus();
					break;
				case InputDialogStyle.SingleValueSelection:
					// The three input controls share one grid cell and only one is visible at a
					// time; the markup shows the text box by default.
					PART_inputField.Visibility = Visibility.Collapsed;
					PART_singleChooseField.Visibility = Visibility.Visible;
					var singleSelBinding = new Binding("Value")
					{
						Source = this,
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
						Mode = BindingMode.TwoWay,
						Converter = converter
					};
					if (rule != null)
					{
						singleSelBinding.ValidationRules.Add(rule);
					}

					// This binds SelectedItem, but the GetIndex helpers read SelectedIndex
					// directly once the dialog closes.
					PART_singleChooseField.SetBinding(Selector.SelectedItemProperty, singleSelBinding);
					PART_singleChooseField.Focus();
					break;
				case InputDialogStyle.Password:
					PART_inputField.Visibility = Visibility.Collapsed;
					PART_passwordField.Visibility = Visibility.Visible;
					// PasswordBox.Password is not a dependency property and cannot be bound, so
					// the helper gives Value a bindable Password. Two event handlers copy changes
					// between the helper and the box in both directions.
					var helper = new PasswordHelper();
					var binding = new Binding("Password")
					{
						Source = helper,
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
						Mode = BindingMode.TwoWay
					};
					// Because Value is bound two-way to the helper, a default later assigned to
					// Value reaches helper.Password, and the PropertyChanged handler then copies
					// it into the box.
					SetBinding(ValueProperty, binding);
					PART_passwordField.Password = helper.Password;
					helper.PropertyChanged += (a, b) =>
					{
						// Without this check, a helper update caused by PasswordChanged would
						// write the same text back into the box and raise PasswordChanged again.
						if (PART_passwordField.Password != helper.Password)
						{
							PART_passwordField.Password = helper.Password;
						}
					};
					PART_passwordField.PasswordChanged += (a, b) => { helper.Password = PART_passwordField.Password; };
					PART_passwordField.Focus();
					break;
				case InputDialogStyle.MultiValueSelection:
					// No control exists for multi-selection, so constructing with this style
					// always throws.
					throw new NotImplementedException("MultiValueSelection is not implemented right now!");
				default:
					throw new ArgumentOutOfRangeException();
			}

			TouchPanelExt.BindToStaticTouchPanelMode(this);
			// Markup bindings without an explicit source resolve against the dialog's own
			// properties.
			DataContext = this;
		}

		protected override void OnInitialized(EventArgs e)
		{
			// Focus is posted at Send priority so that it runs after initialization finishes, not
			// while the element tree is still being built.
			Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => { PART_inputField.Focus(); }));
			base.OnInitialized(e);
		}

		public object Value
		{
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public string FieldName
		{
			set { PART_inputFieldName.Content = value; }
			get { return PART_inputFieldName.Content.ToString(); }
		}

		public bool AcceptsReturn
		{
			set { PART_inputField.AcceptsReturn = value; }
			get { return PART_inputField.AcceptsReturn; }
		}

		/// <summary>
		/// A null or empty message collapses the label so its Auto row takes no space. IsVisible is
		/// false until the window is shown, so reading Message before ShowDialog returns empty text
		/// even after it was set.
		/// </summary>
		public string Message
		{
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					PART_msgLabel.Content = "";
					PART_msgLabel.Visibility = Visibility.Collapsed;
				}
				else
				{
					PART_msgLabel.Content = value;
					PART_msgLabel.Visibility = Visibility.Visible;
				}
			}
			get { return PART_msgLabel.IsVisible ? PART_msgLabel.Content.ToString() : ""; }
		}


		/// <summary>
		/// WPF's command system calls this whenever it requeries. For multi-selection nothing is
		/// assigned, so CanExecute keeps its default of false.
		/// </summary>
		private void OkCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			switch (m_dialogStyle)
			{
				case InputDialogStyle.Text:
					e.CanExecute = !Validation.GetHasError(PART_inputField);
					break;
				case InputDialogStyle.SingleValueSelection:
					e.CanExecute = PART_singleChooseField.SelectedIndex > -1;
					break;
				case InputDialogStyle.Password:
					e.CanExecute = !string.IsNullOrEmpty(PART_passwordField.Password);
					break;
				case InputDialogStyle.MultiValueSelection:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void OkCmdExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Only this sets DialogResult to true; the IsCancel button closes the dialog with
			// false instead.
			DialogResult = true;
			Close();
		}


		/// <summary>
		/// Maps the enum to a theme resource key and looks it up. The 'as' cast yields null when
		/// the resource is not a Brush, and that null is then assigned to the dialog's brush.
		/// </summary>
		private static Brush GetColor(TordaNex_Colors color)
		{
			string stylekey;
			switch (color)
			{
				case TordaNex_Colors.BrushPanelBackgroundDarkContent:
					stylekey = "TordaNex_BrushPanelBackgroundDarkContent";
					break;
				case TordaNex_Colors.ColorTextContent:
					stylekey = "TordaNex_ColorTextContent";
					break;
				default:
					throw new ArgumentOutOfRangeException("color", color, null);
			}

			return ResourcesAccessor.Get(stylekey) as Brush;
		}

		/// <summary>
		/// Selects any prefilled text so the first keystroke replaces it. Both fields are selected
		/// because callers don't branch on the style.
		/// </summary>
		private void SelectAll()
		{
			PART_inputField.SelectAll();
			PART_passwordField.SelectAll();
		}


		/// <summary>
		/// Shows an InputDialog to get the user input.
		/// </summary>
		public static string GetValue(string caption, string fieldName, string msg, string defaultValue, Window owner,
			bool acceptsReturn, bool localized)
		{
			// The object initializer runs after the constructor, so the binding already exists
			// when Value receives the default text.
			var dlg = new InputDialog(InputDialogStyle.Text, owner, null, null, localized)
			{
				FieldName = fieldName,
				Title = caption,
				Value = defaultValue,
				Message = msg,
				AcceptsReturn = acceptsReturn
			};

			dlg.SelectAll();
			// ShowDialog returns bool?, and only an explicit true counts as acceptance; false and
			// null both return null.
			if (dlg.ShowDialog() == true)
				return (string) dlg.Value;
			return null;
		}

		/// <summary>
		/// Shows an InputDialog to get the user input.
		/// </summary>
		public static string GetValue(string caption, string fieldName, string msg, string defaultValue, Window owner,
			bool acceptsReturn, bool localized, TordaNex_Colors background, TordaNex_Colors foreground,
			System.Windows.Controls.ValidationRule validator)
		{
			// Same flow as the plain overload, plus a validator that gates OK and theme brushes
			// for the text and the background.
			var dlg = new InputDialog(InputDialogStyle.Text, owner, null, validator, localized)
			{
				FieldName = fieldName,
				Title = caption,
				Value = defaultValue,
				Message = msg,
				AcceptsReturn = acceptsReturn,
				Foreground = GetColor(foreground),
				Background = GetColor(background)
			};

			dlg.SelectAll();
			if (dlg.ShowDialog() == true)
				return (string) dlg.Value;
			return null;
		}

		/// <summary>
		/// Shows an InputDialog to get the user input.
		/// </summary>
		public static string GetPassword(string caption, string fieldName, string msg, string defaultValue, Window owner,
			bool localized)
		{
			// OK stays disabled while the box is empty, so an accepted result is always a
			// non-empty password.
			var dlg = new InputDialog(InputDialogStyle.Password, owner, null, null, localized)
			{
				FieldName = fieldName,
				Title = caption,
				Value = defaultValue,
				Message = msg
			};

			dlg.SelectAll();
			if (dlg.ShowDialog() == true)
				return (string) dlg.Value;
			return null;
		}

		public static int GetIndex(string caption, string fieldName, string msg, IEnumerable list, int defaultIndex,
			Window owner,
			bool localized)
		{
			// The result is the combo box's SelectedIndex; Value is never read.
			var dlg = new InputDialog(InputDialogStyle.SingleValueSelection, owner, null, null, localized)
			{
				FieldName = fieldName,
				Title = caption,
				Message = msg
			};

			// Items keep the list's order, so the index refers to the caller's list: for [a, b, c]
			// with c chosen, the result is 2.
			foreach (var o in list)
			{
				dlg.PART_singleChooseField.Items.Add(o);
			}

			// A default of -1 leaves nothing selected, which keeps OK disabled until the user
			// picks an item.
			dlg.PART_singleChooseField.SelectedIndex = defaultIndex;

			// -1 means cancelled, the same value used for no selection.
			return dlg.ShowDialog() == true ? dlg.PART_singleChooseField.SelectedIndex : -1;
		}

		public static int GetIndex<T>(string caption, string fieldName, string msg, IEnumerable<T> list, int defaultIndex,
			Window owner,
			bool localized)
		{
			var dlg = new InputDialog(InputDialogStyle.SingleValueSelection, owner, null, null, localized)
			{
				FieldName = fieldName,
				Title = caption,
				Message = msg
			};

			foreach (var o in list)
			{
				dlg.PART_singleChooseField.Items.Add(o);
			}

			dlg.PART_singleChooseField.SelectedIndex = defaultIndex;

			return dlg.ShowDialog() == true ? dlg.PART_singleChooseField.SelectedIndex : -1;
		}

		/// <summary>
		/// The params form lets callers pass choices inline, e.g. "Yes", "No" after the localized
		/// flag.
		/// </summary>
		public static int GetIndex<T>(string caption, string fieldName, string msg, int defaultIndex, Window owner,
			bool localized,
			params T[] items)
		{
			var dlg = new InputDialog(InputDialogStyle.SingleValueSelection, owner, null, null, localized)
			{
				FieldName = fieldName,
				Title = caption,
				Message = msg
			};

			foreach (var o in items)
			{
				dlg.PART_singleChooseField.Items.Add(o);
			}

			dlg.PART_singleChooseField.SelectedIndex = defaultIndex;

			return dlg.ShowDialog() == true ? dlg.PART_singleChooseField.SelectedIndex : -1;
		}

		public static T? GetValue<T>(string caption, string fieldName, string msg, T minValue, T maxValue,
			T defaultValue,
			bool localized) where T : struct, IComparable<T>
		{
			// Both bounds are included, the range is not exclusive, and no owner is given, so the
			// dialog centres on the screen.
			return GetValue(caption, fieldName, msg, minValue, true, maxValue, true, false, defaultValue, null, localized);
		}

		public static T? GetValue<T>(string caption, string fieldName, string msg, T minValue, bool minIsIncluded,
			T maxValue, bool maxIsIncluded, bool rangeIsExclusive, T defaultValue, Window owner, bool localized)
			where T : struct, IComparable<T>
		{
			// The rule holds the bounds and inclusion flags, and the converter turns the typed
			// text into a T for Value.
			var validationRule = new StringToNumberValidationRule<T>
			{
				MinValue = minValue,
				MinIsIncluded = minIsIncluded,
				MaxValue = maxValue,
				MaxIsIncluded = maxIsIncluded,
				RangeIsExclusive = rangeIsExclusive
			};
			var dlg = new InputDialog(InputDialogStyle.Text, owner, new StringToNumberConverter<T>(), validationRule, localized)
			{
				FieldName = fieldName,
				Title = caption,
				Value = defaultValue,
				Message = msg,
				AcceptsReturn = false
			};
			dlg.SelectAll();

			if (dlg.ShowDialog() == true)
				return (T) dlg.Value;
			return null;
		}

		public static T? GetEnumValue<T>(string caption, string fieldName, string msg, T defaultValue, Window owner,
			bool localized) where T : struct
		{
			var type = typeof(T);
			if (!type.IsEnum)
				throw new ArgumentException("Type must be an enumeration!");

			// Flags enums are rejected because a single selection cannot express combined bits.
			if (type.GetCustomAttributes(typeof(FlagsAttribute), false).Length > 0)
				throw new NotSupportedException("Flags are not supported");

			var items = Enum.GetValues(type);
			// IndexOf compares boxed values with Equals, so a default that is not among the enum's
			// values yields -1 and the list opens with nothing selected.
			var index = GetIndex(caption, fieldName, msg, items, IndexOf(items, defaultValue), owner, localized);
			if (index >= 0)
				return (T) items.GetValue(index);
			return null;
		}

		/// <summary>
		/// Linear search with object.Equals: the first match wins, so duplicate entries return the
		/// earliest index, and -1 means no match.
		/// </summary>
		public static int IndexOf(Array array, object value)
		{
			int i = 0;
			foreach (var item in array)
			{
				if (object.Equals(item, value))
					return i;
				i++;
			}

			return -1;
		}

		/// <summary>
		/// Represents a password value.
		/// </summary>
		private class PasswordHelper : BasicNotifyPropertyChanged
		{
			private string m_password;

			public string Password
			{
				get { return m_password; }
				// Change notifications from this setter drive the constructor's handler that
				// copies the text back into the PasswordBox.
				set { this.SetAndRaisePropertyChangedIfNotEqual(ref m_password, value, () => Password); }
			}
		}


		[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
		private class StringToNumberValidationRule<T> : ValidationRule where T : IComparable<T>
		{
			/// <summary>
			/// The defaults come from the type's public static MinValue and MaxValue fields found
			/// by reflection. For T = int that gives -2147483648 and 2147483647; a type without
			/// such a field falls back to default(T) for that bound.
			/// </summary>
			public StringToNumberValidationRule()
			{
				MinIsIncluded = MaxIsIncluded = true;

				var type = typeof(T);

				// Get minimum and maximum value
				var minValueInfo = type.GetField("MinValue", System.Reflection.BindingFlags.Public |
				                                             System.Reflection.BindingFlags.Static);
				var maxValueInfo = type.GetField("MaxValue", System.Reflection.BindingFlags.Public |
				                                             System.Reflection.BindingFlags.Static);
				// The FieldType check rejects a MinValue field of another type, which the cast
				// below could not unbox.
				if (minValueInfo == null || minValueInfo.FieldType != type)
				{
					MinValue = default(T);
				}
				else
				{
					MinValue = (T) minValueInfo.GetValue(null);
				}

				if (maxValueInfo == null || maxValueInfo.FieldType != type)
				{
					MaxValue = default(T);
				}
				else
				{
					MaxValue = (T) maxValueInfo.GetValue(null);
				}

				RangeIsExclusive = false;
			}

			/// <summary>
			/// Formats the bounds in interval notation: min 1 included and max 10 excluded gives
			/// [1, 10).
			/// </summary>
			private string RangeStr
			{
				get
				{
					var sb = new StringBuilder(40);
					sb.Append(MinIsIncluded ? "[" : "(");
					sb.AppendFormat(CultureInfo.CurrentCulture, "{0}, {1}", MinValue, MaxValue);
					sb.Append(MaxIsIncluded ? "]" : ")");
					return sb.ToString();
				}
			}

			public T MinValue { get; set; }

			public T MaxValue { get; set; }

			public bool MinIsIncluded { get; set; }

			public bool MaxIsIncluded { get; set; }

			public bool RangeIsExclusive { get; set; }

			/// <summary>
			/// The text must convert to T and lie within the range, or outside it when RangeIsExclusive.
			/// </summary>
			public override ValidationResult Validate(object value, CultureInfo cultureInfo)
			{
				T number;
				try
				{
					number = (T) System.Convert.ChangeType(value, typeof(T), cultureInfo);
				}
				catch (Exception e)
				{
					return new ValidationResult(false, e.ReasonMessage());
				}

				var aboveMin = MinIsIncluded ? number.CompareTo(MinValue) >= 0 : number.CompareTo(MinValue) > 0;
				var belowMax = MaxIsIncluded ? number.CompareTo(MaxValue) <= 0 : number.CompareTo(MaxValue) < 0;
				if ((aboveMin && belowMax) != RangeIsExclusive)
					return ValidationResult.ValidResult;
				return new ValidationResult(false, (RangeIsExclusive ? XLocalization.Loc("Value must lie outside", "ValueOutsideRange") : XLocalization.Loc("Value must lie within", "ValueWithinRange")) + " " + RangeStr);
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
		private class StringToNumberConverter<T> : IValueConverter where T : IComparable<T>
		{
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				try
				{
					// Parses the text with the binding's culture. Any failure, such as empty text,
					// letters or overflow, yields default(T), so "abc" for int becomes 0.
					return System.Convert.ChangeType(value, typeof(T), culture);
				}
				catch
				{
					return default(T);
				}
			}

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Formats the value with the binding's culture for display in the text box; a null
				// Value stays null.
				return System.Convert.ChangeType(value, typeof(string), culture);
			}
		}

		/// <summary>
		/// GetColor maps each member to a theme resource and throws for any other value.
		/// </summary>
		public enum TordaNex_Colors
		{
			BrushPanelBackgroundDarkContent,
			ColorTextContent
		}
	}

	/// <summary>
	/// Joins the messages of all validation errors into one string for the red label under the
	/// input field.
	/// </summary>
	public class ValidationErrorToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The direct cast throws for any other collection type, while a null or empty
			// collection gives an empty string.
			var toConvert = (ReadOnlyObservableCollection<ValidationError>) value;
			if (toConvert == null || toConvert.Count == 0)
			{
				return string.Empty;
			}

			string concat = null;
			foreach (var item in toConvert)
			{
				// Errors without content are skipped, and if all of them are, the result is null
				// rather than empty.
				if (item.ErrorContent == null)
				{
					continue;
				}

				var content = item.ErrorContent.ToString();
				if (concat == null)
				{
					concat = content;
				}
				else
				{
					// Each message gets its own line: the errors "Too small" and "Not a number"
					// become two lines.
					concat = concat + Environment.NewLine + content;
				}
			}

			return concat;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// One-way only; the label never writes a value back.
			throw new NotSupportedException();
		}
	}
}
