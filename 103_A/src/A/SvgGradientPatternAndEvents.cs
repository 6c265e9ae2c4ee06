/*
 * Defines a generic checked cast, two element types and event types built on an external DOM
 * layer, and a parser for four-part rectangles. BJE lazily builds five length values and, when
 * their attributes are absent, takes them from the element that TR returns. CJE lazily builds unit
 * settings and four lengths, and hands its reference and test queries to helper objects made in
 * its constructor. EJE and GJE hold event data that is filled in by init methods. HJE splits one
 * string into four values.
 */
namespace A {
	internal static class PIE {
		/// <summary>
		/// Returns false with a null result both for a null input and for a value that is not a
		/// TTarget, so true always means a non-null result.
		/// </summary>
		public static bool A<TSource, TTarget>(TSource value, out TTarget result)
		where TTarget : class, TSource {
			if(value == null) {
				result = default(TTarget);
				return false;
			}
			result = value as TTarget;
			return !(result == null);
		}
	}
}

namespace SharpVectors.Dom.Svg {
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	internal class SvgExternalResourcesRequiredException : DomException {
		public SvgExternalResourcesRequiredException()
		: base("", null) {
		}

		protected SvgExternalResourcesRequiredException(SerializationInfo info, StreamingContext context)
		: base(info, context) {
		}
	}
}

namespace A {
	using System;

	using SharpVectors.Dom.Svg;

	internal sealed class BJE : ZIE, AJE, FXD, KSD, JSD, ISD, CSD, BSD, XSD, TSD, MSD {
		private TYD centerX;

		private TYD centerY;

		private TYD radius;

		private TYD focusX;

		private TYD focusY;

		public BJE(string prefix, string localName, string namespaceUri, YEE document)
		: base(prefix, localName, namespaceUri, document) {
		}

		public TYD ZF {
			get {
				// When the attribute is absent, the value comes from the element that TR returns;
				// only when there is none is a local default built.
				if(!HasAttribute(YOE.B(832))) {
					if(TR!=null) {
						return TR.ZF;
					}
				}

				if(centerX==null) {
					centerX = new UYD(this, YOE.B(832), KDE.B, YOE.B(24126));
				}

				return centerX;
			}
		}

		public TYD AG {
			get {
				if(!HasAttribute(YOE.B(840))&&TR!=null) {
					return TR.AG;
				}

				if(centerY==null) {
					centerY = new UYD(this, YOE.B(840), KDE.A, YOE.B(24126));
				}

				return centerY;
			}
		}

		public TYD BG {
			get {
				if(!HasAttribute(YOE.B(845))&&TR!=null) {
					return TR.BG;
				}

				if(radius==null) {
					radius = new UYD(this, YOE.B(845), KDE.C, YOE.B(24126));
				}

				return radius;
			}
		}

		public TYD SO {
			get {
				// When only the other focus attribute is set, this one copies it. TO applies the
				// reverse rule, and because each branch needs its own attribute absent and the
				// other present, the two getters never call each other in a loop.
				if(!HasAttribute(YOE.B(24133))&&HasAttribute(YOE.B(24138))) {
					return TO;
				}

				// When neither focus attribute is set, the focus comes from the TR element, or
				// else from a local default.
				if(!HasAttribute(YOE.B(24133))&&TR!=null) {
					return TR.SO;
				}

				if(focusX==null) {
					focusX = new UYD(this, YOE.B(24133), KDE.B, YOE.B(24126));
				}

				return focusX;
			}
		}

		public TYD TO {
			get {
				if(!HasAttribute(YOE.B(24138))&&HasAttribute(YOE.B(24133))) {
					return SO;
				}

				if(!HasAttribute(YOE.B(24138))&&TR!=null) {
					return TR.TO;
				}

				if(focusY==null) {
					focusY = new UYD(this, YOE.B(24138), KDE.A, YOE.B(24126));
				}

				return focusY;
			}
		}

