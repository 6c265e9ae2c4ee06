/*
 * Represents a document node built from a prefix, local name, namespace URI and owning document.
 * It exposes six TYD values that are created on first read, style access, and conditional-test
 * queries. Each TYD getter builds a UYD from this node, a key string, a KDE value and a second
 * string, then caches it. DF links attribute changes to that cache: when a no-namespace attribute
 * matching one of those getter keys changes, the cached field is dropped, so the next read
 * rebuilds it.
 */
namespace A
{
	internal sealed class EAE : A.QSD, A.DAE, A.KSD, A.JSD, A.ISD, A.CSD, A.BSD, A.RSD, A.SSD, A.TSD, A.MSD, A.PSD, A.OSD, A.DSD
	{
		public EAE(string prefix, string localName, string namespaceUri, A.YEE document) : base(prefix, localName, namespaceUri, document)
		{
			// Both helpers receive this node, so they exist before any delegating property such as
			// YF or UF can be read.
			this.styleSupport = new A.VAE(this);
			this.conditionalTests = new A.HDE(this);
		}

		/// <summary>
		/// Empty hook that DF calls after every attribute key it recognizes.
		/// </summary>
		public void EQ()
		{
			;
		}

		public override void DF(global::System.Xml.XmlAttribute attribute)
		{
			string namespaceURI = attribute.NamespaceURI;
			// An attribute with a non-empty namespace URI skips both the table lookup and base.DF,
			// so nothing happens for it.
			if (namespaceURI.Length == 0)
			{
				string localName = attribute.LocalName;
				string key = localName;
				if (localName != null)
				{
					// The key table is static in WOE.T, so it is built on the first call and then
					// reused by every instance.
					if (A.WOE.T == null)
					{
						A.WOE.T = new global::System.Collections.Generic.Dictionary<string, int>(26)
						{
							{
								A.YOE.B(1232),
								0
							},
							{
								A.YOE.B(1242),
								1
							},
							{
								A.YOE.B(1245),
								2
							},
							{
								A.YOE.B(1265),
								3
							},
							{
								A.YOE.B(13169),
								4
							},
							{
								A.YOE.B(13174),
								5
							},
							{
								A.YOE.B(855),
								6
							},
							{
								A.YOE.B(866),
								7
							},
							{
								A.YOE.B(399),
								8
							},
							{
								A.YOE.B(875),
								9
							},
							{
								A.YOE.B(888),
								10
							},
							{
								A.YOE.B(921),
								11
							},
							{
								A.YOE.B(956),
								12
							},
							{
								A.YOE.B(985),
								13
							},
							{
								A.YOE.B(1016),
								14
							},
							{
								A.YOE.B(641),
								15
							},
							{
								A.YOE.B(1051),
								16
							},
							{
								A.YOE.B(1066),
								17
							},
							{
								A.YOE.B(1095),
								18
							},
							{
								A.YOE.B(1),
								19
							},
							{
								A.YOE.B(1120),
								20
							},
							{
								A.YOE.B(1151),
								21
							},
							{
								A.YOE.B(1182),
								22
							},
							{
								A.YOE.B(1211),
								23
							},
							{
								A.YOE.B(813),
								24
							},
							{
								A.YOE.B(7666),
								25
							}
						};
					}
					int index;
					// A key not found in the table goes straight on to base.DF.
					if (A.WOE.T.TryGetValue(key, out index))
					{
						switch (index)
						{
						// Cases 0 to 5 use the same keys the six getters pass to UYD. Nulling the
						// field makes the next getter read build a fresh UYD. These cases return
						// early, so base.DF is not called for them.
						case 0:
							this.horizontalPosition = null;
							this.EQ();
							return;
						case 1:
							this.verticalPosition = null;
							this.EQ();
							return;
						case 2:
							this.horizontalSize = null;
							this.EQ();
							return;
						case 3:
							this.verticalSize = null;
							this.EQ();
							return;
						case 4:
							this.secondHorizontalPosition = null;
							this.EQ();
							return;
						case 5:
							this.secondVerticalPosition = null;
							this.EQ();
							return;
						// Indexes 6 to 24 only call EQ and then continue to base.DF. Index 25
						// matches no case and reaches base.DF directly.
						case 6:
						case 7:
						case 8:
						case 9:
						case 10:
						case 11:
						case 12:
						case 13:
						case 14:
						case 15:
						case 16:
						case 17:
						case 18:
						case 19:
						case 20:
						case 21:
						case 22:
						case 23:
							this.EQ();
							break;
						case 24:
							this.EQ();
							break;
						}
					}
				}
				base.DF(attribute);
			}
		}

