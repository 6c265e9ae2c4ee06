namespace A
{
	/// <summary>
	/// The base of the layered advanced formats. QFB reads one channel of planar data: it keeps
	/// its own place in the shared stream F, which D returns to and E moves on.
	/// </summary>
	internal abstract class AGB
	{
		internal class QFB
		{
			public FH F;

			private long position;

			public QFB(FH stream)
			{
				F = stream;
				position = stream.PB;
			}

			/// <summary>Moves the stream to this channel's place.</summary>
			public void D()
			{
				F.SB(position, EZ.A);
			}

			/// <summary>Keeps the stream's place as this channel's place.</summary>
			public void E()
			{
				position = F.PB;
			}
		}
	}
}
