/*
 * Abstract base for a process-wide localizer that tracks objects through weak references and
 * re-applies translated strings, cultures and change notifications whenever the language changes.
 * Callers register a CLR or dependency property with a key, directly or through LocCtrl; the
 * property is localized at once and remembered in LocalizableElements. Setting Language switches
 * the cultures of the captured thread and calls LocalizeAllElements, which updates culture
 * containers, localized properties, language-synced elements and property-changed subscribers
 * before LanguageChanged is raised. The static registration helpers work against Current, which
 * must be set or creatable through LocalizerCurrentInitializer, otherwise they register nothing.
 * Other helpers build colons, unit separators and readable GUI position paths.
 */
using TordaNex.Utilities.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Markup;

namespace TordaNex.Utilities.Localization
{
    public abstract class Localizer : BasicNotifyPropertyChanged
    {
        public const String Dollar = "$";

        public const String DollarKeyPrefix = "$$$";

        public const String Tilde = "~";

        public const String TildeKeyPrefix = "~~~";

        public const String At = "@";

        public const String AtContextKeyPrefix = "@@@";

        public const String LeftToLocalizeKeyPrefix = "$$$-";

        /// <summary>
        /// Elements whose FrameworkElement.Language follows the current UI culture. Weak references
        /// let them be collected, and dead entries are pruned on each language change.
        /// </summary>
        protected readonly HashSet<TargetHashWeakReference> SyncedElements = new HashSet<TargetHashWeakReference>();

        /// <summary>
        /// Maps each registered object to all of its property/key pairs. Registering the same
        /// property twice adds a second entry, and both are applied.
        /// </summary>
        protected readonly Dictionary<TargetHashWeakReference, List<LocalizablePropertyKey>> LocalizableElements =
            new Dictionary<TargetHashWeakReference, List<LocalizablePropertyKey>>();

        /// <summary>
        /// Objects that get OnPropertyChanged raised for each listed property name after every
        /// language change.
        /// </summary>
        protected readonly Dictionary<TargetHashWeakReference, string[]> RaisePropertyChangedElements =
            new Dictionary<TargetHashWeakReference, string[]>();

        /// <summary>
        /// Objects whose Culture is set to the current UI culture on each language change.
        /// </summary>
        protected readonly HashSet<TargetHashWeakReference> CultureContainers = new HashSet<TargetHashWeakReference>();

        public static String[] Cultures;

        private CultureInfo m_culture;

        private static Localizer s_current;

        private static Thread s_thread;

        public static Func<Localizer> LocalizerCurrentInitializer;

        public abstract string LocalizeString(string key, string defValue);

        public abstract string LocalizeString(string key);

        public abstract string LocalizeString(CultureInfo culture,
            string key, string defValue);

        public abstract string LocalizeString(CultureInfo culture,
            string key);

        public abstract IEnumerable<CultureInfo> SupportedCultures { get; }

        public delegate void LanguageChangedEventHandler(
            object source,
            LanguageChangeEventArgs e);

        public event LanguageChangedEventHandler LanguageChanged;

        /// <summary>
        /// Walks up Parent until it reaches a neutral culture or the invariant culture, e.g. de-AT
        /// gives de. Stopping at the invariant culture ends the loop, because the invariant culture
        /// is its own parent.
        /// </summary>
        public static CultureInfo GetNeutralCulture(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                return null;
            }
            for (; !cultureInfo.IsNeutralCulture && !cultureInfo.Equals(CultureInfo.InvariantCulture); cultureInfo = cultureInfo.Parent);
            return cultureInfo;
        }

        /// <summary>
        /// Loads a file-based localizer from the path and sets its language to the current UI
        /// culture's two-letter name. It then makes that culture's IETF tag the default Language of
        /// every FrameworkElement. Returns false and changes nothing if the file does not exist.
        /// OverrideMetadata throws when applied twice for the same type, so a second successful
        /// call would throw there.
        /// </summary>
        public static bool GetCultureAndSetLocalizationFile(string pathLocalization)
        {
            var twoletterLang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            var ietfTag = CultureInfo.CurrentUICulture.IetfLanguageTag;

            if (System.IO.File.Exists(pathLocalization))
            {
                Localizer.Current = FileBasedLocalizer.Create(pathLocalization);
                // If the two-letter name equals the current Language, the setter returns early and
                // the thread cultures are left as they are.
                Localizer.Current.Language = twoletterLang;
            }
            else
            {
                return false;
            }

            FrameworkElement.LanguageProperty.OverrideMetadata(
                  typeof(FrameworkElement),
                  new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(ietfTag)));

