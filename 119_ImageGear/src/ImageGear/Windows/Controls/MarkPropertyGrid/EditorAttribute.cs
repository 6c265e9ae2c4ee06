using System;
using System.ComponentModel;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    /// <summary>
    /// Metadata class that sets particular type editor for class property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal sealed class EditorAttribute : Attribute {
        #region Structors

        /// <summary>
        /// Constructor that sets type of editor used for particular class property
        /// </summary>
        /// <param name="typeName">Type name qualified with namespace</param>
        public EditorAttribute(string typeName) {
            // An empty string is also rejected, although the exception type names only null.
            if (string.IsNullOrEmpty(typeName)) {
                throw new ArgumentNullException("typeName");
            }

            EditorTypeName = typeName;
        }

        /// <summary>
        /// Constructor that sets type of editor used for particular class property
        /// </summary>
        /// <param name="type">Type object</param>
        public EditorAttribute(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            // The assembly qualified name lets the editor type be resolved later from its name
            // alone, and lets Equals compare it with names passed as strings.
            EditorTypeName = type.AssemblyQualifiedName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of editor type
        /// </summary>
        public string EditorTypeName {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks whether input object is the same as current instance
        /// </summary>
        /// <param name="obj">The object to compare with the current instance</param>
        /// <returns>Returns <see langword="true"/> if input object is the same as current one, otherwise returns <see langword="false"/></returns>
        public override bool Equals(object obj) {
            // Check for the same instance.
            if (obj == this) {
                return true;
            }

            EditorAttribute attr = obj as EditorAttribute;
            if (attr != null) {
                // Equality rests only on the editor type name, using ordinal string comparison.
                return attr.EditorTypeName == EditorTypeName;
            }

            return false;
        }

        /// <summary>
        /// Retrieves hash code for the current Attribute instance
        /// </summary>
        /// <returns>A 32-bit signed Int</returns>
        public override int GetHashCode() {
            // The base hash does not come from EditorTypeName, so equal instances may hash
            // differently; keep this in mind before using the attribute as a dictionary key.
            return base.GetHashCode();
        }
        #endregion
    }
}
