/*
 * An element created under the name from WLD.B(1791). It can be inserted before or after a
 * reference node, or appended to a parent. A name is stored through XE only when one is given.
 */
using System.Xml;

namespace A
{
	internal class WPC : OPC
	{
		private WPC(JSD element) : base(element)
		{
		}

		/// <summary>
		/// The new element is created by the reference node's SP, then placed next to that
		/// reference as a sibling, before it or after it depending on the flag.
		/// </summary>
		public static WPC AG(JSD reference, string name, bool before)
		{
			JSD element = reference.SP.CreateElement(string.Empty, WLD.B(1791), WLD.B(1738)) as JSD;
			WPC wpc = new WPC(element);
			if (!string.IsNullOrEmpty(name))
			{
				wpc.XE = name;
			}
			if (before)
			{
				reference.ParentNode.InsertBefore(wpc.BindingElement, reference);
			}
			else
			{
				reference.ParentNode.InsertAfter(wpc.BindingElement, reference);
			}
			return wpc;
		}

		/// <summary>
		/// Same as the other overload, but the element is appended as the parent's last child.
		/// </summary>
		public static WPC AG(JSD parent, string name)
		{
			JSD element = parent.SP.CreateElement(string.Empty, WLD.B(1791), WLD.B(1738)) as JSD;
			WPC wpc = new WPC(element);
			if (!string.IsNullOrEmpty(name))
			{
				wpc.XE = name;
			}
			parent.AppendChild(wpc.BindingElement);
			return wpc;
		}

		public override OPC XD(OIE document)
		{
			JSD element = document.CreateElement(string.Empty, WLD.B(1791), WLD.B(1738)) as JSD;
			WPC wpc = new WPC(element);
			wpc.IF(this);
			return wpc;
		}

		/// <summary>
		/// After the base shift, VD and WD are reset to the box's top-left corner, so the stored
		/// position follows the box.
		/// </summary>
		public override void BE(double dx, double dy)
		{
			base.BE(dx, dy);
			this.VD = base.BoundingBox.F;
			this.WD = base.BoundingBox.G;
		}

		/// <summary>
		/// A null before means the element is appended as the last child of parent.
		/// </summary>
		public override void AE(XmlNode parent, XmlNode before)
		{
			if (before != null)
			{
				parent.InsertBefore(this.BindingElement, before);
			}
			else
			{
				parent.AppendChild(this.BindingElement);
			}
		}
	}
}