		/// <summary>
		/// Is null when the base TR is not a BJE, so every getter above falls back to its local
		/// value.
		/// </summary>
		public new BJE TR {
			get {
				return base.TR as BJE;
			}
		}
	}

	internal sealed class CJE : NSD, JGE, KSD, JSD, ISD, CSD, BSD, RSD, SSD, TSD, MSD, VFE {
		private TYD x;

		private TYD y;

		private TYD width;

		private TYD height;

		private LGE patternUnits;

		private LGE patternContentUnits;

		public CJE(string prefix, string localName, string namespaceUri, YEE document)
		: base(prefix, localName, namespaceUri, document) {
			// These helpers get this element as their owner, and YF and the test members rely on
			// them being made here.
			uriReference = new VAE(this);
			tests = new HDE(this);
		}

		public override bool IF {
			get {
				return false;
			}
		}

		public override CEE JF {
			get {
				return CEE.F;
			}
		}

		public LGE BO {
			get {
				// Computed once on first read and kept, so later attribute changes are not picked
				// up. The default is ULE.B unless the attribute equals one given string.
				if(patternUnits==null) {
					ULE units = ULE.B;

					if(GetAttribute(YOE.B(24143))==YOE.B(15403)) {
						units = ULE.A;
					}

					patternUnits = new AOE((ushort)units);
				}

				return patternUnits;
			}
		}

		public LGE CO {
			get {
				if(patternContentUnits==null) {
					// The default here is the reverse of BO: ULE.A, becoming ULE.B only on one
					// given attribute string.
					ULE units = ULE.A;

					if(GetAttribute(YOE.B(24162))==YOE.B(20501)) {
						units = ULE.B;
					}

					patternContentUnits = new AOE((ushort)units);
				}

				return patternContentUnits;
			}
		}

		public LGE UN {
			get {
				return BO;
			}
		}

		public LGE VN {
			get {
				return CO;
			}
		}

		public BEE WN {
			get {
				// Unlike the other properties, this builds a new object from the current attribute
				// on every read.
				return new CNE(GetAttribute("patternTransform"));
			}
		}

		public System.Xml.XmlNodeList SR {
			get {
				return ChildNodes;
			}
		}

		public TYD FG {
			get {
				if(x==null) {
					x = new UYD(this, YOE.B(1232), KDE.B, YOE.B(24195));
				}

				return x;
			}
		}

		public TYD GG {
			get {
				if(y==null) {
					y = new UYD(this, YOE.B(1242), KDE.A, YOE.B(24195));
				}

				return y;
			}
		}

		public TYD HG {
			get {
				if(width==null) {
					width = new UYD(this, YOE.B(1245), KDE.C, YOE.B(24204));
				}

				return width;
			}
		}

		public TYD IG {
			get {
				if(height==null) {
					height = new UYD(this, YOE.B(1265), KDE.C, YOE.B(24204));
				}

				return height;
			}
		}

		public VYD YF {
			get {
				return uriReference.D;
			}
		}

		private HDE tests;

		public IDE UF {
			get {
				return tests.UF;
			}
		}

		public IDE VF {
			get {
				return tests.VF;
			}
		}

		public IDE WF {
			get {
				return tests.WF;
			}
		}

		public bool XF(string feature) {
			return tests.XF(feature);
		}

		private VAE uriReference;
	}

	internal class EJE : XAE, DJE, DZD {
		private CSD relatedNode;

		private string previousValue;

		private string newValue;

		private string attributeName;

		PFE attributeChange;

		public EJE()
		: base() {
		}

		public CSD XC {
			get {
				return relatedNode;
			}
		}

		public string YC {
			get {
				return previousValue;
			}
		}

		public string ZC {
			get {
				return newValue;
			}
		}

		public string AD {
			get {
				return attributeName;
			}
		}

		public PFE BD {
			get {
				return attributeChange;
			}
		}

