using System.Collections.Generic;
using System.Xml;

namespace A
{
	/// <summary>
	/// Member data attached to an element (Helpers under another version's names: CreateHelpers is
	/// B and FetchFrom C, as HQC calls them; the node is the page's root XmlElement).
	/// </summary>
	internal class IGD
	{
		/// <summary>
		/// The constructor is private, so instances come only from B, which attaches
		/// each one to its node.
		/// </summary>
		private IGD()
		{
		}

		public List<HQC> ZOrders { get; set; }

		/// <summary>
		/// Fetch the Helpers instance attached to the node, creating and attaching one if needed.
		/// </summary>
		/// <param name="node">The node to attach the Helpers instance to.</param>
		/// <returns>Helpers instance</returns>
		public static IGD B(XmlElement node)
		{
			// A node that is not a JSD cannot carry helpers, so null is returned and nothing is
			// created.
			JSD te = node as JSD;
			if (te == null)
			{
				return null;
			}

			// If CQ already holds some other object that is not an IGD, it is replaced here.
			IGD helpers = te.CQ as IGD;
			if (helpers == null)
			{
				helpers = new IGD();
				te.CQ = helpers;
			}
			return helpers;
		}

		/// <summary>
		/// Recover Helpers instance.
		/// </summary>
		/// <param name="node">node to retrieve Helpers instance from.</param>
		/// <returns>The attached Helpers instance, or null.</returns>
		public static IGD C(XmlElement node)
		{
			JSD te = node as JSD;
			if (te != null)
			{
				// C never creates or attaches anything; it returns null when no IGD
				// instance is present.
				return te.CQ as IGD;
			}
			return null;
		}
	}
}
