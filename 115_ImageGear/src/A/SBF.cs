/*
 * Holds four decimal values exposed as X, Y, Width and Height, each stored exactly as set with no
 * check, so negative or zero sizes pass through unchanged.
 */
namespace A
{
   using System.ComponentModel;

   /// <summary>
   /// The attribute only hides the class from editor member lists; code in its assembly can still
   /// use it.
   /// </summary>
   [
   EditorBrowsable(EditorBrowsableState.Never),
   ]
   internal class SBF
   {
      private decimal x;
      private decimal y;
      /// <summary>
      /// No member links Width or Height to X or Y.
      /// </summary>
      private decimal width;
      private decimal height;

      public decimal X 
      { 
         get
         { 
            return this.x;
         }
         set
         { 
            x = value;
         }
      }
      public decimal Y 
      { 
         get
         { 
            return this.y;
         }
         set
         { 
            y = value;
         }
      }
      public decimal Width 
      { 
         get
         { 
            return this.width;
         }
         set
         { 
            width = value;
         }
      }
      public decimal Height 
      { 
         get
         { 
            return this.height;
         }
         set
         { 
            height = value;
         }
      }
   }
}
