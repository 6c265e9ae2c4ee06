using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;

namespace Drarivan.ImageGearSdk
{
	/// <summary>
	/// Represents a DrawingML group object node.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification="This inheritance has a good maintainability - shut up.")]
	internal class HJD : JQC
	{
		#region Construction

		/// <summary>
		/// Initializes the instance of the HJD class.
		/// </summary>
		/// <param name="node">DrawingML group shape XML node.</param>
		private HJD(JSD node) : base(node)
		{
		}

		#endregion

		#region Protected members

		/// <summary>
		/// Gets the default shape mnemonic.
		/// </summary>
		protected override string BF
		{
			get
			{
				return WLD.B(9378);
			}
		}

		/// <summary>
		/// Gets the default group mnemonic.
		/// </summary>
		protected override string CF
		{
			get
			{
				return WLD.B(1791);
			}
		}

		/// <summary>
		/// Gets the graphic frame mnemonic.
		/// </summary>
		protected override string DF
		{
			get
			{
				return WLD.B(9359);
			}
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// Creates the group instance.
		/// </summary>
		/// <param name="parent">The XMl document.</param>
		/// <returns>A group instance.</returns>
		public static HJD GH(OIE parent)
		{
			return new HJD(parent.CreateElement(string.Empty, WLD.B(1791), WLD.B(1738)) as JSD);
		}

		#endregion

		#region Public members

		/// <summary>
		/// Performs the primitives assignment.
		/// </summary>
		/// <param name="frame">The frame element.</param>
		/// <param name="parent">The parent node element is being assigned to.</param>
		public override void EF(JWC frame, CQC parent)
		{
			// Each call takes the next number from the shape counter JQC keeps (RB in this map) and
			// increments it, so every group gets a distinct name.
			OF = String.Format(CultureInfo.InvariantCulture, WLD.B(3163), BF, showDifferenceX++);

			// The default behavior is to assign the grouping shape as a frame.
			frame.KF(this, false);

			// With no parent, the group is attached only to the frame.
			if (parent != null)
			{
				FF(parent);
			}
		}

		/// <summary>
		/// Creates the ordinary group with the root property set to true.
		/// </summary>
		/// <param name="doc">The XML document.</param>
		/// <returns>The new group object.</returns>
		protected override JQC IF(OIE doc)
		{
			HJD root = new HJD((doc.CreateElement(string.Empty, CF, WLD.B(1738)) as JSD));
			// Only groups made here are marked as root; JF makes groups that are not.
			root.IsRoot = true;
			return root;
		}

		/// <summary>
		/// Creates an ordinary group object.
		/// </summary>
		/// <param name="doc">The XML document.</param>
		/// <returns>The new child group object.</returns>
		protected override JQC JF(OIE doc)
		{
			return new HJD(doc.CreateElement(string.Empty, BF, WLD.B(1738)) as JSD);
		}

		#endregion
	}
}
