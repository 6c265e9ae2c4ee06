/*
 * Builds a shape as three paths and sets the edges of T from Formula.E values. Before that, S
 * passes one WLD.B key pair to Formula.D and R passes five more. The first two paths are closed
 * and filled; the third is open and unfilled and retraces their edges.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DrawingXml = DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class PlaqueTabsPresetGeometry : OQC
	{
		public PlaqueTabsPresetGeometry ( ESC container, Transform transform, DrawingXml.AdjustValueList avList, SCD canvasPainter)
			: base(container, transform, avList, canvasPainter)
		{
		}

		protected override void S ( )
		{
			Formula.D ( WLD.B(6332), WLD.B(5012));
		}

		protected override ICollection < VKD > R (ICollection < OPC > pathPoints)
		{
			Formula.D ( WLD.B(6339), WLD.B(5074));
			Formula.D(WLD.B(1993), WLD.B(6381));
			Formula.D(WLD.B(3408), WLD.B(15494));
			Formula.D(WLD.B(3418), WLD.B(15523));
			Formula.D(WLD.B(4987), WLD.B(10634));

			double cRight = V ( WLD.B(3550));
			double cBottom = V (WLD.B(3487));
			// t, r and handleInOut are the first three arguments of every OH call below.
			double t = Formula.E(WLD.B(4710));
			double r = Formula.E(WLD.B(3408));
			double maxAngT = W(WLD.B(3408));
			double maxAngB = W(WLD.B(4987));
			double pr = Formula.E(WLD.B(15544));
			double handleInOut = X();

			// Left and top take Formula.E values directly, while right and bottom are measured in
			// from Width and Height. For example, if Width is 100 and Formula.E(WLD.B(3487)) is
			// 12, T.Right is 88.
			T.Left = Formula.E(WLD.B(3550));
			T.Top = Formula.E(WLD.B(3418));
			T.Right = Width - Formula.E(WLD.B(3487));
			T.Bottom = Height - Formula.E(WLD.B(4987));

			YUC wholePath = YUC.AG ( Shape.BindingElement, WLD.B(15551));
			wholePath.IsClosed = true;
			wholePath.IH ( );
			wholePath.CE ( cRight, maxAngT, true);
			wholePath.OH ( t, r, handleInOut, false, IsCounterClockWise, cBottom, maxAngT, true);
			wholePath.LH(cBottom, maxAngB, true);
			wholePath.OH(t, r, handleInOut, false, IsCounterClockWise, cRight, maxAngB, true);
			bool toRel = wholePath.KH ( ShapeTransform);
			wholePath.JH ( );
			wholePath.ZD ( );
			// pntPath shares wholePath's start and first OH, then returns to the start with a
			// second OH instead of the LH side.
			YUC pntPath = YUC.AG ( Shape.BindingElement, WLD.B(15560));
			pntPath.IsClosed = true;
			pntPath.IH ( );
			pntPath.CE ( cRight, maxAngT, true);
			pntPath.OH ( t, r, handleInOut, false, IsCounterClockWise, cBottom, maxAngT, true);
			pntPath.OH ( t, r, handleInOut, false, IsCounterClockWise, cRight, maxAngT, true);
			toRel = pntPath.KH ( ShapeTransform);
			pntPath.JH ( );
			pntPath.ZD ( );
			// behndPath is not closed. It starts where wholePath's first OH ends, follows
			// pntPath's return OH, then redraws all three wholePath steps and ends with an LH back
			// to (cRight, maxAngT).
			YUC behndPath = YUC.AG ( Shape.BindingElement, WLD.B(15569));
			behndPath.IH ( );
			behndPath.CE ( cBottom, maxAngT, true);
			behndPath.OH ( t, r, handleInOut, false, IsCounterClockWise, cRight, maxAngT, true);
			behndPath.OH ( t, r, handleInOut, false, IsCounterClockWise, cBottom, maxAngT, true);
			behndPath.LH(cBottom, maxAngB, true);
			behndPath.OH(t, r, handleInOut, false, IsCounterClockWise, cRight, maxAngB, true);
			behndPath.LH(cRight, maxAngT, true);
			toRel = behndPath.KH ( ShapeTransform);
			behndPath.JH ( );
			behndPath.ZD ( );
			// Only behndPath has a true flag, and it uses None for its fill mode.
			ICollection < VKD > paths = new VKD[]
				{
					new VKD(wholePath, false, DrawingXml.PathFillModeValues.Norm), 
					new VKD(pntPath, false, DrawingXml.PathFillModeValues.Lighten), 
					new VKD(behndPath, true, DrawingXml.PathFillModeValues.None)
				}.ToList();
			return paths;
		}

	}
}
