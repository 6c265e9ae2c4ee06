using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The media list of a style sheet of the SVG engine: the media names its text lists, parted by
	/// commas; an empty list stands for all media.
	/// </summary>
	internal sealed class MME : LME
	{
		private List<string> media = new List<string>();

		public MME()
		{
		}

		public MME(string text)
		{
			foreach (string name in text.Split(','))
			{
				if (name.Trim().Length > 0)
				{
					this.media.Add(name.Trim());
				}
			}
		}
	}
}
