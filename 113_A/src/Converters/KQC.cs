/*
 * A text run that behaves like any TextCharacters run for WPF text formatting but also keeps the
 * RXC object passed to its constructor, readable later through Run.
 */
#region MSFT

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;

using W = DocumentFormat.OpenXml.Wordprocessing;
using M = DocumentFormat.OpenXml.Math;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office;

using Converters.Utils;
using Converters.Utils.VML.DP;

#endregion

namespace Converters
{
#endregion

	internal class KQC : System.Windows.Media.TextFormatting.TextCharacters
	{
		RXC mRun;

		public KQC(string text, int offset, int length, System.Windows.Media.TextFormatting.TextRunProperties properties, RXC run)
			: base(text, offset, length, properties)
		{
			// The setter is private, so the RXC cannot be replaced after construction.
			Run = run;
		}

		public RXC Run
		{
			get { return mRun; }
			private set { mRun = value; }
		}
	}
}
