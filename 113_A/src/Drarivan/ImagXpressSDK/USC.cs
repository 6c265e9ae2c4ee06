/*
 * Records a stream's length when constructed (0 for a null stream), and copies only that size when
 * cloned through either Clone path.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;

namespace Drarivan.ImagXpressSDK
{
	internal class USC : ICloneable
	{
		public USC(Stream stream)
		{
			Size = (stream != null) ? stream.Length : 0;
		}

		private USC()
		{
		}

		public long Size { get; private set; }

		object ICloneable.Clone()
		{
			return (Clone());
		}

		public USC Clone()
		{
			var info = new USC();
			info.Size = Size;
			return (info);
		}
	}
}
