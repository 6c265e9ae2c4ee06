/*
 * Builds the WPF content for a VML group by walking its children and handing each line, rectangle,
 * rounded rectangle, oval, shape or nested group to the matching builder. Each child's Container
 * is added to this group's Container. Text wrap children are passed to FB instead. Nested groups
 * recurse through new VQC instances with this one as parent. The static Z entry runs a top-level
 * group and attaches its container to the paragraph. AB supplies the group's style, coordinate
 * size and coordinate origin.
 */
#region MSFT

#region Using Directives

using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Diagnostics.CodeAnalysis;

using V = DocumentFormat.OpenXml.Vml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using w = DocumentFormat.OpenXml.Wordprocessing;

using Converters.Utils;
using Converters.Utils.VML.DP;

#endregion

namespace Converters
{
#endregion

	#region VQC
	internal class VQC : RPC
	{
		#region Variables
			
		#region Public
		#endregion

		#region Private Protected
		/// <summary>
		/// The group element kept for Z and AB; the base class receives it as well.
		/// </summary>
		V.Group mGroup;
		#endregion

		#endregion

		#region Construction
		public VQC(V.Group aGroup, SQC aParentParagraph, NRC aStyle, WQC aDocument, RPC aParent)
			:base(aGroup, aParentParagraph, aStyle, aDocument, aParent)
		{
			mGroup = aGroup;
		}

		/// <summary>
		/// Top-level entry: the processor gets a null parent, runs Z, and only then is its finished
		/// Container passed to the paragraph's UG.
		/// </summary>
		public static void Z(V.Group aGroup, SQC aParentParagraph, NRC aStyle, WQC aDocument)
		{
			VQC aProcessor = new VQC(aGroup, aParentParagraph, aStyle, aDocument, null);
			aProcessor.Z();
			aParentParagraph.UG(aProcessor.Container);
		}
		#endregion

		#region Implementation

		#region ProcessCurrentElement
		public override void Z()
		{
			// The base Z and then CB run before any child is visited.
			base.Z();
			CB();
			foreach (OpenXmlElement anElement in mGroup.Elements())
			{
				// A text wrap child is not drawn; it goes to FB, and continue skips the shape
				// checks.
				V.Wordprocessing.TextWrap aTextWrap = anElement as V.Wordprocessing.TextWrap;
				if (aTextWrap != null)
				{
					FB(aTextWrap);
					continue;
				}
				#region Line
				V.Line aLine = anElement as V.Line;
				if (aLine != null)
				{
					#region Insert a line
					RCD aBuilder = new RCD(aLine, ParentParagraph, Style, Document, this);
					aBuilder.Z();
					Container.Add(aBuilder.Container);
					#endregion
				}
				#endregion
				#region Rectangle
				V.Rectangle aRectangle = anElement as V.Rectangle;
				if (aRectangle != null)
				{
					#region Insert a rectangle
					#region Build a generic Framework element
					KYC aBuilder = new KYC(aRectangle, ParentParagraph, Style, Document, this);
					aBuilder.Z();
					Container.Add(aBuilder.Container);
					#endregion
					#endregion
				}
				#endregion

				V.RoundRectangle aRoundRectangle = anElement as V.RoundRectangle;
				if (aRoundRectangle != null)
				{
					#region Insert a round rectangle
					#region Build a generic Framework element
					CUC aBuilder = new CUC(aRoundRectangle, ParentParagraph, Style, Document, this);
					aBuilder.Z();
					Container.Add(aBuilder.Container);
					#endregion
					#endregion
				}

				V.Oval aOval = anElement as V.Oval;
				if (aOval != null)
				{
					#region Insert an oval
					#region Build a generic Framework element
					SPC aBuilder = new SPC(aOval, ParentParagraph, Style, Document, this);
					aBuilder.Z();
					Container.Add(aBuilder.Container);
					#endregion
					#endregion
				}

				V.Shape aShape = anElement as V.Shape;
				if (aShape != null)
				{
					#region Insert a Shape
					#region Build a generic Framework element
					SRC aBuilder = new SRC(aShape, ParentParagraph, Style, Document, this);
					aBuilder.Z();
					Container.Add(aBuilder.Container);
					#endregion
					#endregion
				}

				V.Group aGroup = anElement as V.Group;
				if (aGroup != null)
				{
					#region Insert a Group
					#region Build a generic Framework element
					// A nested group gets this processor as parent and builds its own children
					// before its container is added here, so groups of any depth end up inside one
					// another.
					VQC aBuilder = new VQC(aGroup, ParentParagraph, Style, Document, this);
					aBuilder.Z();
					Container.Add(aBuilder.Container);
					#endregion
					#endregion
				}
			}

			// When Attributes.M equals JZC.IZC.C, the whole group becomes a floater and the
			// paragraph's TextFlags gain ETC.I; other children are still added first.
			if (Attributes.M == JZC.IZC.C)
			{
				Container.IsFloater = true;
				ParentParagraph.TextFlags |= ETC.I;
			}
		}
		#endregion

		/// <summary>
		/// Builds attributes from the group's style string and adds the coordinate size and
		/// coordinate origin under the keys WFD.B returns for 1400 and 1419.
		/// </summary>
		protected override JZC AB()
		{
			JZC anAttrs = new JZC((string)mGroup.Style);
			anAttrs.D.Add(WFD.B(1400), (string)mGroup.CoordinateSize);
			anAttrs.D.Add(WFD.B(1419), (string)mGroup.CoordinateOrigin);
			return anAttrs;
		}
		#endregion

	}
	#endregion
}
