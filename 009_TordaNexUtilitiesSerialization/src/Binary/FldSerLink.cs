/*
 * Pairs a serialized field's integer id with its type, value and default, built either from a
 * SerializationEntry read back during deserialization or from a FieldInfo that carries the
 * inclusion attribute. FldSerLinks gathers these links by id. Building it from a sequence of field
 * links rejects duplicate ids and runs a debug-only check on each field's type. TryGetFieldValue
 * reads the stored values back. Nil is a sentinel object kept apart from a real null value.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;

namespace TordaNex.Utilities.Serialization.Binary
{
   /// <summary>
   /// Wraps a class' field with the <see cref="SerAttribute" />={ID} with a <see cref="SerializationEntry" />
   /// named "{ID}", which is auto-version-serialized (Vts). This assumes that the whole object is Vts.
   /// </summary>
   public struct FldSerLink
   {
      //--------------------------------------------------------------------
      // from serialization to memory

      public FldSerLink(SerializationEntry entry) : this()
      {
         Entry = entry;
         // The entry name must parse as an Int32, so the "version" entry has to be skipped before
         // this point, as GetLinks does. Any parse failure (non-numeric text or overflow) is
         // rethrown as an ArgumentException for "entry".
         try                                    { Id = int.Parse(entry.Name); }
         catch (Exception ex)                   { throw new ArgumentException("Entry name " + entry.Name + " of can not be converted to Int32!", "entry", ex); }
         // Fld stays null on this path, so FldName works only on links built from a field.
         Type = entry.ObjectType;
         Value = entry.Value;
      }


      //--------------------------------------------------------------------
      // from field to memory
      public FldSerLink(FieldInfo fld, object obj, Type inclAttrType, bool initValue) : this()
      {
         Fld = fld;
         // The field must carry exactly one attribute of inclAttrType that is a SerAttribute. With
         // none, attr is null and reading Id throws. With two or more, SingleOrDefault throws.
         SerAttribute attr = fld.Attr<SerAttribute>(inclAttrType);
         Id = attr.Id;
         DefValue = attr.DefVal;
         Type = fld.FieldType;
         // With initValue false, Value stays null, which suits a per-type template that belongs to
         // no instance.
         Value = initValue ? Fld.GetValue(obj) : null;
      }


      /// <summary>the ID as Int32 and the corresponding FieldInfo</summary>
      public SerializationEntry Entry;

      public FieldInfo Fld;
      public int Id;
      public object DefValue;
      public Type Type;
      public object Value;
      /// <summary>
      /// Compared by reference, so a missing id can be told apart from a stored null.
      /// DeserializeVts then falls back to DefValue.
      /// </summary>
      public static readonly object Nil = new object();


      public string FldName
      {
         get
         {
            // A field m_x declared in Ns.Cls gives "Ns.Cls.m_x".
            return Fld.DeclaringType?.ToString() + "." + Fld.Name;
         }
      }
   }


   /// <summary>Lookup class for class' fields with serialization attributes and appropriate <see cref="FldSerLink" />s.</summary>
   public class FldSerLinks : System.Collections.Generic.Dictionary<int, FldSerLink>
   {
      /// <summary>
      /// Filled by GetLinks from the "version" entry; stays 0 when no such entry exists.
      /// </summary>
      public int Version;


      public FldSerLinks() {}


      public FldSerLinks(System.Collections.Generic.IEnumerable<FldSerLink> links) : this()
      {
         foreach (FldSerLink serLink in links)
         {
            string fldName = serLink.FldName;

            FldSerLink foundLink;
            // A repeated id fails an assertion in debug builds and throws in every build.
            if (TryGetValue(serLink.Id, out foundLink))
            {
               Debug.Assert(false, "The id " + serLink.Id + " is not unique it is assigned to " + fldName + " and " + foundLink.FldName);
               throw new Exception("The id " + serLink.Id + " is not unique it is assigned to " + fldName + " and " + foundLink.FldName);
            }

            // Reads serLink.Fld, so this constructor needs links built from fields.
            System.Type fType = serLink.Fld.FieldType;
            // For Foo[] only Foo is checked. For List<Foo> both List<> and Foo are checked. Only
            // the top-level generic arguments are checked, so for List<List<Foo>> the inner Foo is
            // never checked on its own.
            System.Type elemType = fType.HasElementType ? fType.GetElementType() : null;
            if (elemType != null)
            {
               CheckType(fldName, elemType);
            }
            else if (fType.IsGenericType)
            {
               CheckType(fldName, fType.GetGenericTypeDefinition());
               foreach (System.Type at in fType.GetGenericArguments())
                  CheckType(fldName, at);
            }
            else
               CheckType(fldName, fType);

            Add(serLink.Id, serLink);
         }
      }


      void CheckType(string fldName, System.Type fieldType)
      {
         // Types whose name contains "MatrixPosition" skip the check entirely.
         if (fieldType.Name.Contains("MatrixPosition"))
            return;

         // A substring match anywhere in the namespace is enough. Enums are exempt. The check only
         // asserts, so a release build never stops here.
         if (!string.IsNullOrEmpty(fieldType.Namespace) &&
             Array.Exists(new[] { "Ec", "TordaNex", "Prun", "ProofRunner" }, nsPart => -1 != fieldType.Namespace.IndexOf(nsPart)) &&
             !fieldType.IsEnum
            )
         {
            if (!XType.IsAssignableTo(fieldType, typeof(ISerializable)))
               Debug.Assert(false,
                  "The type of " + fldName + " is not ISerializable it is  " + fieldType);
         }
      }


      /// <summary>
      /// A duplicate id throws the plain Dictionary ArgumentException, without the uniqueness
      /// message above.
      /// </summary>
      public void Add(FldSerLink link)
      {
         Add(link.Id, link);
      }


      /// <summary>
      /// Returns true for a present key even when its stored Value is null.
      /// </summary>
      public bool TryGetFieldValue(int key, out object o)
      {
         FldSerLink link;
         if (TryGetValue(key, out link))
         {
            o = link.Value;
            return true;
         }
         o = null;
         return false;
      }


      public bool TryGetFieldValue<T>(int key, out T o)
      {
         FldSerLink link;
         if (TryGetValue(key, out link))
         {
            object v = link.Value;
            // `is` is false for null and for a value of another type (a boxed int when T is long),
            // so such a key yields false and default(T).
            if (v is T)
            {
               o = (T)v;
               return true;
            }
         }

         o = default(T);
         return false;
      }
   }
}
