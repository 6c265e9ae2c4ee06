/*
 * Wraps an element's drawing in its own DrawingGroup when JB or IB is set. DB adds the new group
 * to the group returned by context.FB, hands it to context.HB and applies JB as clip and IB as
 * transform before base.DB runs. EB requires FB to return that same group again before calling GB,
 * so DB and EB must run as a pair.
 */
using System;
using System.Windows.Media;

namespace A
{
	internal sealed class ClipGroupRendering : WRD
	{
		public ClipGroupRendering(LSD element) : base(element)
		{
		}

		public override void CB(ASD renderer)
		{
			base.CB(renderer);
		}

		public override void DB(ASD renderer)
		{
			Geometry clipGeometry = this.JB;
			Transform transform = this.IB;
			if (clipGeometry != null || transform != null)
			{
				UCE context = renderer.O;
				this.groupDrawing = new DrawingGroup();
				DrawingGroup parentGroup = context.FB();
				if (parentGroup == null)
				{
					throw new InvalidOperationException(YOE.B(580));
				}
				parentGroup.Children.Add(this.groupDrawing);
				context.HB(this.groupDrawing);
				if (clipGeometry != null)
				{
					this.groupDrawing.ClipGeometry = clipGeometry;
				}
				if (transform != null)
				{
					this.groupDrawing.Transform = transform;
				}
			}
			base.DB(renderer);
		}

		public override void EB(ASD renderer)
		{
			if (this.groupDrawing != null)
			{
				UCE context = renderer.O;
				DrawingGroup currentGroup = context.FB();
				// Throws if FB returns no group, or a different group from the one DB created.
				if (currentGroup == null || currentGroup != this.groupDrawing)
				{
					throw new InvalidOperationException(YOE.B(580));
				}
				DrawingGroup poppedGroup = context.GB();
			}
			base.EB(renderer);
		}

		private DrawingGroup groupDrawing;
	}
}
