namespace ImageGear.Recognition
{
	using System;

	/// <summary>
	/// Event Arguments for CheckWord event handler.
	/// </summary>
	[Obsolete("This class is deprecated and will be removed from the public API in a future release.")]
	public sealed class ImGearRecCheckWordEventArgs : System.EventArgs
	{
		private readonly string m_sCheckWord;
		/// <summary>
		/// UNRESOLVED is the starting value. A handler that does not set Opinion leaves the engine
		/// to decide.
		/// </summary>
		private ImGearRecCheckWordOpinion m_nOpinion = ImGearRecCheckWordOpinion.UNRESOLVED;

		internal ImGearRecCheckWordEventArgs(string CheckWord)
		{
			m_sCheckWord = CheckWord;
		}
		
		/// <summary>The unrecognized word that needs your opinion.</summary>
		public string CheckWord { get { return m_sCheckWord; } }

		/// <summary>Opinion about unrecognized word.</summary>
		public ImGearRecCheckWordOpinion Opinion
		{
			get { return m_nOpinion; }
			set { m_nOpinion = value; }
		}
	}
}
