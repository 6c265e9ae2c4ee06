namespace A {
   /// <summary>
   /// The accessor of the module's string table. The table is encrypted and its resource is not
   /// part of this build, so an entry is known only by its number, which is what B returns.
   /// </summary>
   internal static class AEF {
      internal static string B (int offset) {
         return offset.ToString (System.Globalization.CultureInfo.InvariantCulture);
      }
   }
}
