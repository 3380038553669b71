namespace TordaNex.Utilities.Serialization.Binary
{
   /// <summary>
   /// For any custom behavior during VTS serialization. Hand over an instance of this via 'StreamingContext.Context'.
   /// </summary>
   public sealed class SerContext
   {
      public bool KeepSerItems { get; set; }

      public object Tag { get; set; }
   }
}
