/*
 * Turns the elements of a PDF clip into chained SVG clip containers. D walks the clip's elements
 * in order and descends into container and group content through ProcessContent. For each path
 * element, VOD builds SVG path data using an XOD transform made from the owner's H and G plus the
 * element's matrix. G then wraps that data in an svg element and passes it to owner.JB, whose
 * returned string becomes LastClipPathName. The next container references that name, so clips nest
 * in document order; H builds the same kind of container from text items instead of a path.
 */
using System;
using System.Globalization;
using System.Xml;

namespace A
{
	internal class ZQD
	{
		private ImageGear.Formats.PDF.ImGearPDEClip clip;

		/// <summary>
		/// Supplies the SVG document, the transform inputs H and G, and JB, which takes each
		/// finished clip container and returns the name stored in LastClipPathName.
		/// </summary>
		private UPD owner;

		/// <summary>
		/// Name returned by JB for the most recent container; D empties it at the start of a pass,
		/// and CreateClipContainer references it from each new container.
		/// </summary>
		private string lastClipPathName;

		internal string LastClipPathName
		{
			get
			{
				return lastClipPathName;
			}
			private set
			{
				lastClipPathName = value;
			}
		}

		public ZQD(UPD owner, ImageGear.Formats.PDF.ImGearPDEClip clip)
		{
			this.owner = owner;
			this.clip = clip;
		}

		public void D()
		{
			// Emptying the name first means the first container built in this pass carries no
			// clip-path reference.
			LastClipPathName = "";
			int index = 0;
			while (index < clip.ElementCount)
			{
				// Each element is disposed at the end of its iteration, after any nested content
				// has been processed.
				using (ImageGear.Formats.PDF.ImGearPDEElement elementIndirect = clip.GetElement(index))
				{
					ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix = elementIndirect.GetMatrix();
					// The transform is built per element because each element carries its own
					// matrix.
					XOD transform = new XOD(owner.H, owner.G.ToArray(), matrix);
					if (elementIndirect is ImageGear.Formats.PDF.ImGearPDEPath)
					{
						ImageGear.Formats.PDF.ImGearPDEPath imGearPDEPath = (ImageGear.Formats.PDF.ImGearPDEPath)elementIndirect;
						int[] data = imGearPDEPath.GetData();
						ImageGear.Formats.PDF.ImGearPDEPathOpFlags paintOp = imGearPDEPath.PaintOp;
						VOD pathBuilder = new VOD(data, transform);
						string paths = pathBuilder.H();
						G(paths, paintOp);
					}
					else if (elementIndirect.Type == ImageGear.Formats.PDF.ImGearPDEType.CONTAINER)
					{
						using (ImageGear.Formats.PDF.ImGearPDEContent content = ((ImageGear.Formats.PDF.ImGearPDEContainer)elementIndirect).GetContent())
						{
							ProcessContent(content);
						}
					}
					else if (elementIndirect.Type == ImageGear.Formats.PDF.ImGearPDEType.GROUP)
					{
						using (ImageGear.Formats.PDF.ImGearPDEContent content2 = ((ImageGear.Formats.PDF.ImGearPDEGroup)elementIndirect).GetContent())
						{
							ProcessContent(content2);
						}
					}
				}
				index++;
			}
		}

		/// <summary>
		/// Applies the same handling as D to a container's or group's content, recursing to any
		/// depth, so nested paths join the same clip chain.
		/// </summary>
		private void ProcessContent(ImageGear.Formats.PDF.ImGearPDEContent content)
		{
			for (int i = 0; i < content.ElementCount; i++)
			{
				using (ImageGear.Formats.PDF.ImGearPDEElement elementIndirect = content.GetElement(i))
				{
					ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix = elementIndirect.GetMatrix();
					XOD transform = new XOD(owner.H, owner.G.ToArray(), matrix);
					if (elementIndirect is ImageGear.Formats.PDF.ImGearPDEPath)
					{
						ImageGear.Formats.PDF.ImGearPDEPath imGearPDEPath = (ImageGear.Formats.PDF.ImGearPDEPath)elementIndirect;
						int[] data = imGearPDEPath.GetData();
						ImageGear.Formats.PDF.ImGearPDEPathOpFlags paintOp = imGearPDEPath.PaintOp;
						VOD pathBuilder = new VOD(data, transform);
						string paths = pathBuilder.H();
						G(paths, paintOp);
					}
					else if (elementIndirect.Type == ImageGear.Formats.PDF.ImGearPDEType.CONTAINER)
					{
						using (ImageGear.Formats.PDF.ImGearPDEContent innerContent = ((ImageGear.Formats.PDF.ImGearPDEContainer)elementIndirect).GetContent())
						{
							ProcessContent(innerContent);
							continue;
						}
					}
					// Non-group elements, paths included, stop here; only groups reach the
					// recursion below.
					if (elementIndirect.Type != ImageGear.Formats.PDF.ImGearPDEType.GROUP)
					{
						continue;
					}
					using (ImageGear.Formats.PDF.ImGearPDEContent innerContent2 = ((ImageGear.Formats.PDF.ImGearPDEGroup)elementIndirect).GetContent())
					{
						ProcessContent(innerContent2);
					}
				}
			}
		}

		private XmlElement CreateClipContainer()
		{
			XmlElement xmlElement = owner.A.SvgDocument.CreateElement("svg", owner.A.SvgDocument.DocumentElement.NamespaceURI);
			// Each new container is clipped by the previous one, so successive clips intersect.
			// For example, if JB returned X for the first path, the second path's svg element gets
			// clip-path url(#X).
			if (LastClipPathName != string.Empty)
			{
				xmlElement.SetAttribute("clip-path", "url(#" + LastClipPathName + ")");
			}
			return xmlElement;
		}

		internal void G(string pathData, ImageGear.Formats.PDF.ImGearPDEPathOpFlags paintOp)
		{
			XmlElement xmlElement = CreateClipContainer();
			XmlElement xmlElement2 = owner.A.SvgDocument.CreateElement("path", owner.A.SvgDocument.DocumentElement.NamespaceURI);
			xmlElement2.SetAttribute("d", pathData);
			// An even-odd fill maps to SVG clip-rule evenodd; without that bit, SVG's default
			// nonzero rule applies.
			if ((paintOp & ImageGear.Formats.PDF.ImGearPDEPathOpFlags.EO_FILL) != 0)
			{
				xmlElement2.SetAttribute("clip-rule", "evenodd");
			}
			xmlElement.AppendChild(xmlElement2);
			string attributeValue = owner.JB(xmlElement);
			LastClipPathName = attributeValue;
		}

		internal void H(OQD textClip)
		{
			XmlElement xmlElement = CreateClipContainer();
			XmlElement xmlElement2 = owner.A.SvgDocument.CreateElement("text", owner.A.SvgDocument.DocumentElement.NamespaceURI);
			foreach (OQD.NQD item in textClip.H)
			{
				// The item's own StateXml node is filled in and appended rather than cloned, and
				// AppendChild moves it if it already has a parent.
				XmlElement stateXml = item.StateXml;
				stateXml.InnerText = item.Text.ToString();
				// ToString uses the invariant culture, so the decimal separator is always a period
				// whatever the thread's culture settings.
				stateXml.SetAttribute("x", item.X.ToString(CultureInfo.InvariantCulture));
				stateXml.SetAttribute("y", item.Y.ToString(CultureInfo.InvariantCulture));
				xmlElement2.AppendChild(stateXml);
			}
			xmlElement.AppendChild(xmlElement2);
			string attributeValue = owner.JB(xmlElement);
			LastClipPathName = attributeValue;
		}
	}
}
