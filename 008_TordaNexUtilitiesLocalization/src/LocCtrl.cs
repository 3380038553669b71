/*
 * Attached properties that let XAML hook elements into Localizer. LocalizedProperty takes a
 * comma-separated list of property-name and key pairs and registers them with Localizer again each
 * time it changes. HasSyncedLanguage adds an element to, or removes it from, the set whose
 * Language follows the current culture. Both act only through their changed callbacks, so
 * registration happens when a value is set and differs from the old one, not when it is read.
 */
using System;
using System.Windows;

namespace TordaNex.Utilities.Localization
{
    public static class LocCtrl
    {
        public static readonly DependencyProperty LocalizedPropertyProperty =
            DependencyProperty.RegisterAttached("LocalizedProperty",
            typeof(string), typeof(LocCtrl), new PropertyMetadata(
                string.Empty, LocalizedPropertyChanged));

        public static readonly DependencyProperty HasSyncedLanguageProperty =
            DependencyProperty.RegisterAttached("HasSyncedLanguage",
            typeof(bool), typeof(LocCtrl), new PropertyMetadata(
                false, HasSyncedLanguageChanged));

        private static void LocalizedPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;

            var value = (string)e.NewValue;
            RegisterObject(d, value);
        }

        /// <summary>
        /// Clears any earlier registration before parsing, so a list with an odd count throws after
        /// the object has already lost its previous registrations. Example:
        /// "Text,Greeting,ToolTip,GreetingTip" registers Text with key Greeting and ToolTip with
        /// key GreetingTip.
        /// </summary>
        private static void RegisterObject(object o, string propKeyPairs)
        {
            if (o == null || string.IsNullOrEmpty(propKeyPairs))
                return;

            var wasRegisteredBefore = Localizer.UnregisterObject(o);

            var parts = propKeyPairs.Split(',');
            if (parts.Length % 2 == 1)
                throw new ArgumentException(
                    "Wrong number of strings in list!", "propKeyPairs");

            for (var i = 0; i < parts.Length; i += 2)
            {
                var propName = parts[i].Trim();
                var key = parts[i + 1].Trim();
                // The current value becomes the default only on the first registration. On a later
                // registration the property already holds localized text written by the earlier
                // one.
                Localizer.RegisterObject(o, propName, key, !wasRegisteredBefore);
            }
        }

        public static string GetLocalizedProperty(this DependencyObject o)
        {
            return (string)o.GetValue(LocalizedPropertyProperty);
        }

        public static void SetLocalizedProperty(
            this DependencyObject o, string value)
        {
            o.SetValue(LocalizedPropertyProperty, value);
        }

        /// <summary>
        /// Setting null first forces a change notification, so assigning the same string again
        /// still re-runs the registration. The callback ignores the null.
        /// </summary>
        public static void ResetLocalizedProperty(
            this DependencyObject o, string value)
        {
            o.SetValue(LocalizedPropertyProperty, null);
            if (value != null)
                o.SetValue(LocalizedPropertyProperty, value);
        }

        private static void HasSyncedLanguageChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;

            var value = (bool)e.NewValue;
            RegisterSyncedObject(d, value);
        }

        /// <summary>
        /// Unregisters first, so setting true twice leaves one entry. Targets that are not a
        /// FrameworkElement are ignored.
        /// </summary>
        private static void RegisterSyncedObject(object o, bool value)
        {
            var element = o as FrameworkElement;
            if (element == null)
                return;

            Localizer.UnregisterSyncedObject(element);

            if (value)
                Localizer.RegisterSyncedObject(element);
        }

        public static bool GetHasSyncedLanguage(this DependencyObject o)
        {
            return (bool)o.GetValue(HasSyncedLanguageProperty);
        }

        public static void SetHasSyncedLanguage(
            this DependencyObject o, bool value)
        {
            o.SetValue(HasSyncedLanguageProperty, value);
        }
    }
}
