/*
 * Builds three paths for a shape and returns them as a list, each paired with a fill mode and a
 * flag. S passes three WLD.B key pairs to Formula.D, and R passes many more before reading values
 * back through V, W and Formula.E. The first two paths are closed and filled; the third retraces
 * most of their edges with no fill.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DrawingXml = DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class HalfFramePresetGeometry : OQC
	{
		/// <summary>
		/// Forwards every argument unchanged to the OQC base constructor; the class adds no fields
		/// of its own.
		/// </summary>
		public HalfFramePresetGeometry ( ESC container, Transform transform, DrawingXml.AdjustValueList avList, SCD canvasPainter)
			: base(container, transform, avList, canvasPainter)
		{
		}

		/// <summary>
		/// The first and third Formula.D calls share the same second argument, WLD.B(5012).
		/// </summary>
		protected override void S ( )
		{
			Formula.D ( WLD.B(3607), WLD.B(5012));
			Formula.D ( WLD.B(3637), WLD.B(5031));
			Formula.D ( WLD.B(5050), WLD.B(5012));
		}

		protected override ICollection < VKD > R (ICollection < OPC > pathPoints)
		{
			Formula.D ( WLD.B(5059), WLD.B(5074));
			Formula.D ( WLD.B(5101), WLD.B(5106));
			Formula.D ( WLD.B(5143), WLD.B(5148));
			Formula.D ( WLD.B(5175), WLD.B(5180));
			Formula.D ( WLD.B(5211), WLD.B(5216));
			Formula.D ( WLD.B(5247), WLD.B(5252));
			Formula.D ( WLD.B(5273), WLD.B(5278));
			Formula.D ( WLD.B(5301), WLD.B(5306));
			Formula.D ( WLD.B(5325), WLD.B(5330));
			Formula.D ( WLD.B(5351), WLD.B(5356));
			Formula.D ( WLD.B(5377), WLD.B(5384));
			Formula.D ( WLD.B(5405), WLD.B(5412));
			Formula.D ( WLD.B(4542), WLD.B(5429));
			Formula.D ( WLD.B(5452), WLD.B(5467));
			Formula.D ( WLD.B(5500), WLD.B(5505));
			Formula.D ( WLD.B(5542), WLD.B(5547));
			Formula.D ( WLD.B(4987), WLD.B(5578));
			Formula.D ( WLD.B(5599), WLD.B(5604));
			Formula.D ( WLD.B(5621), WLD.B(5626));
			Formula.D ( WLD.B(5647), WLD.B(5652));
			Formula.D ( WLD.B(5673), WLD.B(5678));
			Formula.D ( WLD.B(5693), WLD.B(5698));
			Formula.D ( WLD.B(5719), WLD.B(5724));
			Formula.D ( WLD.B(5745), WLD.B(5750));
			Formula.D ( WLD.B(5771), WLD.B(5776));
			Formula.D ( WLD.B(5797), WLD.B(5802));
			Formula.D ( WLD.B(4992), WLD.B(5821));
			Formula.D ( WLD.B(5842), WLD.B(5847));
			Formula.D ( WLD.B(5868), WLD.B(5875));
			Formula.D ( WLD.B(5894), WLD.B(5899));
			Formula.D(WLD.B(3403), WLD.B(25017));
			Formula.D(WLD.B(4484), WLD.B(5939));
			Formula.D(WLD.B(3921), WLD.B(25036));
			Formula.D ( WLD.B(5958), WLD.B(5971));
			Formula.D ( WLD.B(5996), WLD.B(25065));
			Formula.D ( WLD.B(6022), WLD.B(6027));
			Formula.D ( WLD.B(6048), WLD.B(6055));
			Formula.D ( WLD.B(6074), WLD.B(6085));
			Formula.D(WLD.B(4440), WLD.B(25086));
			Formula.D ( WLD.B(6141), WLD.B(25115));
			Formula.D ( WLD.B(6187), WLD.B(25144));
			// cRight, cBottom, b and rBottom come from V and most of the rest from W; maxR, maxAng
			// and handleInOut are passed unchanged as the first three arguments of every OH call
			// below.
			double cRight = V ( WLD.B(3550));
			double cBottom = V (WLD.B(3487));
			double t = W ( WLD.B(3553));
			double maxR = Formula.E(WLD.B(6225));
			double maxAng = Formula.E(WLD.B(6228));
			double b = V ( WLD.B(3403));
			double bt = W(WLD.B(4987));
			double bb = W(WLD.B(4992));
			double selGearStart = W(WLD.B(5719));
			double selGearEnd = W(WLD.B(5894));
			double unselGearStart = W(WLD.B(5745));
			double unselGearEnd = W(WLD.B(5842));
			double m = W(WLD.B(6228));
			double r = W(WLD.B(5175));
			double rBottom = V(WLD.B(5996));
			double br = W(WLD.B(6022));
			double handleInOut = X();

			// Every path follows the same order: AG with Shape.BindingElement, IH, a CE start
			// point, OH and LH steps, then KH with ShapeTransform, JH and ZD. In fPath the OH
			// leaving the start gets !IsCounterClockWise and the OH closing back gets
			// IsCounterClockWise.
			YUC fPath = YUC.AG ( Shape.BindingElement, WLD.B(25173));
			fPath.IsClosed = true;
			fPath.IH ( );
			fPath.CE ( cRight, m, true);
			fPath.OH ( maxR, maxAng, handleInOut, false, !IsCounterClockWise, b, selGearStart, true);
			fPath.LH(b, bb, true);
			fPath.LH(cBottom, selGearEnd, true);
			fPath.LH(b, unselGearEnd, true);
			fPath.LH(b, unselGearStart, true);
			fPath.OH(maxR, maxAng, handleInOut, false, IsCounterClockWise, cRight, bt, true);
			bool toRel = fPath.KH ( ShapeTransform);
			fPath.JH ( );
			fPath.ZD ( );
			// sPath is built only from OH steps, starting at (cBottom, r) and ending its third
			// step at (cBottom, t).
			YUC sPath = YUC.AG ( Shape.BindingElement, WLD.B(25208));
			sPath.IsClosed = true;
			sPath.IH ( );
			sPath.CE ( cBottom, r, true);
			sPath.OH ( maxR, maxAng, handleInOut, false, !IsCounterClockWise, rBottom, br, true);
			sPath.OH ( maxR, maxAng, handleInOut, false, IsCounterClockWise, cRight, m, true);
			sPath.OH ( maxR, maxAng, handleInOut, false, IsCounterClockWise, cBottom, t, true);
			toRel = sPath.KH ( ShapeTransform);
			sPath.JH ( );
			sPath.ZD ( );
			// unSelPath is not marked closed. It repeats fPath's six steps, then adds an LH back
			// to (cRight, m), sPath's OH to (cBottom, t), an LH to sPath's start and sPath's first
			// OH, so it covers every sPath step except the middle OH.
			YUC unSelPath = YUC.AG ( Shape.BindingElement, WLD.B(25243));
			unSelPath.IH ( );
			unSelPath.CE ( cRight, m, true);
			unSelPath.OH ( maxR, maxAng, handleInOut, false, !IsCounterClockWise, b, selGearStart, true);
			unSelPath.LH(b, bb, true);
			unSelPath.LH(cBottom, selGearEnd, true);
			unSelPath.LH(b, unselGearEnd, true);
			unSelPath.LH(b, unselGearStart, true);
			unSelPath.OH(maxR, maxAng, handleInOut, false, IsCounterClockWise, cRight, bt, true);
			unSelPath.LH(cRight, m, true);
			unSelPath.OH(maxR, maxAng, handleInOut, false, IsCounterClockWise, cBottom, t, true);
			unSelPath.LH(cBottom, r, true);
			unSelPath.OH(maxR, maxAng, handleInOut, false, !IsCounterClockWise, rBottom, br, true);
			toRel = unSelPath.KH ( ShapeTransform);
			unSelPath.JH ( );
			unSelPath.ZD ( );
			// fPath uses Norm fill and sPath DarkenLess; unSelPath, the only entry with a true
			// flag, uses None, so it adds no fill.
			ICollection < VKD > paths = new VKD[]
				{
					new VKD(fPath, false, DrawingXml.PathFillModeValues.Norm), 
					new VKD(sPath, false, DrawingXml.PathFillModeValues.DarkenLess), 
					new VKD(unSelPath, true, DrawingXml.PathFillModeValues.None)
				}.ToList();
			return paths;
		}

	}
}
