/*
 * Tests FileBasedLocalizer on a small XML table written to a temporary file per test. It covers
 * lookups in the table's language and through the fallback culture, outdated translations and keys
 * added on first use. It also covers XML serialization round trips, an element's reference columns
 * and property names raised under a Turkish culture. The last test checks XLocalization.Loc
 * without a localizer and the ReasonMessage extension on exceptions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TordaNex.Utilities.Localization;
using Xunit;

namespace TordaNex.Tests.Localization
{
    public class FileBasedLocalizerTests : IDisposable
    {
        /// <summary>
        /// Each entry holds the English text, the German text and, in de_ref, the English text that
        /// the German was made from. Greeting's de_ref matches its English text; Bye's does not.
        /// </summary>
        private const string Table =
            "<Localization><Language>en</Language><FallbackCulture>de</FallbackCulture>" +
            "<LocalizationTableEntry Key=\"Greeting\" Priority=\"Standard\"><en>Hello</en><de>Hallo</de><de_ref>Hello</de_ref></LocalizationTableEntry>" +
            "<LocalizationTableEntry Key=\"Bye\"><en>Goodbye</en><de>Tschüss</de><de_ref>Bye</de_ref></LocalizationTableEntry>" +
            "</Localization>";

        private readonly string m_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public FileBasedLocalizerTests()
        {
            File.WriteAllText(m_path, Table);
            // The table's language is already the UI language, so loading it switches nothing:
            // a switch re-localizes WPF elements, and Mono has no PresentationCore.
            Localizer.CurrentThread.CurrentUICulture = new CultureInfo("en");
        }

        public void Dispose() => File.Delete(m_path);

        [Fact]
        public void ATableFileAnswersKeysInTwoLanguages()
        {
            var localizer = FileBasedLocalizer.Create(m_path);

            Assert.Equal("Hello", localizer.LocalizeString(new CultureInfo("en"), "Greeting", "Hello"));
            // de-AT has no column of its own and is answered from de.
            Assert.Equal("Hallo", localizer.LocalizeString(new CultureInfo("de-AT"), "Greeting", "Hello"));
        }

        [Fact]
        public void AnOutdatedTranslationFallsBackAndAnUnknownKeyIsAddedWithItsDefault()
        {
            var localizer = FileBasedLocalizer.Create(m_path);

            // de_ref "Bye" no longer matches the reference "Goodbye".
            Assert.Equal("Goodbye", localizer.LocalizeString(new CultureInfo("de"), "Bye", "Goodbye"));

            // An unknown key returns its default and is added to Items, which marks the localizer
            // as changed.
            Assert.Equal("Later", localizer.LocalizeString(new CultureInfo("de"), "SeeYou", "Later"));
            Assert.Equal("Later", localizer.Items["SeeYou"].Reference);
            Assert.True(localizer.IsChanged);
        }

        [Fact]
        public void WriteXmlThenReadXmlKeepsLanguageAndFallbackCulture()
        {
            var serializer = new XmlSerializer(typeof(FileBasedLocalizer));
            var localizer = FileBasedLocalizer.Create(m_path);
            // This differs from the file's de, so the round trip must carry the new value.
            localizer.FallbackCulture = "fr";
            var text = new StringWriter();
            serializer.Serialize(text, localizer);

            var copy = (FileBasedLocalizer)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal("fr", copy.FallbackCulture);
            Assert.Equal("en", copy.Language);
            Assert.Equal("Hallo", copy.Items["Greeting"].GetTranslatedValue("de"));
        }

        [Fact]
        public void ReferenceColumnsReadBackAndTheEnglishReferenceGetsNoReferenceOfItsOwn()
        {
            var element = FileBasedLocalizer.Create(m_path).Items["Greeting"];

            // The column lookup ignores case, so DE_ref reads the de_ref column.
            Assert.Equal("Hello", element["DE_ref"]);

            element.Reference = "Hi";
            Assert.Equal("Hi", element.Reference);
            // The reference column has no reference of its own, so ref_ref stays empty.
            Assert.Equal("", element["ref_ref"]);
        }

        [Fact]
        public void ValidityEventsNameTheLanguagePropertyUnderATurkishCulture()
        {
            var element = new FileBasedLocalizerElement { Default = "Hello" };
            var raised = new System.Collections.Generic.List<string>();
            element.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            var culture = CultureInfo.CurrentCulture;
            // Under tr-TR, culture-sensitive upper-casing turns i into the dotted İ. Getting
            // IT_valid therefore shows the name is built without the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                element["it"] = "Ciao";
            }
            finally
            {
                // Restored in finally so the Turkish culture does not leak into other tests.
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Contains("IT_valid", raised);
        }

        [Fact]
        public void LocFallsBackToTheDefaultWithoutALocalizerAndReasonMessageJoinsInnerMessages()
        {
            Localizer.Current = null;
            Assert.Equal("Ok", XLocalization.Loc("Ok", "OkKey"));

            var e = new InvalidOperationException("outer", new ArgumentException("inner"));
            Assert.Equal("outer", e.ReasonMessage());
            // With these arguments, the inner exception's message is appended on a new line.
            Assert.Equal("outer" + Environment.NewLine + "inner", e.ReasonMessage(true, false));
        }
    }
}
