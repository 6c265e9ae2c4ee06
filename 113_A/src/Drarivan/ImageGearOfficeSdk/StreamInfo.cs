/*
 * Records a stream's length and, for file streams only, its directory and its file name without
 * extension; other streams leave both null.
 */
using System;
using System.Windows;

namespace Drarivan.ImageGearOfficeSdk
{
	class StreamInfo : ICloneable
	{
		private long _size;
		private string _path;
		private string _fileName;

		/*******************************************/

		public StreamInfo(System.IO.Stream stream)
		{
			// A null stream gives a size of 0 instead of throwing.
			Size = (stream == null) ? 0 : stream.Length;

			if (stream is System.IO.FileStream)
			{
				System.IO.FileStream fileStream = (System.IO.FileStream)stream;

				// Example: a stream on C:\docs\deck.pptx gives FilePath C:\docs\ with the
				// separator appended, and FileName deck.
				FilePath = System.IO.Path.GetDirectoryName(fileStream.Name) + System.IO.Path.DirectorySeparatorChar;
				FileName = System.IO.Path.GetFileNameWithoutExtension(fileStream.Name);
			}
			
		}
		private StreamInfo()
		{
		}

		/*******************************************/

		public long Size
		{
			get { return _size; }
			private set { _size = value; }
		}
		public string FilePath
		{
			get { return _path; }
			private set { _path = value; }
		}
		public string FileName
		{
			get { return _fileName; }
			private set { _fileName = value; }
		}

		/****************************************************/

		object ICloneable.Clone()
		{
			return Copy();
		}

		/// <summary>
		/// The copy carries only Size, so FilePath and FileName are null in the result even when
		/// the source has them.
		/// </summary>
		public StreamInfo Copy()
		{
			StreamInfo result = new StreamInfo();
			result.Size = Size;
			return result;
		}
	}
}
