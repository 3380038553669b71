/*
 * A modal WPF message box with localized button captions, an optional icon, an expandable details
 * area and an optional "do not show in the future" checkbox. All static Show overloads end in one
 * method that builds the window, shows it modally and returns the zero-based index of the clicked
 * button. ShowMessageBox translates the standard MessageBoxButton, MessageBoxImage and
 * MessageBoxResult values into captions, default and cancel indexes and an icon, then maps the
 * returned index back. Result starts at the cancel index, so closing the window without a button
 * reports cancel. Grid rows are resized whenever the details area expands, collapses or changes
 * size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TordaNex.Controls.Common.Commands;
using TordaNex.Controls.Common.Styles;
using TordaNex.Utilities.Common;
using TordaNex.Utilities.Localization;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Class representing TordaNex message boxes.
    /// </summary>
    public partial class ExtendedTordaNexMessageBox : Window
    {
        /// <summary>
        /// Picks the icon through IconFromType, and Empty hides it. Inside this class the name
        /// hides System.Windows.MessageBoxImage, which is why ShowMessageBox spells the WPF enum
        /// out in full.
        /// </summary>
        public enum MessageBoxImage
        {
            Question, Error, Warning, Success, Bug, Empty
        }

        #region Button captions

        /// <summary>
        /// O.K.
        /// </summary>
        public static ICollection<string> Ok
        {
            get
            {
                // Each read builds a new array, so the caption follows the current localization. A
                // caption's position in the array is the button index that Show returns.
                return new string[] { XLocalization.Loc("Ok", "Ok") };
            }
        }

        /// <summary>
        /// Yes / No
        /// </summary>
        public static ICollection<string> YesNo
        {
            get
            {
                // Yes is index 0 and No is index 1, matching the index mapping in ShowMessageBox.
                return new string[] { XLocalization.Loc("Yes", "Yes"), XLocalization.Loc("No", "No") };
            }
        }

        /// <summary>
        /// Yes / No / Cancel
        /// </summary>
        public static ICollection<string> YesNoCancel
        {
            get
            {
                // Cancel is index 2, which ShowMessageBox uses as both the cancel index and the
                // fallback result for YesNoCancel.
                return new string[] { XLocalization.Loc("Yes", "Yes"), XLocalization.Loc("No", "No"), XLocalization.Loc("Cancel", "cancelBtn")};
            }
        }

        /// <summary>
        /// Ok / Cancel
        /// </summary>
        public static ICollection<string> OkCancel
        {
            get
            {
                // OK is index 0 and Cancel is index 1.
                return new string[] { XLocalization.Loc("Ok", "Ok"), XLocalization.Loc("Cancel", "cancelBtn") };
            }
        }

        #endregion

        /// <summary>
        /// defaultIndex and cancelIndex are zero-based positions in buttonCaptions. Either may be
        /// the same button, as with a single OK button. A null doNotShowInTheFuture hides the
        /// checkbox, and a null more hides the details expander.
        /// </summary>
        public ExtendedTordaNexMessageBox(string title, object msg, object more, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex, MessageBoxImage type, bool? doNotShowInTheFuture)
        {
            InitializeComponent();
            // The style is looked up in the window's own resources, so it can only be read after
            // InitializeComponent has loaded them.
            Style = (Style)Resources["TordaNex_WindowStyle"];

            MessageBoxContentTemplateSelector templateSelector = new MessageBoxContentTemplateSelector();
            // The selector matches only string content, which gets DefaultStringTemplate. Any
            // other message or details object gets no template from it and is shown by the default
            // presentation.
            templateSelector.Templates.Add(typeof(String), (DataTemplate) Resources["DefaultStringTemplate"]);

            PART_messageLabel.ContentTemplateSelector = templateSelector;
            PART_moreText.ContentTemplateSelector = templateSelector;

            // The layout depends on the details height, so it is recomputed on expand, on collapse
            // and whenever the details content changes size.
            PART_moreExpand.Expanded += UpdateGridLayout;
            PART_moreExpand.Collapsed += UpdateGridLayout;
            PART_moreText.SizeChanged += UpdateGridLayout;

            InitCommands();

            // The main window becomes owner only when this runs on the application's dispatcher,
            // the main window is not this box, and the main window is active. In every other case
            // the box is centred on the screen. The static Show method sets the startup location
            // again afterwards.
            if (Application.Current?.Dispatcher == Dispatcher &&
                Application.Current?.MainWindow != this &&
                Application.Current?.MainWindow?.IsActive == true)
            {
                Owner = Application.Current.MainWindow;
                if (Owner != null)
                    WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // This is preset so that closing through CloseCmd or the title bar, without clicking a
            // button, leaves the cancel index as the result.
            Result = cancelIndex;

            Title = title;

            PART_messageLabel.Content = msg;

            // Sets one column per caption.
            PART_btnGrid.Columns = buttonCaptions.Count;
            int index = 0;
            foreach (string caption in buttonCaptions)
            {
                // i holds this button's own index for the click handler. index has already moved
                // on to i+1, so index == 1 marks the first button, which gets no left margin.
                int i = index++;
                AccessText text = new AccessText() {Text = caption, TextWrapping = TextWrapping.Wrap};
                // The caption colour is bound to the Foreground of the nearest Label ancestor, so
                // the text follows whatever colour that element shows.
                text.SetBinding(
                  AccessText.ForegroundProperty,
                    new Binding("Foreground")
                    {
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Label), 1)
                    });

                
                RoundedButton b = new RoundedButton { 
                    Content = text, 
                    Padding = new Thickness(Sizes.NormalPadding, Sizes.SmallPadding, Sizes.NormalPadding, Sizes.SmallPadding), 
                    IsDefault = i == defaultIndex, 
                    IsCancel = i == cancelIndex, 
                    Margin = new Thickness(index == 1 ? 0 : Sizes.NormalPadding, 0, 0, 0), 
                    MinWidth = 100
                };
                // DialogResult is true for every button except the cancel button. Assigning it
                // throws InvalidOperationException when the window was opened with Show rather
                // than ShowDialog, and that is ignored here so Result is still recorded and the
                // window still closes.
                b.Click += (a, c) => 
                {
                    try
                    {
                        DialogResult = !b.IsCancel;
                    }
                    catch (InvalidOperationException)
                    {
                        //NOOP
                    }
                    Result = i;
                    Close();
                };

                PART_btnGrid.Children.Add(b);
            }

            UpdateIconFromType(type);
            DoNotShowInTheFuture = doNotShowInTheFuture;

            MoreInformation = more;

            // The box opens above other windows, and the first Activated event drops Topmost so it
            // then stacks normally.
            Topmost = true;
            Activated += delegate ( object a, EventArgs b )
            {
                Topmost = false;
            };

            TouchPanelExt.BindToStaticTouchPanelMode(this);

            // XAML bindings such as CloseCmd resolve against the window itself.
            DataContext = this;
        }

        /// <summary>
        /// Shares the available height (primary screen maximized height minus 200) between the
        /// message row and the details row. For example, with an available height of 840 (half is
        /// 420), a 300 message and 600 of expanded details add up to 900, which does not fit.
        /// Because the message is under 420, it stays Auto and the details row takes the star
        /// share. The message height counts as at least 100.
        /// </summary>
        private void UpdateGridLayout(Object a, EventArgs b)
        {
            double messageSize = Math.Max(PART_messageLabel.ActualHeight, 100);
            double screenSize = SystemParameters.MaximizedPrimaryScreenHeight - 200;

            double halfScreen = screenSize / 2;

            double detailsSize = PART_moreExpand.IsExpanded ? PART_moreText.ActualHeight : 0;

            if (messageSize + detailsSize < screenSize)
            {
                // Clears any MaxHeight so both rows can size to their content.
                PART_moreInfoRow.MaxHeight = Double.PositiveInfinity;

                PART_contentRow.Height = GridLength.Auto;
                PART_moreInfoRow.Height = GridLength.Auto;
            }
            else if (messageSize < halfScreen)
            {
                PART_contentRow.Height = GridLength.Auto;
                PART_moreInfoRow.Height = new GridLength(1, GridUnitType.Star);
            }
            else if (detailsSize < halfScreen)
            {
                PART_contentRow.Height = new GridLength(1, GridUnitType.Star);
                PART_moreInfoRow.Height = GridLength.Auto;
            }
            else
            {
                PART_contentRow.Height = new GridLength(1, GridUnitType.Star);
                PART_moreInfoRow.Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Constructor for derived windows that supply their own FrameworkElement as content. It
        /// uses plain Buttons and shows no icon, details or checkbox. It does not apply the window
        /// style, the template selector, Topmost or the touch panel binding that the public
        /// constructor sets up.
        /// </summary>
        protected ExtendedTordaNexMessageBox(string title, FrameworkElement content, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex)
        {
            InitializeComponent();

            InitCommands();

            if (Application.Current?.Dispatcher == Dispatcher &&
                Application.Current?.MainWindow != this &&
                Application.Current?.MainWindow?.IsActive == true)
            {
                Owner = Application.Current.MainWindow;
                if (Owner != null)
                    WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            Result = cancelIndex;

            Title = title;

            PART_btnGrid.Columns = buttonCaptions.Count;
            int index = 0;
            foreach (string caption in buttonCaptions)
            {
                int i = index++;
                Button b = new Button { Content = new TextBlock(){Text = caption, TextWrapping = TextWrapping.WrapWithOverflow }, Padding = new Thickness(Sizes.NormalPadding, Sizes.SmallPadding, Sizes.NormalPadding, Sizes.SmallPadding), IsDefault = i == defaultIndex, IsCancel = i == cancelIndex, Margin = new Thickness(index == 1 ? 0 : Sizes.NormalPadding, 0, 0, 0), MinWidth = 100 };
                b.Click += (a, c) =>
                {
                    // Unlike the other constructor, this assignment is not wrapped in a catch.
                    DialogResult = !b.IsCancel;
                    Result = i;
                    Close();
                };

                PART_btnGrid.Children.Add(b);
            }

            UpdateIconFromType(MessageBoxImage.Empty);

            MoreInformation = null;
            DoNotShowInTheFuture = null;

            PART_messageLabel.Content = content;

            DataContext = this;
        }

        #region Commands

        /// <summary>
        /// CloseCmd closes without touching Result, so the preset cancel index is returned.
        /// </summary>
        private void InitCommands()
        {
            CloseCmd = new RelayCommand(Close);
        }

        public ICommand CloseCmd { get; private set; }

        /// <summary>
        /// Returns null, so anything bound to it gets no command.
        /// </summary>
        public ICommand MaximizeCmd
        {
            get
            {
                return null;
            }
        }

        public ICommand MinimizeCmd
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region More...

        /// <summary>
        /// Shows / hides the user interface for determing the behaviour of the message box in the future. If not visible, it is null i.e.
        /// the message box will show up on the next occurance of the event.
        /// </summary>
        public bool? DoNotShowInTheFuture
        {
            get
            {
                // Returns null while the panel is collapsed. Otherwise it returns true only when
                // the checkbox is checked, and false when it is unchecked or indeterminate.
                return PART_doNotShowInFuturePanel.Visibility != Visibility.Collapsed
                    ? PART_doNotShowInFutureCb.IsChecked == true
                    : (bool?)null;
            }
            set
            {
                if (value == null)
                {
                    PART_doNotShowInFuturePanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PART_doNotShowInFuturePanel.Visibility = Visibility.Visible;
                    PART_doNotShowInFutureCb.IsChecked = value.Value;
                }
            }
        }

        /// <summary>
        /// This text is shown by clicking 'more' button.
        /// </summary>
        public object MoreInformation
        {
            get
            {
                // Returns null while the expander is not visible, even if content was assigned
                // earlier.
                return PART_moreExpand.Visibility != Visibility.Visible ? null : PART_moreText.Content;
            }
            set
            {
                if (value != null)
                {
                    PART_moreExpand.Visibility = Visibility.Visible;
                    PART_moreText.Content = value;
                }
                else
                {
                    // No more information to show
                    PART_moreExpand.Visibility = Visibility.Collapsed;
                    PART_moreText.Content = null;
                }
            }
        }

        #endregion

        #region Icon

        /// <summary>
        /// Created on first use and shared by all instances. It merges Icons.xaml, found through a
        /// pack URI relative to this class's assembly.
        /// </summary>
        private static ResourceDictionary s_icons;
        private static ResourceDictionary Icons
        {
            get
            {
                if (s_icons == null)
                {
                    s_icons = new SharedResourceDictionary();
                    s_icons.MergedDictionaries.Add(new SharedResourceDictionary { Source = XUri.MakePackUri("Icons.xaml", typeof(ExtendedTordaNexMessageBox)) });
                }
                return s_icons;
            }
        }
        private static ImageSource GetIcon(string name)
        {
            // A null name throws. Any other key is passed straight to the resource dictionary.
            return (ImageSource)Icons[name ?? throw new ArgumentNullException("name")];
        }

        /// <summary>
        /// Maps each enum value to a named icon resource. Empty yields null, and undefined numeric
        /// values throw.
        /// </summary>
        public static ImageSource IconFromType(MessageBoxImage type)
        {
            switch (type)
            {
                case MessageBoxImage.Question:
                    return GetIcon("Icon_Help");
                case MessageBoxImage.Error:
                    return GetIcon("Icon_Error");
                case MessageBoxImage.Warning:
                    return GetIcon("Icon_Warning");
                case MessageBoxImage.Success:
                    return GetIcon("Icon_Success");
                case MessageBoxImage.Bug:
                    return GetIcon("Icon_LadyBug");
                case MessageBoxImage.Empty:
                    return null;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        private void UpdateIconFromType(MessageBoxImage type)
        {
            ImageSource src = IconFromType(type);
            // A null source collapses the image, so no empty space is left for it.
            PART_iconImage.Visibility = src == null ? Visibility.Collapsed : Visibility.Visible;

            PART_iconImage.Source = src;
        }

        public ImageSource MessageTypeImage
        {
            get => PART_iconImage.Source;
        }

        #endregion

        /// <summary>
        /// Which button was clicked: 1st, 2nd, 3rd...in [0..]
        /// </summary>
        public int Result { get; protected set; }

        #region Show

        /// <summary>
        /// These overloads fill in Empty for the icon, null for the owner and a null checkbox
        /// state, and all of them end in the full Show overload.
        /// </summary>
        public static int Show(string title, object msg, object more, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex)
        {
            return Show(title, msg, more, buttonCaptions, defaultIndex, cancelIndex, MessageBoxImage.Empty);
        }

        public static int Show(string title, object msg, object more, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex, MessageBoxImage type)
        {
            return Show(title, msg, more, buttonCaptions, defaultIndex, cancelIndex, type, (Window) null);
        }

        public static int Show(string title, object msg, object more, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex, MessageBoxImage type, Window owner)
        {
            bool? doNotShowInTheFuture = null;
            return Show(title, msg, more, buttonCaptions, defaultIndex, cancelIndex, type, owner, ref doNotShowInTheFuture);
        }

        public static int Show(string title, object msg, object more, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex, ref bool? doNotShowInTheFuture)
        {
            return Show(title, msg, more, buttonCaptions, defaultIndex, cancelIndex, MessageBoxImage.Empty, ref doNotShowInTheFuture);
        }

        public static int Show(string title, object msg, object more, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex, MessageBoxImage type, ref bool? doNotShowInTheFuture)
        {
            return Show(title, msg, more, buttonCaptions, defaultIndex, cancelIndex, type, null, ref doNotShowInTheFuture);
        }

        /// <summary>
        /// When doNotShowInTheFuture is already true, no window is shown and defaultIndex is
        /// returned straight away. Otherwise the checkbox state is written back after the dialog
        /// closes. For example, if a caller passes false, the checkbox appears unchecked. If the
        /// user checks it and clicks button 0, the method returns 0 and the variable becomes true,
        /// so the next call with that variable returns defaultIndex without showing anything.
        /// </summary>
        public static int Show(string title, object msg, object more, ICollection<string> buttonCaptions, int defaultIndex, int cancelIndex, MessageBoxImage type, Window owner, ref bool? doNotShowInTheFuture)
        {
            if (doNotShowInTheFuture == true)
                return defaultIndex;

            ExtendedTordaNexMessageBox d = new ExtendedTordaNexMessageBox(title, msg, more, buttonCaptions, defaultIndex, cancelIndex, type, doNotShowInTheFuture);
            // An explicit owner overrides the constructor's choice. With no owner, only the
            // startup location is reset, and any Owner set by the constructor is kept.
            if (owner != null)
            {
                d.Owner = owner;
                d.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                d.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }


            d.ShowDialog();

            doNotShowInTheFuture = d.DoNotShowInTheFuture;

            return d.Result;
        }

        public static void ShowError(object msg)
        {
            ShowError(msg, (object)null);
        }
        public static void ShowError(object msg, object more)
        {
            // The single OK button is both default and cancel, so the result is always 0.
            Show(MessageBoxTitles.ErrorTitle, msg, more, Ok, 0, 0, MessageBoxImage.Error);
        }
        public static void ShowError(object msg, Exception e)
        {
            // A null exception leaves the details area hidden.
            ShowError(msg, e != null ? XLocalization.ReasonMessage(e, true) : null);
        }

        public static void ShowWarning(object msg)
        {
            ShowWarning(msg, null);
        }
        public static void ShowWarning(object msg, object more)
        {
            Show(MessageBoxTitles.WarningTitle, msg, more, Ok, 0, 0, MessageBoxImage.Warning);
        }
        #endregion

        /// <summary>
        /// These overloads mirror the parameters of System.Windows.MessageBox. result chooses the
        /// default button, and more fills the details area.
        /// </summary>
        public static MessageBoxResult ShowMessageBox(
            string message,
            MessageBoxButton button = MessageBoxButton.OK,
            System.Windows.MessageBoxImage image = System.Windows.MessageBoxImage.Asterisk,
            MessageBoxResult? result = null,
            object more = null)
        {
            return ShowMessageBox((Window)null, message, button, image, result, more);
        }
        public static MessageBoxResult ShowMessageBox(
            string message,
            string title,
            MessageBoxButton button = MessageBoxButton.OK,
            System.Windows.MessageBoxImage image = System.Windows.MessageBoxImage.Asterisk,
            MessageBoxResult? result = null,
            object more = null)
        {
            return ShowMessageBox(null, message, title, button, image, result, more);
        }

        public static MessageBoxResult ShowMessageBox(
            System.Windows.Window owner,
            string message,
            MessageBoxButton button = MessageBoxButton.OK,
            System.Windows.MessageBoxImage image = System.Windows.MessageBoxImage.Asterisk,
            MessageBoxResult? result = null,
            object more = null)
        {
            string title;
            // In WPF, Error and Stop share Hand's value, Warning shares Exclamation's and
            // Information shares Asterisk's. These five cases therefore cover every named value,
            // and only undefined numbers reach the throw.
            switch (image)
            {
                case System.Windows.MessageBoxImage.None:
                    title = MessageBoxTitles.NoneTitle;
                    break;
                case System.Windows.MessageBoxImage.Hand:
                    title = MessageBoxTitles.ErrorTitle;
                    break;
                case System.Windows.MessageBoxImage.Question:
                    title = MessageBoxTitles.QuestionTitle;
                    break;
                case System.Windows.MessageBoxImage.Exclamation:
                    title = MessageBoxTitles.WarningTitle;
                    break;
                case System.Windows.MessageBoxImage.Asterisk:
                    title = MessageBoxTitles.InformationTitle;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(image), image, null);
            }
            return ShowMessageBox(owner, message, title, button, image, result, more);
        }

        public static MessageBoxResult ShowMessageBox(
            System.Windows.Window owner,
            string message,
            string title,
            MessageBoxButton button = MessageBoxButton.OK,
            System.Windows.MessageBoxImage image = System.Windows.MessageBoxImage.Asterisk,
            MessageBoxResult? result = null,
            object more = null)
        {
            MessageBoxImage boxImage;
            switch (image)
            {
                case System.Windows.MessageBoxImage.None:
                    boxImage = MessageBoxImage.Empty;
                    break;
                case System.Windows.MessageBoxImage.Hand:
                    boxImage = MessageBoxImage.Error;
                    break;
                case System.Windows.MessageBoxImage.Question:
                    boxImage = MessageBoxImage.Question;
                    break;
                case System.Windows.MessageBoxImage.Exclamation:
                    boxImage = MessageBoxImage.Warning;
                    break;
                case System.Windows.MessageBoxImage.Asterisk:
                    // Information-type boxes show the Success icon.
                    boxImage = MessageBoxImage.Success;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(image), image, null);
            }
            ICollection<string> captions;
            int defaultIndex;
            int cancelIndex;
            // result picks the default button among the offered captions, and any value not
            // offered falls back to index 0. For example, YesNoCancel with result No gives default
            // 1 and cancel 2.
            switch (button)
            {
                case MessageBoxButton.OK:
                    captions = Ok;
                    defaultIndex = 0;
                    cancelIndex = 0;
                    break;
                case MessageBoxButton.OKCancel:
                    captions = OkCancel;
                    defaultIndex = result == MessageBoxResult.Cancel ? 1 : 0;
                    cancelIndex = 1;
                    break;
                case MessageBoxButton.YesNoCancel:
                    captions = YesNoCancel;
                    defaultIndex = result == MessageBoxResult.No ? 1 :
                        result == MessageBoxResult.Cancel ? 2 : 0;
                    cancelIndex = 2;
                    break;
                case MessageBoxButton.YesNo:
                    captions = YesNo;
                    defaultIndex = result == MessageBoxResult.No ? 1 : 0;
                    cancelIndex = 1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(button), button, null);
            }

            // The owner is used only when the caller is on that window's thread (CheckAccess is
            // true). Otherwise it is dropped and the box is shown without an explicit owner.
            int chosenIndex = Show(title, message, more, captions, defaultIndex, cancelIndex, boxImage, owner?.CheckAccess() == true ? owner : null);

            // The index is mapped back using the caption order. OK always gives OK. A box closed
            // without a button returns the cancel index, which becomes Cancel for OKCancel and
            // YesNoCancel, and No for YesNo.
            switch (button)
            {
                case MessageBoxButton.OK:
                    return MessageBoxResult.OK;
                case MessageBoxButton.OKCancel:
                    return chosenIndex == 0 ? MessageBoxResult.OK : MessageBoxResult.Cancel;
                case MessageBoxButton.YesNoCancel:
                    switch (chosenIndex)
                    {
                        case 0:
                            return MessageBoxResult.Yes;
                        case 1:
                            return MessageBoxResult.No;
                        default:
                            return MessageBoxResult.Cancel;
                    }
                case MessageBoxButton.YesNo:
                    return chosenIndex == 0 ? MessageBoxResult.Yes : MessageBoxResult.No;
                default:
                    throw new ArgumentOutOfRangeException(nameof(button), button, null);
            }
        } 

        private class MessageBoxContentTemplateSelector : DataTemplateSelector
        {
            public Dictionary<Type, DataTemplate> Templates { get; } = new Dictionary<Type, DataTemplate>();

            /// <summary>
            /// Returns the template of the first registered type that the item's type can be
            /// assigned to. It returns null for a null item or when nothing matches.
            /// </summary>
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (item == null)
                    return null;

                Type itemType = item.GetType();
                foreach (KeyValuePair<Type, DataTemplate> entry in Templates)
                {
                    if (entry.Key.IsAssignableFrom(itemType))
                        return entry.Value;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Every title except NoneTitle is looked up through localization on each read. NoneTitle can
    /// be set by callers and starts empty.
    /// </summary>
    public static class MessageBoxTitles
    {
        public static string QuestionTitle => XLocalization.Loc("Question", "QuestionTitle");

        public static string ErrorTitle => XLocalization.Loc("Error", "ErrorTitle");

        public static string WarningTitle => XLocalization.Loc("Warning", "~~~Warning");

        public static string InformationTitle => XLocalization.Loc("Information", "InformationTitle");

        public static string NoneTitle { get; set; } = string.Empty;
    }
}
