using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace TordaNex.Utilities.Serialization.Binary
{
   /// <summary>Extensions for .NET's SerializationInfo providing serialization of a class' fields.</summary>
   public static partial class XSerializationInfo
   {
      /// <summary>
      /// By throws if any instance field, private ones included, lacks both attributes.
      /// </summary>
      static FldSerLinks SerFldsFromObj(object srcObj, Type inclAttrType, Type exclAttrType, bool initValue)
      {
         return
            new FldSerLinks(
               from fld in
                  XType.NoCachedDlgt(srcObj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).
                     By(inclAttrType, exclAttrType).ToArray()
               select new FldSerLink(fld, srcObj, inclAttrType, initValue)
            );
      }


      /// <summary>Links are cached per runtime type and attribute types.</summary>
      static readonly Dictionary<Tuple<Type, Type, Type>, FldSerLinks> g_serLinksLookup = new Dictionary<Tuple<Type, Type, Type>, FldSerLinks>();


      static IDictionary<int, FldSerLink> SerFldsTemplateFromObjType(object srcObj, Type includeAttrType, Type excludeAttrType)
      {
         var key = Tuple.Create(srcObj.GetType(), includeAttrType, excludeAttrType);

         FldSerLinks links;
         // The lock makes concurrent first use of a type build and add the entry only once.
         lock (g_serLinksLookup) {
            if (!g_serLinksLookup.TryGetValue(key, out links)) {
               links = SerFldsFromObj(srcObj, includeAttrType, excludeAttrType, false);
               g_serLinksLookup.Add(key, links);
            }
         }

         return links;
      }




      //------------------------------------------------------------------------
      #region version tolerant serialization/deserialization (Vts)

      // Version tolerant (Vts) serialization === serializing a class' fields only if the serialized entry exists.
      // (Saves space by only storing the fields wich are supposed to be serialized as in the dictionary in 'srcObj.SerFldsTemplate()').
      // The providers of the serialized values MUST use our versiom free (Vf) functions like "public static GenSerEntry(this ISerializable me(providingclass)".
      // All these providers must provide VeTo serialization themselves.


      /// <summary>
      /// Adds the fields as determined by SerFldsFromObj() as key-value-pairs, where the key is the index into the 'fields array'
      /// and the value is those field's value.
      /// </summary>
      public static void SerializeVts(this SerializationInfo me, StreamingContext context, object srcObj, int version)
      {
         SerializeVts(me, context, srcObj, version, typeof(SerAttribute), typeof(NoSerAttribute));
      }


      public static void SerializeVts(this SerializationInfo me, StreamingContext context, object srcObj, int version, Type includeAttrType, Type excludeAttrType)
      {
         // store version number so that we can handle different versions during DE-Serialization
         me.AddValue("version", version);

         IDictionary<int, FldSerLink> fldsSerTemplate = SerFldsTemplateFromObjType(srcObj, includeAttrType, excludeAttrType);

         foreach (KeyValuePair<int, FldSerLink> serLink in fldsSerTemplate)
            me.AddValue(serLink.Key.ToString(CultureInfo.InvariantCulture), serLink.Value.Fld.GetValue(srcObj));
      }




      public static FldSerLinks DeserializeVts(this SerializationInfo me, StreamingContext context, object trgObj)
      {
         return DeserializeVts(me, context, trgObj, DefaultFieldValueExtractor);
      }


      public static Func<int, FldSerLinks, object> DefaultFieldValueExtractor { get; } = DefaultExtractFieldValue;


      public static FldSerLinks DeserializeVts(this SerializationInfo me, StreamingContext context, object trgObj, Func<int, FldSerLinks, object> fieldValueExtractor)
      {
         return DeserializeVts(me, context, trgObj, fieldValueExtractor, typeof(SerAttribute), typeof(NoSerAttribute));
      }


      public static FldSerLinks DeserializeVts<T>(
         this SerializationInfo me, StreamingContext context, T trgObj, Func<int, FldSerLinks, object> fieldValueExtractor, Type includeAttrType, Type excludeAttrType) 
         where T : class
      {
         // Reads every entry, so the stream must hold only "version" and integer names, and
         // Version must be an Int32.
         FldSerLinks fldSerLinks = GetLinks(me);
         IDictionary<int, FldSerLink> serFldsTmpl = SerFldsTemplateFromObjType(trgObj, includeAttrType, excludeAttrType);
         foreach (KeyValuePair<int, FldSerLink> fldTmpl in serFldsTmpl)
         {
            object value = fieldValueExtractor(fldTmpl.Key, fldSerLinks);

            // Nil marks a field absent from the stream; its SerAttribute default is used, null if
            // none was given.
            if (value == FldSerLink.Nil)
               value = fldTmpl.Value.DefValue;

            // SetValue throws if the value, such as a default given with another type, does not
            // fit the field.
            fldTmpl.Value.Fld.SetValue(trgObj, value);
         }

         var sercontext = context.Context as SerContext;
         // Read entries are returned only on request through SerContext, so callers can handle
         // fields the current type no longer has.
         return sercontext != null && sercontext.KeepSerItems ? fldSerLinks : null;
      }


      /// <summary>struct-specific overload</summary>
      public static FldSerLinks DeserializeVts<T>(this SerializationInfo me, StreamingContext context, ref T trgObj) where T : struct
      {
         return DeserializeVts(me, context, ref trgObj, DefaultFieldValueExtractor);
      }


      /// <summary>struct-specific overload</summary>
      public static FldSerLinks DeserializeVts<T>(this SerializationInfo me, StreamingContext context, ref T trgObj, Func<int, FldSerLinks, object> fieldValueExtractor) where T : struct
      {
         return DeserializeVts(me, context, ref trgObj, fieldValueExtractor, typeof(SerAttribute), typeof(NoSerAttribute));
      }


      /// <summary>struct-specific overload: the fields are set on a boxed copy, which is written back to trgObj.</summary>
      public static FldSerLinks DeserializeVts<T>(
         this SerializationInfo me, StreamingContext context, ref T trgObj, Func<int, FldSerLinks, object> fieldValueExtractor, Type includeAttrType, Type excludeAttrType)
         where T : struct
      {
         object boxed = trgObj;
         FldSerLinks fldSerLinks = DeserializeVts(me, context, boxed, fieldValueExtractor, includeAttrType, excludeAttrType);
         trgObj = (T)boxed;
         return fldSerLinks;
      }
      #endregion




      // Is the default instance of the extractor.
      static object DefaultExtractFieldValue(int fieldId, FldSerLinks fldSerLinks)
      {
         FldSerLink link;
         // Gives Nil instead of null so that a stored null is kept rather than replaced by the
         // default.
         return fldSerLinks.TryGetValue(fieldId, out link) ? link.Value : FldSerLink.Nil;
      }




      //--------
      // frontline provider for all helper funcs.


      public static T Get<T>(this SerializationInfo me, string name)
      {
         return (T)me.GetValue(name, typeof(T));
      }




      // For those who don't like SerEntryEnumerator's funky API (we don't have to "get the value 'readState.Current' to advance ('readState.MoveNext()') we have our own version here)
      public static IEnumerable<SerializationEntry> ToSeq(this SerializationInfo me)
      {
         // MoveNext must come before each Current; this loop keeps that order.
         for (SerializationInfoEnumerator serEntryEnumerator = me.GetEnumerator();  serEntryEnumerator.MoveNext();  )
            yield return serEntryEnumerator.Current;
      }




      public static List<SerializationEntry> ToLst(this SerializationInfo me)
      {
         var read = new List<SerializationEntry>();
         for (SerializationInfoEnumerator readState = me.GetEnumerator();  readState.MoveNext();  )
            read.Add(readState.Current);

         return read;
      }




      public static IDictionary<string, SerializationEntry> GetSerEntries(this SerializationInfo me)
      {
         var entryDict = new SortedDictionary<string, SerializationEntry>();
         for (SerializationInfoEnumerator serReadEnumerator = me.GetEnumerator();  serReadEnumerator.MoveNext();  ) {
            SerializationEntry serEntry = serReadEnumerator.Current;
            // A SortedDictionary orders entries by name as strings, so "10" sorts before "2".
            entryDict.Add(serEntry.Name, serEntry);
         }

         return entryDict;
      }




      /// <summary>
      /// Parse the info in context, enumerate through all 'serialization entrys' and construct a corresponding list of <see cref="FldSerLink"/>s.
      /// Key is <see cref="SerAttribute"/>'s id and values are the corresponding links to the fields and field types etc.
      /// 
      /// NOTE: This is assuming Vf serialization (no versioning)!!!
      /// </summary>
      public static FldSerLinks GetLinks(this SerializationInfo me)
      {
         var links = new FldSerLinks();
         for (SerializationInfoEnumerator serReadEnumerator = me.GetEnumerator(); serReadEnumerator.MoveNext(); ) {
            SerializationEntry serEntry = serReadEnumerator.Current;

            // The version entry is kept aside; every other name must parse as an Int32.
            if (serEntry.Name == "version")
               links.Version = (int)serEntry.Value;
            else
               links.Add(new FldSerLink(serEntry));
         }

         return links;
      }
   }
}
