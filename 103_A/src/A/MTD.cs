using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The style an element ends with after the cascade: for each property the value of the
	/// declaration with the highest specificity; of two with the same one, the later wins.
	/// </summary>
	internal sealed class MTD : KTD
	{
		private Dictionary<string, KeyValuePair<ZAE, int>> properties = new Dictionary<string, KeyValuePair<ZAE, int>>();

		internal void Collect(string propertyName, ZAE value, int specificity)
		{
			KeyValuePair<ZAE, int> present;
			if (!this.properties.TryGetValue(propertyName, out present) || present.Value <= specificity)
			{
				this.properties[propertyName] = new KeyValuePair<ZAE, int>(value, specificity);
			}
		}

		public string L(string propertyName)
		{
			GZD value = this.K(propertyName);
			return value == null ? string.Empty : value.EB;
		}

		public GZD K(string propertyName)
		{
			KeyValuePair<ZAE, int> present;
			return this.properties.TryGetValue(propertyName, out present) ? present.Key : null;
		}
	}
}
