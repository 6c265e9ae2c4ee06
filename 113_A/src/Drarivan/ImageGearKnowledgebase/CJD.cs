using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Vml;


namespace Drarivan.ImageGearKnowledgebase {
	/// <summary>
	/// Maintains a collection of shapetypes
	/// </summary>
	internal class CJD {
		private Dictionary<string, Shapetype> shapetypes;

		public CJD() {
			this.shapetypes = new Dictionary<string, Shapetype>();
		}

		/// <summary>
		/// Looks for shapetype elements within the specified element, and
		/// adds them to the shapetype collection
		/// </summary>
		public void B(OpenXmlElement element) {
			foreach (OpenXmlElement child in element.Elements()) {
				Shapetype shapetype = (child as Shapetype);
				if (shapetype != null) {
					D(shapetype);
				}
			}
		}

		/// <summary>
		/// Returns the shapetype element with the specified id, or null
		/// if it is not present in the collection.
		/// </summary>
		public Shapetype C(string id) {
			// A null or empty id returns null. A single leading '#' is removed, so "#x" and "x"
			// find the same template.
			if (!String.IsNullOrEmpty(id)) {
				if (id[0] == '#') {
					id = id.Substring(1);
				}
				if (this.shapetypes.ContainsKey(id)) {
					return this.shapetypes[id];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the shapetype element specified by the given element's type attribute, or null
		/// if it is not present in the collection.
		/// </summary>
		public Shapetype C(OpenXmlElement element) {
			// The value of the element's type attribute is looked up through the id overload,
			// which accepts a leading '#'.
			string type = (string)ZZC.A(element, WLD.B(24704));
			return this.C(type);
		}

		/// <summary>
		/// Adds the specified shapetype to the collection if it has an id.
		/// </summary>
		public bool D(Shapetype shapetype) {
			if (shapetype != null) {
				string id = (string)(shapetype.Id);
				// A shapetype with no id is ignored and false is returned.
				if (!String.IsNullOrEmpty(id)) {
					this.shapetypes[id] = shapetype;
					return true;
				}
			}
			return false;
		}

		public void E() {
			this.shapetypes.Clear();
		}
	}
}
