using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace TordaNex.Utilities.Serialization.Binary
{
   /// <summary>
   /// Base class for attributes <see cref="SerAttribute"/> (marks a field for serialization) and
   /// <see cref="NoSerAttribute"/> (marks a field to be NOT serialized).
   /// </summary>
   public class SerBaseAttribute : Attribute
   {
      /// <summary>
      /// Id is written as the entry name, so it must be unique among the serialized fields of one
      /// type.
      /// </summary>
      public int Id { get; set; }
      /// <summary>
      /// Written into the field when the stream has no entry for Id.
      /// </summary>
      public object DefVal { get; set; }


      protected SerBaseAttribute(int id)
      {
         Id = id;
      }


      protected SerBaseAttribute(int id, object def)
      {
         Id = id;
         DefVal = def;
      }


      /// <returns>Id as String.</returns>
      public string IdStr
      {
         // Invariant culture keeps the name the same under every locale, since it is matched on
         // read.
         get { return Id.ToString(CultureInfo.InvariantCulture); }
      }
   }


   /// <summary>Attribute for marking an object's field to be serialized ("serialization ID attribute").</summary>
   [AttributeUsage(AttributeTargets.Field, Inherited = false), ComVisible(true)]
   public class SerAttribute : SerBaseAttribute
   {
      public SerAttribute(int id, object def)
         : base(id, def)
      {
      }


      public SerAttribute(int id)
         : base(id)
      {
      }
   }


   /// <summary>Attribute for marking an object's field to be NOT serialized ("serialization ID omission attribute").</summary>
   [AttributeUsage(AttributeTargets.Field, Inherited = false), ComVisible(true)]
   public class NoSerAttribute : Attribute
   {
      /// <summary>
      /// A field marked with neither this nor SerAttribute makes XType.By throw, so every instance
      /// field needs one of the two.
      /// </summary>
      public NoSerAttribute() {}
   }
}
