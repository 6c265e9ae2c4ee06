using System.IO;
using System.Xml;

namespace A
{
	/// <summary>
	/// The window an SVG document is shown in: its inner size (K width, L height), its document
	/// (J) and its renderer (T). Q reads a fragment of markup into a document, R writes a node out,
	/// S shows a message, which P keeps.
	/// </summary>
	internal class TGE : VTD
	{
		private ZRD renderer;

		protected IBE document;

		public TGE(double innerWidth, double innerHeight, ZRD renderer)
		{
			this.K = innerWidth;
			this.L = innerHeight;
			this.renderer = renderer;
			if (renderer != null)
			{
				renderer.H = this;
			}
		}

		public KXD I
		{
			get
			{
				return null;
			}
		}

		public IBE J
		{
			get
			{
				return this.document;
			}
		}

		public double K { get; set; }

		public double L { get; set; }

		public TTD M { get; set; }

		public UTD N
		{
			get
			{
				return null;
			}
		}

		public OJE O
		{
			get
			{
				return new HME(0, 0, this.K, this.L);
			}
		}

		public string P { get; set; }

		public XmlDocumentFragment Q(string A, XmlDocument B)
		{
			XmlDocumentFragment fragment = B.CreateDocumentFragment();
			fragment.InnerXml = A;
			return fragment;
		}

		public string R(XmlNode A)
		{
			return A.OuterXml;
		}

		public void S(string A)
		{
			this.P = A;
		}

		public ZRD T
		{
			get
			{
				return this.renderer;
			}
		}

		public DirectoryInfo U
		{
			get
			{
				return new DirectoryInfo(Directory.GetCurrentDirectory());
			}
		}
	}
}