            return true;
        }

        /// <summary>
        /// Applies the specific culture to the captured thread and to the defaults for new threads,
        /// then returns the neutral name that is passed to LanguageChanged. Example: "de" becomes
        /// de-DE on the threads, and "de" is returned.
        /// </summary>
        protected virtual string SetLanguage(string culture)
        {
            CultureInfo specificCulture;
            CultureInfo neutralCulture;
            Localizer.GetNeutralAndSpecificCultureFromName(culture, out specificCulture, out neutralCulture);
            
            Localizer.CurrentThread.CurrentUICulture = specificCulture;
            Localizer.CurrentThread.CurrentCulture = specificCulture;
            CultureInfo.DefaultThreadCurrentCulture = specificCulture;
            CultureInfo.DefaultThreadCurrentUICulture = specificCulture;
            this.Culture = specificCulture;

            return neutralCulture == null ? null : neutralCulture.Name;
        }

        /// <summary>
        /// The legacy zh-CHS and zh-CHT names are mapped by hand. Null or unknown names fall back
        /// to the specific culture for "en". CultureNotFoundException derives from
        /// ArgumentException, so the second handler catches it.
        /// </summary>
        private static void GetNeutralAndSpecificCultureFromName(string culture, out CultureInfo specificCulture, out CultureInfo neutralCulture)
        {
            try
            {
                if (String.Equals("zh-CHS", culture, StringComparison.OrdinalIgnoreCase))
                {
                    specificCulture = CultureInfo.GetCultureInfo("zh-CN");
                }
                else if (String.Equals("zh-CHT", culture, StringComparison.OrdinalIgnoreCase))
                {
                    specificCulture = CultureInfo.GetCultureInfo("zh-HK");
                }
                else
                specificCulture = CultureInfo.CreateSpecificCulture(culture);
            }
            catch (ArgumentNullException)
            {
                specificCulture = CultureInfo.CreateSpecificCulture("en");
            }
            catch (ArgumentException)
            {
                specificCulture = CultureInfo.CreateSpecificCulture("en");
            }
            neutralCulture = GetNeutralCulture(specificCulture);
        }

        public CultureInfo Culture
        {
            // The stored specific culture, or the thread's UI culture if none was set yet, is
            // reduced to its neutral parent or to the invariant culture.
            get { return GetNeutralCulture(m_culture ?? Localizer.CurrentThread.CurrentUICulture); }
            private set { m_culture = value; }
        }

        /// <summary>
        /// Reads the neutral name, so after "de-AT" is set the getter reports "de". The setter
        /// skips a value equal to that name, maps null or empty to "en", and raises the change only
        /// if SetLanguage returns a neutral name.
        /// </summary>
        public string Language
        {
            get { return this.Culture?.Name ?? "en"; }
            set
            {
                if (String.Equals(value, this.Language))
                    return;
                if (String.IsNullOrEmpty(value))
                    value = "en";

                value = SetLanguage(value);
                if (value != null)
                    OnLanguageChanged(value);
            }
        }

        /// <summary>
        /// Resolves a name without touching any thread, using the same mapping and "en" fallback as
        /// SetLanguage.
        /// </summary>
        public static CultureInfo GetSpecificCultureFromLanguageName(string value)
        {
            if (string.IsNullOrEmpty(value))
                value = "en";

            CultureInfo specificCulture;
            CultureInfo neutralCulture;
            Localizer.GetNeutralAndSpecificCultureFromName(value, out specificCulture, out neutralCulture);
            return specificCulture;
        }

        /// <summary>
        /// Elements are updated before subscribers hear of the change. The event sender is Current,
        /// not necessarily this instance.
        /// </summary>
        protected void OnLanguageChanged(string value)
        {
            LocalizeAllElements();
            var lc = LanguageChanged;
            if (lc != null)
                lc(Localizer.Current, new LanguageChangeEventArgs(value));
        }

        /// <summary>
        /// Captures the first thread that reads this property and keeps returning it to every
        /// caller afterwards, so SetLanguage changes that thread's cultures rather than the
        /// caller's.
        /// </summary>
        public static Thread CurrentThread
        {
            get { return s_thread ?? (s_thread = Thread.CurrentThread); }
        }

        /// <summary>
        /// Created lazily on the first read through LocalizerCurrentInitializer when unset. It
        /// stays null if no initializer is assigned, and the static registration helpers then
        /// return without registering.
        /// </summary>
        public static Localizer Current
        {
            get
            {
                if (s_current == null && LocalizerCurrentInitializer != null)
                    s_current = LocalizerCurrentInitializer();

                return s_current;
            }
            set { s_current = value; }
        }

        /// <summary>
        /// Formats with the translation when LocalizeString returns something other than the
        /// default. A translation whose placeholders do not fit args throws FormatException and
        /// falls back to formatting the default. Example: if the default comes back unchanged,
        /// string.Format(defValue, args) is used. Errors in the default format itself propagate.
        /// </summary>
        public virtual string LocalizeStringFormat(string key, string defValue,
            params object[] args)
        {
            var localizedFormat = this.LocalizeString(key, defValue);
            if(localizedFormat != defValue)
            {
                try
                {
                    return string.Format(localizedFormat, args);
                }
                catch (System.FormatException)
                {
                }
            }
            return string.Format(defValue, args);
        }

        /// <summary>
        /// Null or empty properties remove the element; otherwise its list is replaced. A fresh
        /// weak reference finds the existing entry because equality goes by the target's hash code.
        /// </summary>
        public void AddRaisePropertyChangedElement(
            BasicNotifyPropertyChanged element, params string[] properties)
        {
            var reference = new TargetHashWeakReference(element);

            if (properties == null || properties.Length == 0)
                this.RaisePropertyChangedElements.Remove(reference);
            else
                this.RaisePropertyChangedElements[reference] = properties;
        }

        /// <summary>
        /// Gives the container the current UI culture at once, so it is correct before the next
        /// language change.
        /// </summary>
        public void AddCultureContainer(ICultureContainer container)
        {
            var reference = new TargetHashWeakReference(container);
            container.Culture = CultureInfo.CurrentUICulture;
            this.CultureContainers.Add(reference);
        }

        public void RemoveCultureContainer(ICultureContainer container)
        {
            var reference = new TargetHashWeakReference(container);
            this.CultureContainers.Remove(reference);
        }

        /// <summary>
        /// Runs in a fixed order: the format converter, culture containers, localized properties,
        /// language-synced elements, then property-changed subscribers. Collections are copied with
        /// ToList, or their dead keys are collected first, because a dictionary or set cannot be
        /// modified while it is enumerated.
        /// </summary>
        protected void LocalizeAllElements()
        {
            StringFormatConverter.Instance.Culture = CultureInfo.CurrentUICulture;
            
            // Culture containers
            foreach (var reference in this.CultureContainers.ToList())
            {
                if (reference.IsAlive)
                {
                    var cc = reference.Target as ICultureContainer;
                    if (cc != null)
                        cc.Culture = CultureInfo.CurrentUICulture;
                    else
                        this.CultureContainers.Remove(reference);
                }
                else
                    this.CultureContainers.Remove(reference);
            }

            // Localizable elements
            var deadElements = new List<TargetHashWeakReference>();
            foreach (
                var t in this.LocalizableElements)
            {
                if (t.Key.IsAlive)
                    LocalizeElement(t.Key, t.Value);
                else
                    deadElements.Add(t.Key);
            }

            foreach (var reference in deadElements)
                this.LocalizableElements.Remove(reference);
            // The list is reused for SyncedElements below, so it must be emptied here.
            deadElements.Clear();

            // SyncedElements
            var xmlLang = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);
            foreach (var t in this.SyncedElements)
            {
                if (t.IsAlive)
                {
                    var target = t.Target as FrameworkElement;
                    if (target != null)
                    {
                        // Elements owned by another dispatcher are updated asynchronously on their
                        // own thread, so they may change after this method returns.
                        if (target.Dispatcher.CheckAccess())
                        {
                            target.Language = xmlLang;
                            target.UpdateLayout();
                        }
                        else
                        {
                            target.Dispatcher.InvokeAsync(() =>
                            {
                                target.Language = xmlLang;
                                target.UpdateLayout();
                            }, System.Windows.Threading.DispatcherPriority.Normal);
                        }
                    }
                }
                else
                    deadElements.Add(t);
            }
            
            foreach (var reference in deadElements)
                this.SyncedElements.Remove(reference);

            // RaisePropertyChangedElements
            foreach (var keysPair in this.RaisePropertyChangedElements.ToList())
            {
                var reference = keysPair.Key;
                if (reference.IsAlive)
                {
                    var element = reference.Target as BasicNotifyPropertyChanged;
                    if (element != null)
                    {
                        foreach(var prop in keysPair.Value)
                            element.OnPropertyChanged(prop);
                    }
                    else
                        this.RaisePropertyChangedElements.Remove(reference);
                }
                else
                    this.RaisePropertyChangedElements.Remove(reference);
            }
        }

        /// <summary>
        /// Re-applies every property registered for one element. Elements that are not registered
        /// are ignored.
        /// </summary>
        protected void LocalizeElement(TargetHashWeakReference element)
        {
            if (!this.LocalizableElements.ContainsKey(element))
                return;
            LocalizeElement(element, this.LocalizableElements[element]);
        }

        protected static void LocalizeElement(TargetHashWeakReference element,
            List<LocalizablePropertyKey> keys)
        {
            foreach (var key in keys)
                LocalizeElement(element, key);
        }

        /// <summary>
        /// Writes the localized string into one property and returns the property name, or an empty
        /// string if the target was collected. FrameworkElements are updated through their
        /// dispatcher with BeginInvoke, so the lookup through Current happens later on that thread.
        /// Other objects are set at once, and for CLR properties a failing setter is only traced.
        /// </summary>
        protected static string LocalizeElement(TargetHashWeakReference reference,
            LocalizablePropertyKey pair)
        {
            var label = string.Empty;
            if (!reference.IsAlive)
                return label;
            object element = reference.Target;
            var dp = pair.Property as DependencyProperty;
            if (dp != null)
            {
                // The cast relies on dependency-property keys being registered for
                // DependencyObjects, as RegisterDependencyObject requires.
                var target = (DependencyObject)element;
                var frameworkElement = element as FrameworkElement;
                if (frameworkElement != null)
                    frameworkElement.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() => target.SetValue(dp,
                            Current.LocalizeString(pair.Key, pair.DefaultValue))));
                else
                    target.SetValue(dp, Current.LocalizeString(pair.Key, pair.DefaultValue));
                label = dp.Name;
            }
            else
            {
                var prop = (PropertyInfo)pair.Property;
                var frameworkElement = element as FrameworkElement;
                if (frameworkElement != null)
                    frameworkElement.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() => prop.SetValue(element,
                            Current.LocalizeString(pair.Key, pair.DefaultValue), null)));
                else
                {
                    try
                    {
                        prop.SetValue(element, Current.LocalizeString(pair.Key, pair.DefaultValue), null);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            string.Concat("Unable to set property ", prop.Name, " of type ",
                                prop.ReflectedType, ": ", ex.Message));
                    }
                }

                label = prop.Name;
            }

            return label;
        }

        /// <summary>
        /// Turns the _LINEBREAK_ and _TAB_ tokens in a captured default value into a newline and a
        /// tab. Null or empty input passes through unchanged.
        /// </summary>
        private static string RemoveMacros(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            str = str.Replace("_LINEBREAK_", System.Environment.NewLine);
            str = str.Replace("_TAB_", "\t");
            return str;
        }

        /// <summary>
        /// Throws ArgumentNullException without a parameter name for a null object or property or
        /// an empty key, but silently does nothing when Current is null. The current value becomes
        /// the default only if it is a string; otherwise the default is null.
        /// </summary>
        public static void RegisterDependencyObject(DependencyObject o, DependencyProperty dp,
            string key, bool useCurrentValueAsDefault = true)
        {
            if (o == null || dp == null || string.IsNullOrEmpty(key))
                throw new ArgumentNullException();

            if (Localizer.Current == null)
                return;

            var defaultValue = useCurrentValueAsDefault ? RemoveMacros(o.GetValue(dp) as string) : null;

            var data = new LocalizablePropertyKey
            {
                Property = dp,
                Key = key,
                DefaultValue = defaultValue
            };
            RegisterObjectPropertyKeyData(o, data);
        }

        /// <summary>
        /// When isLocalizable is false, this does nothing after the null checks.
        /// </summary>
        public static void RegisterObject(object o, PropertyInfo pi,
            string key, bool isLocalizable, bool useCurrentValueAsDefault = true)
        {
            if (o == null)
                throw new ArgumentNullException("o");
            if (pi == null)
                throw new ArgumentNullException("pi");

            if (Localizer.Current == null || !isLocalizable)
                return;

            var defaultValue = useCurrentValueAsDefault ? RemoveMacros(pi.GetValue(o, null) as string) : null;

            var data = new LocalizablePropertyKey
            {
                Property = pi,
                Key = key,
                DefaultValue = defaultValue
            };
            RegisterObjectPropertyKeyData(o, data);
        }

        /// <summary>
        /// Adds the pair to the object's list and localizes that property at once. If the object
        /// already sits in a window, all of its properties are unregistered when that window
        /// closes. Objects not yet in a window get no such hook.
        /// </summary>
        private static void RegisterObjectPropertyKeyData(object o, LocalizablePropertyKey data)
        {
            if (o == null)
                throw new ArgumentNullException("o");

            var reference = new TargetHashWeakReference(o);
            List<LocalizablePropertyKey> reg;
            if (!Localizer.Current.LocalizableElements.TryGetValue(reference, out reg))
            {
                reg = new List<LocalizablePropertyKey>();
                Localizer.Current.LocalizableElements.Add(reference, reg);
            }

            reg.Add(data);

            LocalizeElement(reference, data);

            var dependencyObject = o as DependencyObject;
            if (dependencyObject != null)
            {
                var win = Window.GetWindow(dependencyObject);
                if (win != null)
                    win.Closed += (object a, EventArgs b) =>
                    {
                        UnregisterObject(dependencyObject);
                    };
            }
        }

        protected virtual void SetPositionString(string key, string position)
        {

        }

        /// <summary>
        /// Gives the label for one level of a GUI path. Panels and tab controls give nothing,
        /// windows give their title or type name, and headered controls give a string header. The
        /// element's Name, minus a PART_ prefix, is used only for the starting element, headered
        /// controls and pages. Tooltips fall back to their type name.
        /// </summary>
        private static string GetElementName(FrameworkElement element, bool isStart)
        {
            if (element is System.Windows.Controls.Panel || element is System.Windows.Controls.TabControl)
            {
                return string.Empty;
            }
            var win = element as Window;
            if (win != null)
            {
                var name = win.Title;
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
                return element.GetType().Name;
            }
            var hcc = element as System.Windows.Controls.HeaderedContentControl;
            if (hcc != null)
            {
                var name = hcc.Header as string;
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
            }
            var hic = element as System.Windows.Controls.HeaderedItemsControl;
            if (hic != null)
            {
                var name = hic.Header as string;
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
            }
            if (isStart ||
                hcc != null ||
                hic != null ||
                element is System.Windows.Controls.Page)
            {
                var name = element.Name;
                if (name != null)
                {
                    if (name.StartsWith("PART_", StringComparison.OrdinalIgnoreCase))
                    {
                        name = name.Substring(5);
                    }
                    if (name.Length > 0)
                    {
                        return name;
                    }
                }
            }
            if (element is System.Windows.Controls.ToolTip)
            {
                return element.GetType().Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds a readable path along the logical parent chain. Example: a Button named okButton,
        /// property Text, inside a Grid in a Window titled Settings. Text is dropped as the default
        /// property, giving okButton; the Grid adds nothing; the window gives
        /// Settings-&gt;okButton.
        /// </summary>
        public static string GetGuiPosition(FrameworkElement element, string property)
        {
            if (property == null) property = string.Empty;
            if (property.ToLowerInvariant() == "text" || property.ToLowerInvariant() == "content")
            {
                property = string.Empty;
            }
            var elementName = GetElementName(element, true);
            string position;
            if (!string.IsNullOrEmpty(property) && !string.IsNullOrEmpty(elementName))
            {
                position = string.Format("{0}{1}{2}", elementName, "->", property);
            }
            else
            {
                position = string.Format("{0}{1}", elementName, property);
            }
            var lastelement = element;
            element = element.Parent as FrameworkElement;
            while (element != null)
            {
                elementName = GetElementName(element, false);
                if (!string.IsNullOrEmpty(elementName) && !string.IsNullOrEmpty(position))
                {
                    position = string.Format("{0}{1}{2}", elementName, "->", position);
                }
                else
                {
                    position = string.Format("{0}{1}", elementName, position);
                }
                lastelement = element;
                element = element.Parent as FrameworkElement;
            }
            // When the chain ends below a window, the hosting window's name is prefixed unless it
            // is the application's main window. This check runs only on the application's
            // dispatcher thread.
            if (lastelement != null && !(lastelement is Window))
            {
                var window = Window.GetWindow(lastelement);
                if (window != null)
                {
                    if (Application.Current != null && Application.Current.Dispatcher.CheckAccess())
                    {
                        if (!Equals(Application.Current.MainWindow, window))
                        {
                            elementName = GetElementName(window, false);
                            if (!string.IsNullOrEmpty(elementName) && !string.IsNullOrEmpty(position))
                            {
                                position = string.Format("{0}{1}{2}", elementName, "->", position);
                            }
                            else
                            {
                                position = string.Format("{0}{1}", elementName, position);
                            }
                        }
                    }
                }
            }

            return position;
        }

        /// <summary>
        /// Looks up a public field by name on the type and then on each base type. baseType
        /// receives the type where the field was found, or the last type searched. A
        /// DependencyPropertyKey field yields its read-only DependencyProperty.
        /// </summary>
        private static DependencyProperty FindDependencyProperty(
            Type t, string name, out Type baseType)
        {
            var fi = t.GetField(name);
            if (fi == null && t.BaseType != null)
                return FindDependencyProperty(t.BaseType, name, out baseType);

            baseType = t;
            if (fi != null)
            {
                if (fi.FieldType == typeof(DependencyProperty))
                    return fi.GetValue(null) as DependencyProperty;

                if (fi.FieldType == typeof(DependencyPropertyKey))
                {
                    var k = fi.GetValue(null) as DependencyPropertyKey;
                    if (k != null)
                        return k.DependencyProperty;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes every property registration of the object at once and reports whether it had
        /// any. LocCtrl uses the result to decide whether to capture defaults.
        /// </summary>
        public static bool UnregisterObject(object o)
        {
            if (o == null || Localizer.Current == null)
                return false;

            var reference = new TargetHashWeakReference(o);
            if (Localizer.Current.LocalizableElements.ContainsKey(reference))
            {
                Localizer.Current.LocalizableElements.Remove(reference);
                return true;
            }

            return false;
        }

        public static bool UnregisterSyncedObject(FrameworkElement o)
        {
            if (o == null || Localizer.Current == null)
                return false;

            var reference = new TargetHashWeakReference(o);
            if (Localizer.Current.SyncedElements.Contains(reference))
            {
                Localizer.Current.SyncedElements.Remove(reference);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries a public or non-public CLR property first, then a dependency-property field named
        /// propertyName, propertyName + "Property" or propertyName + "PropertyKey". The property
        /// type must accept a string, such as string or object, or ArgumentException is thrown. If
        /// nothing is found, the call does nothing.
        /// </summary>
        public static void RegisterObject(object o, string propertyName, string key, bool useCurrentValueAsDefault = true)
        {
            if (o == null)
            {
                return;
            }
            var type = o.GetType();
            var pi = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (pi != null)
            {
                if (!pi.PropertyType.IsAssignableFrom(typeof(string)))
                {
                    throw new ArgumentException(string.Format("Property {0} of type {1} with type {2} is not assignable from string!", propertyName, type, pi.PropertyType), propertyName);
                }
                Localizer.RegisterObject(o, pi, key, true, useCurrentValueAsDefault);
            }
            else
            {
                var dependencyObject = o as DependencyObject;
                if (dependencyObject != null)
                {
                    var name = propertyName;

                    Type bt;
                    var dp = Localizer.FindDependencyProperty(type, name, out bt) ??
                                Localizer.FindDependencyProperty(type, name + "Property", out bt) ??
                                Localizer.FindDependencyProperty(type, name + "PropertyKey", out bt);

                    if (dp != null)
                    {
                        if (!dp.PropertyType.IsAssignableFrom(typeof(string)))
                        {
                            throw new ArgumentException(string.Format("Property {0} of type {1} with type {2} is not assignable from string!", propertyName, type, dp.PropertyType), propertyName);
                        }
                        Localizer.RegisterDependencyObject(dependencyObject, dp, key, useCurrentValueAsDefault);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the current UI culture at once and keeps the element in step on later changes. A
        /// duplicate registration is absorbed by the set.
        /// </summary>
        public static void RegisterSyncedObject(FrameworkElement o)
        {
            if (Localizer.Current == null)
                return;
            if (o == null)
                return;
            o.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);
            Localizer.Current.SyncedElements.Add(new TargetHashWeakReference(o));
        }

        private string m_specializedLocalizationSuffix;
        /// <summary>
        /// Changing the suffix re-applies all registrations although the language stays the same.
        /// Setting the same value does nothing.
        /// </summary>
        public virtual string SpecializedLocalizationSuffix
        {
            get { return m_specializedLocalizationSuffix; }
            set
            {
                if (!String.Equals(m_specializedLocalizationSuffix, value))
                {
                    m_specializedLocalizationSuffix = value;
                    this.LocalizeAllElements();
                }
            }
        }

        /// <summary>
        /// Gives the given string a colon behind the string (does not replace an existing), with an invisible non-breakable space before the colon in French.
        /// </summary>
        /// <param name="str">The input string</param>
        /// <returns>The string with a colon</returns>
        public virtual string AddColon(string str)
        {
            return AddColon(str, Localizer.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Chooses by neutral two-letter name, so fr-CA still gets the French spacing. Japanese
        /// gets a full-width colon, and a null culture gives the plain colon.
        /// </summary>
        public static string AddColon(string str, CultureInfo culture)
        {
            var shortCulture = Localizer.GetNeutralCulture(culture)?.TwoLetterISOLanguageName;
            switch (shortCulture)
            {
                case "fr":
                    return str + "\x202f:";

                case "ja":
                    return str + "：";

                default:
                    return str + ":";
            }
        }

        /// <summary>
        /// Uses Current's AddColon, which may be overridden, when a localizer exists.
        /// </summary>
        public static string AddColonCurrentCulture(string str)
        {
            return Localizer.Current?.AddColon(str) ?? AddColon(str, Localizer.CurrentThread.CurrentUICulture);
        }

        public virtual string UnitSeparator { get { return GetDefaultUnitSeparator(this.m_culture); } }
        /// <summary>
        /// Returns the same space character that AddColon puts before the French colon, for every
        /// culture.
        /// </summary>
        public static string GetDefaultUnitSeparator(CultureInfo culture)
        {
            return "\x202f";
        }
        public static string CurrentUnitSeparator
        {
            get { return Current?.UnitSeparator ?? GetDefaultUnitSeparator(Localizer.CurrentThread.CurrentUICulture); }
        }
    }
}
