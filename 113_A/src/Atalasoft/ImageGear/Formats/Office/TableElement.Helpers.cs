using System.Collections.Generic;

namespace Atalasoft.ImageGear.Formats.Office
{
	/// <summary>
	/// Member data attached to an element.
	/// </summary>
	internal class Helpers
	{
		/// <summary>
		/// The constructor is private, so instances come only from CreateHelpers, which attaches
		/// each one to its node.
		/// </summary>
		private Helpers()
		{
		}

		public List<HQC> ZOrders { get; set; }

		/// <summary>
		/// Fetch the Helpers instance attached to the node, creating and attaching one if needed.
		/// </summary>
		/// <param name="node">The node to attach the Helpers instance to.</param>
		/// <returns>Helpers instance</returns>
		public static Helpers CreateHelpers(WHE node)
		{
			// A node that is not a JSD cannot carry helpers, so null is returned and nothing is
			// created.
			JSD te = node as JSD;
			if (te == null)
			{
				return null;
			}

			// If CQ already holds some other object that is not a Helpers, it is replaced here.
			Helpers helpers = te.CQ as Helpers;
			if (helpers == null)
			{
				helpers = new Helpers();
				te.CQ = helpers;
			}
			return helpers;
		}

		/// <summary>
		/// Recover Helpers instance.
		/// </summary>
		/// <param name="node">node to retrieve Helpers instance from.</param>
		/// <returns>The attached Helpers instance, or null.</returns>
		public static Helpers FetchFrom(WHE node)
		{
			JSD te = node as JSD;
			if (te != null)
			{
				// FetchFrom never creates or attaches anything; it returns null when no Helpers
				// instance is present.
				return te.CQ as Helpers;
			}
			return null;
		}
	}
}
