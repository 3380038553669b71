/*
 * Mutable key/value pair. The parameterless constructor and public setters let XmlSerializer
 * create each entry and fill it from XML.
 */
namespace TordaNex.Utilities.Serialization.Xml
{
   /// <summary>Xml serializable Dictionary&lt;string, string&gt; entry (Key with Value).</summary>
   public class XmlSerializableStringDictionaryEntry
   {
      public XmlSerializableStringDictionaryEntry(string key, string value)
      {
         Key = key;
         Value = value;
      }

      public XmlSerializableStringDictionaryEntry()
      {
      }

      public string Key { get; set; }
      public string Value { get; set; }
   }
}
