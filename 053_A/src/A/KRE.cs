namespace A {
   /// <summary>
   /// The module's text table (StringTable), as the renderers and helpers read it.
   /// </summary>
   internal class KRE : StringTable {
      internal static string B (int offset) {
         return Get (offset);
      }
   }
}
