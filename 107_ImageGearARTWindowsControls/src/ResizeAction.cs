/*
 * Applies a handle drag to one annotation mark. Draw converts the drag points to image
 * coordinates, passes them through InteractionLimiter.Evaluate, and then applies the second point
 * to the mark according to its type. Point-style marks replace the point chosen by _pointID.
 * Box-style marks adjust X, Y, Width and Height for the edge named by _type. Each Draw raises a
 * Resize modify event and refreshes the annotations. Complete then reorders inverted box edges.
 */
using System;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.ART.Windows.Controls
{
	internal class ResizeAction : Action
	{
		/// <summary>
		/// Mark being edited; the switch in Draw casts it according to its Type.
		/// </summary>
		ImGearARTMark _mark;
		/// <summary>
		/// Edge or corner being dragged; only resizeRect reads it.
		/// </summary>
		ResizeType _type;
		/// <summary>
		/// Index of the handle's point; for text, -1 selects the box handles and any other value
		/// selects the callout.
		/// </summary>
		int _pointID;
		
		public ResizeAction(Annotator annotator, ImGearARTPage page, ImGearARTMark mark, ResizeType type, int pointID) : base(annotator, page)
		{
			_mark = mark;
			_type = type;
			_pointID = pointID;
		}
		
		public override void Draw(ImGearPoint[] points)
		{
			// resizePoint and resizeRect read points[1] as the current drag position, so at least
			// two points are needed.
			if(points.Length < 2)
				return;
			
			points = ConvertToImage(points);
			
			InteractionLimiter.Evaluate(points);
			
			switch (_mark.Type)
			{
				case ImGearARTMarkType.Line:
				{
					ImGearARTLine line = _mark as ImGearARTLine;
					// Only IDs 0 and 1 move an endpoint; any other ID leaves the line unchanged,
					// but the modify event still fires.
					if(_pointID == 0)
						line.StartPoint = resizePoint(points);
					if(_pointID == 1)
						line.EndPoint = resizePoint(points);
				} break;
				case ImGearARTMarkType.Text:
				{
					ImGearARTText text = _mark as ImGearARTText;
					if(_pointID == -1)
					{
						int x = text.X;
						int y = text.Y;
						int width = text.Width;
						int height = text.Height;
						if(resizeRect(points, ref x, ref y, ref width, ref height))
						{
							text.X = x;
							text.Y = y;
							text.Width = width;
							text.Height = height;
						}
					}
					else if(text.Callout != null)
					{
						ImGearPoint pt = resizePoint(points);
						// The callout is stored relative to the text origin: a drag to (120,80)
						// with text at (100,50) stores (20,30).
						text.Callout.X = pt.X - text.X;
						text.Callout.Y = pt.Y - text.Y;
					}
				} break;
				case ImGearARTMarkType.Rectangle:
				{
					ImGearARTRectangle rect = _mark as ImGearARTRectangle;
					int x = rect.X;
					int y = rect.Y;
					int width = rect.Width;
					int height = rect.Height;
					if(resizeRect(points, ref x, ref y, ref width, ref height))
					{
						rect.X = x;
						rect.Y = y;
						rect.Width = width;
						rect.Height = height;
					}
				} break;
				case ImGearARTMarkType.Ellipse:
				{
					ImGearARTEllipse ell = _mark as ImGearARTEllipse;
					int x = ell.X;
					int y = ell.Y;
					int width = ell.Width;
					int height = ell.Height;
					if(resizeRect(points, ref x, ref y, ref width, ref height))
					{
						ell.X = x;
						ell.Y = y;
						ell.Width = width;
						ell.Height = height;
					}
				} break;
				case ImGearARTMarkType.Ruler:
				{
					ImGearARTRuler ruler = _mark as ImGearARTRuler;
					if(_pointID == 0)
						ruler.StartPoint = resizePoint(points);
					if(_pointID == 1)
						ruler.EndPoint = resizePoint(points);
				} break;
				case ImGearARTMarkType.Polygon:
				{
					ImGearARTPolygon pg = _mark as ImGearARTPolygon;
					// SetPoint receives _pointID unchecked, so the handle index must be valid for
					// the mark's point list.
					pg.SetPoint(_pointID, resizePoint(points));
				} break;
				case ImGearARTMarkType.PolyRuler:
				{
					ImGearARTPolyRuler pyr = _mark as ImGearARTPolyRuler;
					pyr.SetPoint(_pointID, resizePoint(points));
				} break;
				case ImGearARTMarkType.Curve:
				{
					ImGearARTCurve cur = _mark as ImGearARTCurve;
					cur.SetPoint(_pointID, resizePoint(points));
				} break;
				case ImGearARTMarkType.PointMark:
				{
					// Moving a point mark's only handle moves the whole mark to the drag position.
					ImGearARTPoint pt = _mark as ImGearARTPoint;
					pt.X = resizePoint(points).X;
					pt.Y = resizePoint(points).Y;
				} break;
				case ImGearARTMarkType.Protractor:
				{
					ImGearARTProtractor protractor = _mark as ImGearARTProtractor;

				    if (points.Length <= 1)
				        break;

				    if(_pointID == 0)
						protractor.StartPoint = resizePoint(points);
					if(_pointID == 1)
						protractor.HeadPoint = resizePoint(points);
					if(_pointID == 2)
						protractor.EndPoint = resizePoint(points);

				}
				break;
				case ImGearARTMarkType.Polyline:
				{
					ImGearARTPolyline pl = _mark as ImGearARTPolyline;
					pl.SetPoint(_pointID, resizePoint(points));
				} break;

				case ImGearARTMarkType.Image:
				{
					ImGearARTImage image = _mark as ImGearARTImage;

				    int x = image.X;
				    int y = image.Y;
				    int width = image.Width;
				    int height = image.Height;
				    
                    if (resizeRect(points, ref x, ref y, ref width, ref height))
                    {
                        image.X = x;
                        image.Y = y;
                        image.Width = width;
                        image.Height = height;
                    }
				} break;
			}
			
			// Fires on every Draw that reaches this point, including mark types the switch does
			// not handle.
			this._annotator.FireModifyEvent(new ModifyMarkEventArgs(this._mark, ModifyReason.Resize));
            _annotator.PageView.UpdateAnnotations(true);
		}
		
		public override void Complete(ImGearPoint[] points)
		{
			if(_mark != null)
				NormalizeCurrentItemRect();
		}

        /// <summary>
        /// Dragging an edge past the opposite one leaves negative width or height in Bounds;
        /// swapping the edges restores a positive extent. Only image, rectangle, ellipse and text
        /// marks get the reordered bounds written back.
        /// </summary>
        private void NormalizeCurrentItemRect()
        {
            ImGearARTMark m = this._mark;
            ImGearRectangle bounds = m.Bounds;

            if (bounds.Width < 0)
            {
                int t = bounds.Right;
                bounds.Right = bounds.Left;
                bounds.Left = t;
            }

            if (bounds.Height < 0)
            {
                int t = bounds.Top;
                bounds.Top = bounds.Bottom;
                bounds.Bottom = t;
            }

            switch (m.Type)
            {
                case ImGearARTMarkType.Image:
                    {
                        ImGearARTImage obj = (ImGearARTImage)m;
                        obj.X = bounds.Left;
                        obj.Y = bounds.Top;
                        obj.Width = bounds.Width;
                        obj.Height = bounds.Height;
                    } break;
                case ImGearARTMarkType.Rectangle:
                    {
                        ImGearARTRectangle obj = (ImGearARTRectangle)m;
                        obj.X = bounds.Left;
                        obj.Y = bounds.Top;
                        obj.Width = bounds.Width;
                        obj.Height = bounds.Height;
                    } break;
                case ImGearARTMarkType.Ellipse:
                    {
                        ImGearARTEllipse obj = (ImGearARTEllipse)m;
                        obj.X = bounds.Left;
                        obj.Y = bounds.Top;
                        obj.Width = bounds.Width;
                        obj.Height = bounds.Height;
                    } break;
                case ImGearARTMarkType.Text:
                    {
                        ImGearARTText obj = (ImGearARTText)m;
                        obj.X = bounds.Left;
                        obj.Y = bounds.Top;
                        obj.Width = bounds.Width;
                        obj.Height = bounds.Height;
                    } break;
            }
        }
		
		/// <summary>
		/// Keeps the opposite edge fixed while moving the dragged one. Returns false with fewer
		/// than two points, so the caller leaves the mark untouched. An unmatched _type changes
		/// nothing but still returns true.
		/// </summary>
		private bool resizeRect(ImGearPoint[] points, ref int X, ref int Y, ref int Width, ref int Height)
		{
			ImGearPoint[] p = points;
			if(p.Length > 1)
			{
				switch(_type)
				{
					case ResizeType.W:
						// West edge: X=10, Width=50, drag to 20 gives Width 40 and X 20, so the
						// right edge stays put.
						Width = Width - (p[1].X - X);
						X = p[1].X;
						break;
					case ResizeType.E:
						// Simplifies to p.X - X + 1, so the dragged column is included: X=10, drag
						// to 70 gives Width 61.
						Width = Width + (p[1].X - X - Width + 1);
						break;
					case ResizeType.N:
						// North edge behaves like West on the Y axis.
						Height = Height - (p[1].Y - Y);
						Y = p[1].Y;
						break;
					case ResizeType.S:
						// South edge behaves like East: Height becomes p.Y - Y + 1.
						Height = Height + (p[1].Y - Y - Height + 1);
						break;
					// Corner cases combine one vertical and one horizontal edge rule, both using
					// the same drag point.
					case ResizeType.NW:
						Height = Height - (p[1].Y - Y);
						Y = p[1].Y;
						Width = Width - (p[1].X - X);
						X = p[1].X;
						break;
					case ResizeType.NE:
						Height = Height - (p[1].Y - Y);
						Y = p[1].Y;
						Width = Width + (p[1].X - X - Width + 1);
						break;
					case ResizeType.SW:
						Height = Height + (p[1].Y - Y - Height + 1);
						Width = Width - (p[1].X - X);
						X = p[1].X;
						break;
					case ResizeType.SE:
						Height = Height + (p[1].Y - Y - Height + 1);
						Width = Width + (p[1].X - X - Width + 1);
						break;
				}
				
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns a new point built from the drag position points[1]; the start point points[0] is
		/// not used.
		/// </summary>
		private ImGearPoint resizePoint(ImGearPoint[] points)
        {
			return new ImGearPoint(points[1].X, points[1].Y);
		}
	}
}
