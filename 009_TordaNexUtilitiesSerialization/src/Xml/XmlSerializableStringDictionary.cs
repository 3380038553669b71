/*
 * Wraps a Dictionary<string, string> in the shape XmlSerializer expects of a collection:
 * IEnumerable plus a public Add(object). Serializing enumerates copies of the pairs as entry
 * objects. Deserializing adds the entries back one by one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TordaNex.Utilities.Serialization.Xml
{
   /// <summary>Xml serializable Dictionary&lt;string, string&gt;.</summary>
   public class XmlSerializableStringDictionary : IEnumerable
   {
      /// <summary>
      /// Throws InvalidCastException for any non-entry object, and ArgumentException for a
      /// duplicate key.
      /// </summary>
      public void Add(object o)
      {
         Add((XmlSerializableStringDictionaryEntry)o);
      }


      /// <summary>
      /// Yields fresh entry objects, so editing one does not change the dictionary.
      /// </summary>
      public IEnumerator<XmlSerializableStringDictionaryEntry> GetEnumerator()
      {
         return 
            (from p in m_dict
             select new XmlSerializableStringDictionaryEntry(p.Key, p.Value)
            ).GetEnumerator();
      }


      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }


      public void Add(XmlSerializableStringDictionaryEntry item)
      {
         m_dict.Add(item.Key, item.Value);
      }


      public void Clear()
      {
         m_dict.Clear();
      }


      public bool Contains(KeyValuePair<string, string> item)
      {
         return ((ICollection<KeyValuePair<string,string>>)m_dict).Contains(item);
      }


      public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
      {
         ((ICollection<KeyValuePair<string, string>>)m_dict).CopyTo(array, arrayIndex);
      }


      public bool Remove(KeyValuePair<string, string> item)
      {
         return ((ICollection<KeyValuePair<string, string>>)m_dict).Remove(item);
      }


      public int Count
      {
         get { return m_dict.Count; }
      }


      public bool ContainsKey(string key)
      {
         return m_dict.ContainsKey(key);
      }


      /// <summary>
      /// Throws on a duplicate key, unlike the indexer setter, which overwrites.
      /// </summary>
      public void Add(string key, string value)
      {
         m_dict.Add(key, value);
      }


      public bool Remove(string key)
      {
         return m_dict.Remove(key);
      }


      public bool TryGetValue(string key, out string value)
      {
         return m_dict.TryGetValue(key, out value);
      }


      public string this[string key]
      {
         get
         {
            string value;
            // A missing key reads as null instead of throwing KeyNotFoundException.
            return m_dict.TryGetValue(key, out value) ? value : null;
         }

         set
         {
            m_dict[key] = value;
         }
      }

      readonly Dictionary<string, string> m_dict = new Dictionary<string, string>();
   }
}
