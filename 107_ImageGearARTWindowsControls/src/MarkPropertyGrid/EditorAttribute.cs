using System;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    /// <summary>
    /// Used to specify the <see cref="IPropertyEditor"/> for a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal sealed class EditorAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditorAttribute"/> class.
        /// </summary>
        /// <param name="typeName">Name of type containing IPropertyEditor implementation.</param>
        public EditorAttribute(string typeName)
        {
            // An empty name is rejected too, but it is still reported as ArgumentNullException.
            if( string.IsNullOrEmpty( typeName ) )
            {
                throw new ArgumentNullException( "typeName" );
            }

            EditorTypeName = typeName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorAttribute"/> class.
        /// </summary>
        /// <param name="type">Type containing IPropertyEditor implementation.</param>
        public EditorAttribute( Type type )
        {
            if( type == null )
            {
                throw new ArgumentNullException( "type" );
            }

            // Uses the assembly-qualified name. A string-built attribute equals this one only when
            // it carries exactly that full name.
            this.EditorTypeName = type.AssemblyQualifiedName;
        }

        /// <summary>
        /// Name of type containing <see cref="IPropertyEditor"/> implementation.
        /// </summary>
        public string EditorTypeName{ get; private set; }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/>, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to this
        /// instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals( object obj )
        {
            if(obj == this)
            {
                return true;
            }

            EditorAttribute editorAttribute = obj as EditorAttribute;
            // String == is an ordinal, case-sensitive comparison, so names differing only in case
            // are not equal.
            return ( editorAttribute != null ) && ( editorAttribute.EditorTypeName == EditorTypeName );
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
