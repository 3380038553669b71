/*
 * A localizer that keeps its string table in memory as elements keyed case-insensitively, and
 * loads and saves it as XML through IXmlSerializable. Create resolves the file path and
 * deserializes it, which runs ReadXml to fill the table; WriteXml writes the table back sorted by
 * key. Each lookup goes through LocalizeStringInternal, which can add unknown keys as new elements
 * and tag the elements it reaches with a priority. Elements added through AddItem report their
 * edits back, which sets IsChanged. MergeWith and ExcelMergeWith fill in translations from other
 * files, but only for keys that already exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TordaNex.Utilities.Common.Threading;

namespace TordaNex.Utilities.Localization
{
    /// <summary>
    /// Represents a file based localization.
    /// </summary>
    [XmlRoot("Localization")]
    public class FileBasedLocalizer : Localizer, IXmlSerializable
    {
        /// <summary>
        /// Same text as the XmlRoot name on the class.
        /// </summary>
        public const string TagName = "Localization";

        /// <summary>
        /// Because keys ignore case, "Ok" and "OK" map to one element, and AddItem refuses the
        /// second.
        /// </summary>
        private readonly Dictionary<string, FileBasedLocalizerElement> m_items =
                    new Dictionary<string, FileBasedLocalizerElement>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keys whose stored Reference differed from the code default. Because Add returns false
        /// for a key already recorded, the override in LocalizeStringInternal can happen at most
        /// once per key.
        /// </summary>
        private readonly HashSet<string> m_diffDefaultWarnings = new HashSet<string>();
        /// <summary>
        /// Default texts containing two spaces in a row, collected only when default checking is
        /// on.
        /// </summary>
        private readonly HashSet<string> m_whiteSpaceWarnings = new HashSet<string>();
        /// <summary>
        /// Keys that were requested through the overloads that take no default value.
        /// </summary>
        private readonly HashSet<string> m_noDefaultWarnings = new HashSet<string>();

        /// <summary>
        /// This is the live dictionary, and it is also the lock object for lookups and culture
        /// counting. Adding to it directly skips AddItem, so such elements never set IsChanged when
        /// edited.
        /// </summary>
        public IDictionary<string, FileBasedLocalizerElement> Items => m_items;

        /// <summary>
        /// A relative name is resolved against the folder of the entry assembly, or of the calling
        /// assembly when there is no entry assembly. If no folder can be taken from that location,
        /// the current directory is used. A missing file throws ArgumentException.
        /// </summary>
        public static FileBasedLocalizer Create(string fileName)
        {
            if (!Path.IsPathRooted(fileName))
            {
                fileName = Path.Combine(Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).Location)
                                        ?? Environment.CurrentDirectory, fileName);
            }
            if (!File.Exists(fileName))
                throw new ArgumentException("Localization file " + fileName + " does not exist!", fileName);

            // Since the class implements IXmlSerializable, Deserialize builds an instance and
            // calls its ReadXml.
            XmlSerializer serializer = new XmlSerializer(typeof(FileBasedLocalizer));
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                return (FileBasedLocalizer)serializer.Deserialize(fs);
        }

        /// <summary>
        /// Returns false and changes nothing when the key already exists under any casing.
        /// Otherwise it stores the element and subscribes to its changes. Adding an element does
        /// not set IsChanged by itself.
        /// </summary>
        protected bool AddItem(FileBasedLocalizerElement element)
        {
            if (m_items.ContainsKey(element.Key))
                return false;

            m_items.Add(element.Key, element);
            element.PropertyChanged += OnChildModified;
            return true;
        }

        /// <summary>
        /// Used until a loaded or merged file supplies a FallbackCulture element.
        /// </summary>
        private string m_fallbackCulture = "en";

        /// <summary>
        /// Name of the fallback culture to be choosen, if requested culture did not exist
        /// </summary>
        public string FallbackCulture
        {
            get { return m_fallbackCulture; }
            set
            {
                // Assigning the same value raises nothing. Any other value raises PropertyChanged
                // and sets IsChanged through OnModified.
                if (m_fallbackCulture == value)
                    return;

                var oldValue = m_fallbackCulture;
                m_fallbackCulture = value;
                OnModified("FallbackCulture", null, oldValue, value);
            }
        }

        /// <summary>
        /// Filled on first read and never rebuilt, so cultures that gain elements later do not show
        /// up here.
        /// </summary>
        private List<CultureInfo> m_supportedCultures;

        /// <summary>
        /// This method returns all CultureInfos, for that at least one element is existing
        /// </summary>
        public override IEnumerable<CultureInfo> SupportedCultures
        {
            get
            {
                if (m_supportedCultures == null)
                {
                    m_supportedCultures = new List<CultureInfo>();
                    foreach (var pair in SupportedCulturesList)
                    {
                        m_supportedCultures.Add(pair.Item1);
                    }
                }
                return m_supportedCultures;
            }
        }

        /// <summary>
        /// Counts, for each language property, how many elements hold a non-empty value in it.
        /// Unlike SupportedCulturesList, it keeps "_ref" properties and does not map Chinese names.
        /// </summary>
        private List<Tuple<CultureInfo, bool>> GetSupportedCulturesList()
        {
            var toRet = new List<Tuple<CultureInfo, bool>>();

            var partCounts = new Dictionary<string, int>();
            var languageProperties = FileBasedLocalizerElement.GetLanguageProperties();
            lock (Items)
            {
                foreach (var pair in Items)
                {
                    foreach (var info in languageProperties)
                    {
                        var name = info.Name;
                        if ((string)info.GetValue(pair.Value) != null && !string.IsNullOrEmpty((string)info.GetValue(pair.Value)))
                        {
                            if (partCounts.ContainsKey(name))
                            {
                                partCounts[name]++;
                            }
                            else
                            {
                                partCounts[name] = 1;
                            }
                        }
                    }
                }
                // The flag is true when every element has the language. For example, with 10
                // items, DE filled in 10 and FR in 7, the result is (de, true) and (fr, false).
                toRet.AddRange(partCounts.Select(pair => new Tuple<CultureInfo, bool>(new CultureInfo(pair.Key), pair.Value == Items.Count)));
            }
            return toRet;
        }

        /// <summary>
        /// Recomputed under the lock on every read; SupportedCultures caches a copy of its
        /// cultures. An empty table gives an empty list.
        /// </summary>
        public List<Tuple<CultureInfo, bool>> SupportedCulturesList
        {
            get
            {
                var partCounts = new Dictionary<string, int>();
                var languageProperties = FileBasedLocalizerElement.GetLanguageProperties();
                lock (Items)
                {
                    foreach (var pair in (Items))
                    {
                        foreach (var info in languageProperties)
                        {
                            var name = info.Name;
                            // A property counts only if its name does not end in "_ref" and its
                            // value on this element is non-empty.
                            if ((name.EndsWith("_ref", StringComparison.OrdinalIgnoreCase)
                                 || string.IsNullOrEmpty((string)info.GetValue(pair.Value))) == false)
                            {
                                // The property names zh-CHT and zh-CHS, in any casing, are counted
                                // as zh-Hant and zh-Hans before they are turned into CultureInfo.
                                var nameLwr = name.ToLowerInvariant();
                                switch (nameLwr)
                                {
                                    case "zh-cht":
                                        name = "zh-Hant";
                                        break;
                                    case "zh-chs":
                                        name = "zh-Hans";
                                        break;
                                }
                                if (partCounts.ContainsKey(name))
                                {
                                    partCounts[name]++;
                                }
                                else
                                {
                                    partCounts[name] = 1;
                                }
                            }
                        }
                    }
                    // The Boolean is true only when the language's count equals Items.Count, that
                    // is, when every element is translated into it.
                    return partCounts.Select(pair => new Tuple<CultureInfo, bool>(new CultureInfo(pair.Key), pair.Value == Items.Count)).ToList();
                }
            }
        }

        private static char[] s_invChars;

        /// <summary>
        /// Union of the invalid path and file-name characters plus the directory, alternate and
        /// volume separators, with duplicates removed through a HashSet. It is built once, and the
        /// same array is handed to every caller, so changing it changes it for all.
        /// </summary>
        public static char[] InvKeyChars
        {
            get
            {
                if (s_invChars == null)
                {
                    List<char> list = new List<char>(Path.GetInvalidPathChars());
                    list.AddRange(Path.GetInvalidFileNameChars());
                    list.Add(Path.DirectorySeparatorChar);
                    list.Add(Path.AltDirectorySeparatorChar);
                    list.Add(Path.VolumeSeparatorChar);
                    s_invChars = new HashSet<char>(list).ToArray();
                }
                return s_invChars;
            }
        }

        public FileBasedLocalizerElement AddLocalizerElement(string key, string defaultValue)
        {
            // Rejects both null and empty keys with ArgumentNullException.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            var element = new FileBasedLocalizerElement { Reference = defaultValue, Default = defaultValue, Key = key };
            // Returns null when the key already exists, so callers must check the result.
            if (!AddItem(element))
                return null;
            return element;
        }

        /// <summary>
        /// Compares texts after turning CRLF and lone CR into LF, so "a\r\nb" equals "a\nb". A null
        /// value equals only another null.
        /// </summary>
        private bool WeakStringEquals(string a, string b)
        {
            if (a == null || b == null)
                return string.Equals(a, b);

            a = a.Replace("\r\n", "\n").Replace("\r", "\n");
            b = b.Replace("\r\n", "\n").Replace("\r", "\n");

            return string.Equals(a, b);
        }

        /// <summary>
        /// While this is set, each element reached by LocalizeStringInternal takes this priority.
        /// StartSetPriorityOfUsedElements sets it and StopRecordOfUsedElements clears it.
        /// </summary>
        private LocalizationPriority? m_priorityToSet = null;
        /// <summary>
        /// Starts setting the priority for all requested <see cref="FileBasedLocalizerElement"/>s
        /// </summary>
        public void StartSetPriorityOfUsedElements(LocalizationPriority priority)
        {
            this.m_priorityToSet = priority;
        }
        /// <summary>
        /// Stops the record of <see cref="FileBasedLocalizerElement"/>s
        /// </summary>
        public void StopRecordOfUsedElements()
        {
            this.m_priorityToSet = null;
        }

        private HashSet<string> m_notifiedMissingLocalizationLookup;
        /// <summary>
        /// Because of the Conditional attribute, calls to this method exist only in DEBUG builds. A
        /// null default is stored as an empty string.
        /// </summary>
        [Conditional("DEBUG")]
        private void NotifyMissingLocalization(string defValue)
        {
            if (m_notifiedMissingLocalizationLookup == null)
                m_notifiedMissingLocalizationLookup = new HashSet<string>();

            m_notifiedMissingLocalizationLookup.Add(defValue ?? string.Empty);
        }

        /// <summary>
        /// When true, the first mismatch between a stored Reference and the code default replaces
        /// both Reference and EN with the code value.
        /// </summary>
        public bool OverrideDefaultValueWithCodeValue { get; set; }
        public bool PrepareMissingGermanTranslations { get; set; }

        public string LocalizeStringInternal(string key, string defValue, bool checkDefault, bool isGenericDefaultValue, CultureInfo culture)
        {
            // Blank keys, and keys starting with LeftToLocalizeKeyPrefix, return the default
            // unchanged and create no element.
            if (string.IsNullOrWhiteSpace(key))
                return defValue;
            if (key.StartsWith(LeftToLocalizeKeyPrefix))
                return defValue;
            lock (Items)
            {
                FileBasedLocalizerElement element = null;
                // With a suffix S, the key "Save" first tries "SaveS". On a match, that key and
                // that element's Reference replace the caller's key and default for the rest of
                // the method.
                if (!string.IsNullOrEmpty(SpecializedLocalizationSuffix))
                {
                    var testKey = key + SpecializedLocalizationSuffix;
                    if (Items.TryGetValue(testKey, out element))
                    {
                        key = testKey;
                        defValue = element.Reference;
                    }
                }

                if (element == null)
                {
                    if (!Items.TryGetValue(key, out element))
                    {
                        // Missing keys are created with the default as reference, or with the key
                        // when the default is null. The parameterless-default overloads pass
                        // string.Empty, which is blank, so they return "" and create nothing.
                        var refValue = defValue ?? key;
                        if (string.IsNullOrWhiteSpace(refValue))
                            return defValue;
                        // Cannot return null here, since TryGetValue just showed the key is absent
                        // and the lock is held.
                        element = AddLocalizerElement(key, refValue);
                        if (PrepareMissingGermanTranslations)
                        {
                            element.DE = "TODO " + element.Reference;
                            element.DE_ref = element.Reference;
                        }
                    }
                }
                else if (checkDefault)
                {
                    // Short-circuit order matters here: the key is recorded only on a mismatch,
                    // and the override happens only on that first recording.
                    if (!WeakStringEquals(element.Reference, defValue) && m_diffDefaultWarnings.Add(key) && OverrideDefaultValueWithCodeValue)
                    {
                        element.Reference = defValue;
                        element.EN = defValue;
                    }
                    if (defValue != null && defValue.Contains("  "))
                    {
                        m_whiteSpaceWarnings.Add(defValue);
                    }
                }

                // Applies to elements that were found and to ones just created.
                if (this.m_priorityToSet != null)
                {
                    element.Priority = this.m_priorityToSet.Value;
                }
                // A null culture means the current thread's UI culture is used. The default and
                // the generic-default flag are passed on to the element.
                return element.GetTranslatedValue(culture ?? CurrentThread.CurrentUICulture, defValue, isGenericDefaultValue, true);
            }
        }

        public override string LocalizeString(string key, string defValue)
        {
            // The generic-default flag is true when defValue is null or empty. Every public
            // overload passes false for checkDefault.
            return LocalizeStringInternal(key, defValue, false, string.IsNullOrEmpty(defValue), null);
        }


        public override string LocalizeString(string key)
        {
            // Recorded even when the key exists. The empty default makes unknown keys return ""
            // without being added.
            m_noDefaultWarnings.Add(key);
            return LocalizeStringInternal(key, string.Empty, false, true, null);
        }

        public override string LocalizeString(CultureInfo culture, string key, string defValue)
        {
            return LocalizeStringInternal(key, defValue, false, string.IsNullOrEmpty(defValue), culture);
        }

        public override string LocalizeString(CultureInfo culture, string key)
        {
            m_noDefaultWarnings.Add(key);
            // Same as the key-only overload, but for an explicit culture.
            return LocalizeStringInternal(key, string.Empty, false, true, culture);
        }

        /// <summary>
        /// The index and the old and new values are ignored; only the property name is raised, and
        /// then the localizer is marked changed.
        /// </summary>
        private void OnModified(string propName, object indexOrId, object oldValue, object newValue)
        {
            OnPropertyChanged(propName);
            IsChanged = true;
        }

        /// <summary>
        /// Any property change on any element added through AddItem marks the whole localizer as
        /// changed.
        /// </summary>
        private void OnChildModified(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            IsChanged = true;
        }

        private bool m_isChanged;
        /// <summary>
        /// Set to true only from inside this class. Clearing it is left to outside code.
        /// </summary>
        public bool IsChanged
        {
            get { return m_isChanged; }
            set { SetAndRaisePropertyChangedIfNotEqual(ref m_isChanged, value, "IsChanged"); }
        }

        public static bool InteractiveLocalization { get; set; }

        /// <summary>
        /// Builds one 300-pixel column per culture name and one row per item in dictionary order.
        /// Each cell takes its text from the element's indexer with the culture name. The calling
        /// thread must be STA, because WPF document objects are created here.
        /// </summary>
        public void SaveAsXps(params string[] cultures)
        {
            var table = new System.Windows.Documents.Table();
            table.CellSpacing = 0;
            table.FontSize = 11;

            var languageCount = 0;
            foreach (var culture in cultures)
            {
                var col = new System.Windows.Documents.TableColumn() { Width = new System.Windows.GridLength(300, System.Windows.GridUnitType.Pixel) };
                table.Columns.Add(col);
                languageCount++;
            }

            var rowGroup = new System.Windows.Documents.TableRowGroup();

            int rowCounter = 0;
            foreach (var item in m_items)
            {
                rowCounter++;
                var row = new System.Windows.Documents.TableRow();
                var colCounter = 0;
                foreach (var language in cultures)
                {
                    colCounter++;
                    var cell = new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(item.Value[language])));
                    cell.BorderBrush = System.Windows.Media.Brushes.Black;
                    // Each cell gets left and top borders, but a right border only in the last
                    // column and a bottom border only in the last row, so shared edges are not
                    // drawn twice. With 3 cultures and 2 items, only the cell in row 2, column 3
                    // gets 1,1,1,1.
                    cell.BorderThickness = new System.Windows.Thickness(1, 1, colCounter == languageCount ? 1 : 0, rowCounter == m_items.Count ? 1 : 0);
                    cell.Padding = new System.Windows.Thickness(5);
                    row.Cells.Add(cell);
                }
                rowGroup.Rows.Add(row);
            }
            table.RowGroups.Add(rowGroup);

            var doc = new System.Windows.Documents.FlowDocument(table);
            doc.PageWidth = 650;
            // Output always goes to this fixed path. The package is closed after writing so the
            // file is complete on disk.
            var fixedDocument = new System.Windows.Xps.Packaging.XpsDocument("C:\\localizer.xps", FileAccess.ReadWrite);
            var dp = ((System.Windows.Documents.IDocumentPaginatorSource)doc).DocumentPaginator;
            var xpsDocumentWriter = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(fixedDocument);
            xpsDocumentWriter.Write(dp);
            fixedDocument.Close();
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            // Returning null is what IXmlSerializable expects from GetSchema.
            return null;
        }

        public static void CleanupLocalizerXmlFile(string inputFile, string outputFile)
        {
            using (XmlReader reader = XmlReader.Create(inputFile))
            {
                var settings = new XmlWriterSettings();
                // Output is indented and uses LF line breaks whatever the platform.
                settings.NewLineChars = "\n";
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(outputFile, settings))
                {
                    CleanupLocalizerXml(reader, writer);
                }
            }
        }

        /// <summary>
        /// Within each LocalizationTableEntry, removes any "X_ref" child that has no sibling named
        /// exactly "X". For example, an entry with FR_ref but no FR loses FR_ref, while DE_ref
        /// stays if DE exists. The suffix test ignores case, but the sibling test does not.
        /// </summary>
        public static void CleanupLocalizerXml(XmlReader reader, XmlWriter writer)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            if (doc.DocumentElement == null)
                return;

            foreach (XmlNode entry in doc.DocumentElement.ChildNodes)
            {
                if (entry.Name == "LocalizationTableEntry")
                {
                    // The children are copied to a list first, so removing nodes does not disturb
                    // the loop.
                    var children = entry.ChildNodes.Cast<XmlNode>().ToList();
                    foreach (var refNode in children.Where(n => n.Name.EndsWith("_ref", StringComparison.OrdinalIgnoreCase)))
                    {
                        var lang = refNode.Name.Substring(0, refNode.Name.Length - "_ref".Length);
                        if (children.FirstOrDefault(n => n.Name == lang) == null)
                            entry.RemoveChild(refNode);
                    }
                }
            }
            doc.Save(writer);
        }

        public void ReadXml(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            // Loads the whole root element into a document and then reads its direct children by
            // name. Names other than these three are ignored.
            doc.Load(reader);
            if (doc.DocumentElement == null)
                return;
            XmlSerializer serializer = new XmlSerializer(typeof(FileBasedLocalizerElement));

            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                switch (n.Name)
                {
                    case "Language":
                        Language = n.InnerText;
                        break;
                    case "FallbackCulture":
                        // This goes through the setter, so a value other than "en" sets IsChanged
                        // during loading.
                        FallbackCulture = n.InnerText;
                        break;
                    case "LocalizationTableEntry":
                        FileBasedLocalizerElement element;
                        try
                        {
                            // Each entry is deserialized on its own, so one bad entry is reported
                            // and skipped while the rest still load.
                            element = (FileBasedLocalizerElement)serializer.Deserialize(new StringReader(n.OuterXml));
                        }
                        catch (Exception ex)
                        {
                            ShowErrorMessageAsync(string.Format("Error on deserialization of localizer element: {0}", ex.ReasonMessage(true, false)));
                            break;
                        }
                        // With duplicate keys under any casing, the first entry is kept and the
                        // later one is reported.
                        if (!AddItem(element))
                            ShowErrorMessageAsync(string.Format("Element with key {0} was already added to dictionary!", element.Key));

                        break;
                }
            }
        }

        /// <summary>
        /// Shows an error message on another thread and returns control to the calling thread immediately
        /// </summary>
        /// <param name="msg"></param>
        private void ShowErrorMessageAsync(string msg)
        {
            // The message box runs on its own STA background thread, so the caller does not wait
            // and the thread does not keep the process alive. The dispatcher cleanup in finally
            // runs even if Show throws.
            var thread = new Thread(() =>
            {
                try
                {
                    System.Windows.MessageBox.Show(msg, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
                finally
                {
                    XThread.CleanupDispatcher(ApartmentState.STA);
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Only keys that already exist are updated; entries for unknown keys are skipped. Language
        /// and FallbackCulture are overwritten from the file. An entry that fails to deserialize
        /// throws out of this method.
        /// </summary>
        public void MergeWith(string xmlFile, params string[] languages)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFile);
            if (doc.DocumentElement == null)
                return;
            HashSet<string> langs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (languages != null)
                foreach (var l in languages)
                    if (l != null)
                        langs.Add(l);
            XmlSerializer serializer = new XmlSerializer(typeof(FileBasedLocalizerElement));

            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                switch (n.Name)
                {
                    case "Language":
                        Language = n.InnerText;
                        break;
                    case "FallbackCulture":
                        FallbackCulture = n.InnerText;
                        break;
                    case "LocalizationTableEntry":
                        var e = (FileBasedLocalizerElement)serializer.Deserialize(new StringReader(n.OuterXml));
                        FileBasedLocalizerElement element;
                        if (!Items.TryGetValue(e.Key, out element))
                            break;
                        bool add = true;
                        var missing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var propInfo in FileBasedLocalizerElement.LangPropInfos)
                        {
                            var lang = propInfo.Name;
                            // With no language list, each empty local value is filled from a
                            // non-empty incoming one at once, and existing text is never
                            // overwritten. add becomes false so the all-or-nothing copy below is
                            // skipped.
                            if (langs.Count == 0)
                            {
                                add = false;
                                if (string.IsNullOrEmpty(element.GetValue(lang)))
                                {
                                    var value = e.GetValue(lang);
                                    if (!string.IsNullOrEmpty(value))
                                        element.SetValue(lang, value);
                                }
                            }
                            else
                            {
                                // With a list, every listed language must be empty locally and
                                // non-empty in the file; a single failure cancels the whole entry.
                                if (langs.Contains(lang))
                                {
                                    if (string.IsNullOrEmpty(element.GetValue(lang)) && !string.IsNullOrEmpty(e.GetValue(lang)))
                                        missing.Add(lang);
                                    else
                                    {
                                        add = false;
                                        break;
                                    }
                                }
                            }

                        }
                        if (!add)
                            break;
                        // For example, with languages {DE, FR}, if local DE is empty and incoming
                        // DE has text but local FR is "x", nothing is copied. Listed names that
                        // are not language properties are never counted, which also blocks the
                        // copy.
                        if (missing.Count != langs.Count)
                            break;
                        foreach (var l in missing)
                        {
                            element.SetValue(l, e.GetValue(l));
                        }
                        break;
                    case "#comment":
                        break;
                    default:
                        // Comments are skipped silently; any other child name is only traced.
                        System.Diagnostics.Trace.WriteLine("unrecognized element name " + n.Name);
                        break;
                }
            }
        }

        private static string ReadExcelCellData(XmlNode cell)
        {
            // Returns the text of the cell's first Data child, or null when the cell is null, has
            // no children, or has no Data child.
            if (cell == null || !cell.HasChildNodes)
                return null;
            var data = cell.ChildNodes.OfType<XmlNode>().FirstOrDefault(n => n.Name == "Data");
            if (data == null)
                return null;
            return data.InnerText;
        }

        /// <summary>
        /// Imports one language from an Excel XML workbook, using the first worksheet's Table. Any
        /// exception, including an unknown culture name, is swallowed, so a failure part way keeps
        /// the rows already applied.
        /// </summary>
        public void ExcelMergeWith(string xmlFile, string languageKey)
        {
            try
            {
                var ci = new CultureInfo(languageKey);
                // The column header must match the culture's English name; for example, "de"
                // expects a "German" column.
                var name = ci.EnglishName;
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlFile);
                var excelBook = doc.GetElementsByTagName("Workbook").OfType<XmlNode>().FirstOrDefault();
                if (excelBook == null || !excelBook.HasChildNodes)
                    return;
                var excelWorkSheet = excelBook.ChildNodes.OfType<XmlNode>().FirstOrDefault(n => n.Name == "ss:Worksheet");
                if (excelWorkSheet == null || !excelWorkSheet.HasChildNodes)
                    return;
                var excelTable = excelWorkSheet.ChildNodes.OfType<XmlNode>().FirstOrDefault(n => n.Name == "Table");
                if (excelTable == null || !excelTable.HasChildNodes)
                    return;
                var excelRows = excelTable.ChildNodes.OfType<XmlNode>().Where(n => n.Name == "Row").ToArray();
                // A header row plus at least one data row are required.
                if (excelRows.Length < 2 || !excelRows[0].HasChildNodes)
                    return;
                var headCells = excelRows[0].ChildNodes.OfType<XmlNode>().Where(n => n.Name == "Cell").ToArray();
                int keyIndex = -1;
                int englishIndex = -1;
                int langIndex = -1;
                for (int i = 0; i < headCells.Length; i++)
                {
                    var data = ReadExcelCellData(headCells[i]);
                    // Columns are found by header text, ignoring case, and located by their
                    // position among the Cell nodes.
                    if (string.Equals(data, name, StringComparison.OrdinalIgnoreCase))
                        langIndex = i;
                    else if (string.Equals(data, "English", StringComparison.OrdinalIgnoreCase))
                        englishIndex = i;
                    else if (string.Equals(data, "Key", StringComparison.OrdinalIgnoreCase))
                        keyIndex = i;
                }
                if (langIndex == -1 || keyIndex == -1 || englishIndex == -1)
                    return;
                for (int i = 1; i < excelRows.Length; i++)
                {
                    headCells = excelRows[i].ChildNodes.OfType<XmlNode>().Where(n => n.Name == "Cell").ToArray();
                    // Rows too short to reach the language column are skipped.
                    if (headCells.Length <= langIndex)
                        continue;
                    var key = ReadExcelCellData(headCells[keyIndex]);
                    var content = ReadExcelCellData(headCells[langIndex]);
                    var englishContent = ReadExcelCellData(headCells[englishIndex]);
                    FileBasedLocalizerElement element;
                    // Only non-empty translations for keys that already exist are applied. The
                    // value goes under the two-letter language name, and the English text goes
                    // into its "_ref" property.
                    if (!string.IsNullOrEmpty(content) && !string.IsNullOrEmpty(key) && Items.TryGetValue(key, out element))
                    {
                        element.SetValue(ci.TwoLetterISOLanguageName, content);
                        element.SetValue(ci.TwoLetterISOLanguageName + "_ref", englishContent);
                    }
                }
            }
            catch
            {
            }
        }


        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Language", Language);
            writer.WriteElementString("FallbackCulture", FallbackCulture);
            XmlSerializer serializer = new XmlSerializer(typeof(FileBasedLocalizerElement));
            // Items are copied into a SortedDictionary with the default string comparer, so the
            // output order is by key. Keys differing only in case cannot both exist, so the copy
            // cannot hit a duplicate.
            foreach (var element in new SortedDictionary<string, FileBasedLocalizerElement>(Items))
            {
                // The element's Key is reset from the dictionary key, so the saved key is the one
                // used for lookups.
                element.Value.Key = element.Key;
                serializer.Serialize(writer, element.Value);
            }
        }

        #endregion

        /// <summary>
        /// Stores the position as the element's LocalizationHint only if the key exists and has no
        /// hint yet, so the first position recorded wins. Unknown keys are ignored.
        /// </summary>
        protected override void SetPositionString(string key, string position)
        {
            FileBasedLocalizerElement element;
            if (Items.TryGetValue(key, out element) && element != null && string.IsNullOrEmpty(element.LocalizationHint))
            {
                element.LocalizationHint = position;
            }
        }
    }

}
