/*
 * Copies XPS core document properties between a PackageProperties object and an ImageGear metadata
 * tree. Reflection reaches each property by the name held in a table entry. Entries in A drive
 * reading, and leaves in the tree drive writing.
 */
using System;

namespace A
{
   class ImGearPackagePropertiesTagTable : WDF
   {
      public ImGearPackagePropertiesTagTable() : base()
      {
      }

      public void getFromPackageProperties( System.IO.Packaging.PackageProperties properties, ImageGear.Core.ImGearMetadataTree tree )
      {
         Type packageProperties = typeof( System.IO.Packaging.PackageProperties );
         foreach ( VDF tagInfo in this.A )
         {
            if ( tagInfo.H == ImageGear.Formats.ImGearMetadataFormats.XPS )
            {
               object value = null;

               // A name with no matching public property leaves value null, and that null becomes
               // an empty string below. So every XPS entry yields a leaf.
               System.Reflection.PropertyInfo propInfo = packageProperties.GetProperty( tagInfo.J );
               if ( propInfo != null )
               {
                  value = propInfo.GetValue( properties, null );
               }

               if ( value == null )
                  value = "";

               ImageGear.Formats.ImGearNativeDataTypes type = I( value );

               tree.Children.Add( new ImageGear.Core.ImGearMetadataLeaf( tagInfo.H, tagInfo.K, value, type, tagInfo.I ) );
            }
         }
      }

      public void setToPackageProperties( ImageGear.Core.ImGearMetadataTree tree, System.IO.Packaging.PackageProperties properties )
      {
         Type packageProperties = typeof( System.IO.Packaging.PackageProperties );

         foreach ( ImageGear.Core.ImGearMetadataLeaf leaf in tree.Children )
         {
            if ( leaf.Format == ImageGear.Formats.ImGearMetadataFormats.XPS )
            {
               VDF tagInfo = H( "", leaf.Format, leaf.Tag );
               if ( tagInfo != null )
               {
                  Object value = leaf.Data;
                  // Empty strings are skipped, so the placeholders made for null or missing
                  // properties on reading are not written back.
                  if ( value is string && ( (string)value ) == "" )
                     continue;

                  System.Reflection.PropertyInfo propInfo = packageProperties.GetProperty( tagInfo.J );
                  // SetValue does no type conversion, so the leaf's Data must already match the
                  // property's type.
                  if ( propInfo != null )
                     propInfo.SetValue( properties, value, null );
               }
            }
         }
      }
   }
}