		public void CD(string typeArg, bool canBubbleArg, bool cancelableArg, CSD relatedNodeArg, string previousValueArg, string newValueArg, string attributeNameArg, PFE attributeChangeArg) {
			// TB sets up the base event first, then the mutation fields are stored as given.
			TB(typeArg, canBubbleArg, cancelableArg);
			relatedNode = relatedNodeArg;
			previousValue = previousValueArg;
			newValue = newValueArg;
			attributeName = attributeNameArg;
			attributeChange = attributeChangeArg;
		}

		public void DD(string namespaceUriArg, string typeArg, bool canBubbleArg, bool cancelableArg, CSD relatedNodeArg, string previousValueArg, string newValueArg, string attributeNameArg, PFE attributeChangeArg) {
			UB(namespaceUriArg, typeArg, canBubbleArg, cancelableArg);
			relatedNode = relatedNodeArg;
			previousValue = previousValueArg;
			newValue = newValueArg;
			attributeName = attributeNameArg;
			attributeChange = attributeChangeArg;
		}
	}

	internal class GJE : EJE, FJE {
		private string previousNamespaceUri;

		private string previousNodeName;

		public GJE()
		: base() {
		}

		public string ED {
			get {
				return previousNamespaceUri;
			}
		}

		public string FD {
			get {
				return previousNodeName;
			}
		}

		public void GD(string typeArg, bool canBubbleArg, bool cancelableArg, CSD relatedNodeArg, string previousNamespaceUriArg, string previousNodeNameArg) {
			// Name-change events carry no value or attribute data, so empty strings and PFE.A fill
			// those slots.
			CD(typeArg, canBubbleArg, cancelableArg, relatedNodeArg, string.Empty, string.Empty, string.Empty, PFE.A);
			previousNamespaceUri = previousNamespaceUriArg;
			previousNodeName = previousNodeNameArg;
		}

		public void HD(string namespaceUriArg, string typeArg, bool canBubbleArg, bool cancelableArg, CSD relatedNodeArg, string previousNamespaceUriArg, string previousNodeNameArg) {
			DD(namespaceUriArg, typeArg, canBubbleArg, cancelableArg, relatedNodeArg, string.Empty, string.Empty, string.Empty, PFE.A);
			previousNamespaceUri = previousNamespaceUriArg;
			previousNodeName = previousNodeNameArg;
		}
	}

	internal sealed class HJE : DUD {
		/// <summary>
		/// The pattern comes from the YOE table and is used only when a plain split on single
		/// spaces does not give four parts.
		/// </summary>
		private static System.Text.RegularExpressions.Regex separator = new System.Text.RegularExpressions.Regex(
		YOE.B(13252), System.Text.RegularExpressions.RegexOptions.Compiled);

		private bool flag;

		private ZAE height;

		private ZAE width;

		private ZAE y;

		private ZAE x;

		public HJE(string text, bool flag) {
			this.flag = flag;

			// Null and blank text both leave all four values null, with no exception.
			if(text==null) {
				text = string.Empty;
			}

			text = text.Trim();

			if(text.Length>0) {
				string[] parts = text.Split(' ');

				// "0 0 100 50" gives four parts directly. Text with two spaces together, or with a
				// comma, goes to the regex split instead.
				if(parts.Length!=4||text.IndexOf(',')>=0) {
					parts = separator.Split(text);
				}

				// Parts map in order to x, y, width and height, so "0 0 100 50" gives x 0, y 0,
				// width 100, height 50. Any count other than four throws.
				if(parts.Length==4) {
					x = new ABE(parts[0], flag);
					y = new ABE(parts[1], flag);
					width = new ABE(parts[2], flag);
					height = new ABE(parts[3], flag);
				} else {
					throw new SharpVectors.Dom.DomException(CBE.L);
				}
			}
		}

		public GZD G {
			get {
				return height;
			}
		}

		public GZD H {
			get {
				return width;
			}
		}

		public GZD I {
			get {
				return y;
			}
		}

		public GZD J {
			get {
				return x;
			}
		}
	}
}
