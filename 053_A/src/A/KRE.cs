namespace A {
   /// <summary>
   /// The accessor of the module's string table (StringTable) under the name the renderers and
   /// helpers read it by. The table is not decoded in this build, so an entry is known only by its
   /// number, which is what B returns.
   /// </summary>
   internal static class KRE {
      internal static string B (int offset) {
         return StringTable.Get (offset);
      }
   }
}
