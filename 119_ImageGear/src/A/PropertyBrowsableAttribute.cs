/*
 * Marks any target as browsable or not through a single flag. Equality and hashing use only that
 * flag, so any two instances with the same value compare equal. Default is the very same instance
 * as Yes.
 */
using System;

namespace A {
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class PropertyBrowsableAttribute : Attribute {

		bool browsable = true;
		public PropertyBrowsableAttribute(bool browsable) {
			this.browsable = browsable;
		}

		public static readonly PropertyBrowsableAttribute No = new PropertyBrowsableAttribute(false);

		public static readonly PropertyBrowsableAttribute Yes = new PropertyBrowsableAttribute(true);

		public static readonly PropertyBrowsableAttribute Default = Yes;

		public override bool Equals(object obj) {
			if (obj == this)
				return true;

			PropertyBrowsableAttribute other = obj as PropertyBrowsableAttribute;
			return (other != null) && other.Browsable == browsable;
		}

		public override int GetHashCode() {
			return this.browsable.GetHashCode();
		}

		public bool Browsable {
			get { return this.browsable; }
		}
	}
}