		public override A.CEE JF
		{
			get
			{
				return A.CEE.B;
			}
		}

		public A.VYD YF
		{
			get
			{
				return this.styleSupport.D;
			}
		}

		public A.TYD HG
		{
			get
			{
				if (this.horizontalSize == null)
				{
					// The value is cached until DF clears horizontalSize. Both size getters pass
					// YOE.B(848), with KDE.B for the horizontal one and KDE.A for the vertical
					// one.
					this.horizontalSize = new A.UYD((A.LSD)this, global::A.YOE.B(1245), A.KDE.B, global::A.YOE.B(848));
				}
				return this.horizontalSize;
			}
		}

		public A.TYD IG
		{
			get
			{
				if (this.verticalSize == null)
				{
					this.verticalSize = new A.UYD((A.LSD)this, global::A.YOE.B(1265), A.KDE.A, global::A.YOE.B(848));
				}
				return this.verticalSize;
			}
		}

		public A.TYD FG
		{
			get
			{
				if (this.horizontalPosition == null)
				{
					// Position getters pass YOE.B(837) instead of the sizes' 848 and keep the same
					// pairing of KDE.B for horizontal and KDE.A for vertical.
					this.horizontalPosition = new A.UYD((A.LSD)this, global::A.YOE.B(1232), A.KDE.B, global::A.YOE.B(837));
				}
				return this.horizontalPosition;
			}
		}

		public A.TYD GG
		{
			get
			{
				if (this.verticalPosition == null)
				{
					this.verticalPosition = new A.UYD((A.LSD)this, global::A.YOE.B(1242), A.KDE.A, global::A.YOE.B(837));
				}
				return this.verticalPosition;
			}
		}

		public A.TYD IJ
		{
			get
			{
				if (this.secondHorizontalPosition == null)
				{
					// The second position pair is cached and cleared the same way, under the keys
					// YOE.B(13169) and YOE.B(13174).
					this.secondHorizontalPosition = new A.UYD((A.LSD)this, global::A.YOE.B(13169), A.KDE.B, global::A.YOE.B(837));
				}
				return this.secondHorizontalPosition;
			}
		}

		public A.TYD JJ
		{
			get
			{
				if (this.secondVerticalPosition == null)
				{
					this.secondVerticalPosition = new A.UYD((A.LSD)this, global::A.YOE.B(13174), A.KDE.A, global::A.YOE.B(837));
				}
				return this.secondVerticalPosition;
			}
		}

		public A.IDE UF
		{
			get
			{
				// UF, VF, WF and XF all forward directly to the HDE created in the constructor.
				return this.conditionalTests.UF;
			}
		}

		public A.IDE VF
		{
			get
			{
				return this.conditionalTests.VF;
			}
		}

		public A.IDE WF
		{
			get
			{
				return this.conditionalTests.WF;
			}
		}

		public bool XF(string value)
		{
			return this.conditionalTests.XF(value);
		}

		private A.TYD horizontalPosition;

		private A.TYD verticalPosition;

		private A.TYD secondHorizontalPosition;

		private A.TYD secondVerticalPosition;

		private A.TYD horizontalSize;

		private A.TYD verticalSize;

		private A.HDE conditionalTests;

		private A.VAE styleSupport;
	}
}
