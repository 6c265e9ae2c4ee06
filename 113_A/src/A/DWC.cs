using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.TextFormatting;
using A;

namespace A
{
	/// <summary>
	/// Base for text runs that take part in one text session. Position stays -1 until a run is
	/// placed.
	/// </summary>
	abstract class DWC : BWC, CWC
	{
		int position;
		LTC metrics;
		List<KRC> decorations;
		bool isFormatted;
		bool hasFixedSize;
		bool hasFixedPosition;
		#region Dependency Properties

		/// <summary>
		/// Identifies the baseline alignment dependency property.
		/// </summary>
		public static readonly DependencyProperty T = DependencyProperty.Register( WLD.B( 1637 ), typeof( BaselineAlignment ), typeof( DWC ), new PropertyMetadata( BaselineAlignment.Baseline ) );

		/// <summary>
		/// Identifies the text decorations dependency property.
		/// <para>Specifies the <see cref="TextDecorationCollection"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty U = DependencyProperty.Register( WLD.B( 1672 ), typeof( TextDecorationCollection ), typeof( DWC ), new PropertyMetadata( ( PropertyChangedCallback )null ) );

		#endregion
		/// <summary>
		/// Gets the length of the text session containing this text box.
		/// </summary>
		public abstract int CD
		{
			get;
		}

		/// <summary>
		/// Gets or sets the starting position of this text.
		/// </summary>
		public int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}
		public LTC Metrics
		{
			get
			{
				return metrics;
			}
			set
			{
				metrics = value;
			}
		}
		public List<KRC> Decorations
		{
			get
			{
				return decorations;
			}
			private set
			{
				decorations = value;
			}
		}
		public virtual bool IsFormatted
		{
			get
			{
				return isFormatted;
			}
			set
			{
				isFormatted = value;
			}
		}
		public virtual bool HasFixedSize
		{
			get
			{
				return hasFixedSize;
			}
			set
			{
				hasFixedSize = value;
			}
		}
		public virtual bool HasFixedPosition
		{
			get
			{
				return hasFixedPosition;
			}
			set
			{
				hasFixedPosition = value;
			}
		}
		public virtual bool ED
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Without metrics this falls back to the plain box value, and the baseline is not
		/// subtracted.
		/// </summary>
		public override double AD
		{
			get
			{
				double descent = base.AD;
				if( Metrics != null )
				{
					descent -= Metrics.ActualBaseline;
				}
				return descent;
			}
		}
		public DWC( JSD group )
			: base( group )
		{
			Position = -1;
			Metrics = null;
			Decorations = null;
		}

		#region Public Methods

		/// <summary>
		/// The list is created on the first add, so Decorations stays null for a run that never
		/// gets a decoration.
		/// </summary>
		public void IE( KRC decoration )
		{
			if( Decorations == null )
			{
				Decorations = new List<KRC>();
			}
			Decorations.Add( decoration );
		}

		/// <summary>
		/// Formats a run in one text session. Identifies each point that separates
		/// one run from the next and represents that point with a <see cref="TextRun"/>
		/// object.
		/// </summary>
		/// <param name="formatter"></param>
		/// <returns>The first <see cref="TextRun"/> object that represents the text format</returns>
		public abstract TextRun DD( PowerPointCore formatter );
		#endregion
	}
}

namespace A
{
	/// <summary>
	/// Tab Character Run
	/// </summary>
	class FWC : DWC
	{
		/// <summary>
		/// A tab stop: a position plus Open XML alignment and leader. Comparison and sorting use
		/// only Position, so two stops at the same place compare equal even if their type or leader
		/// differs.
		/// </summary>
		internal class EWC : IComparable, IComparable<EWC>, ICloneable
		{
			double position;
			DocumentFormat.OpenXml.Wordprocessing.TabStopValues tabType;
			DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues leader;

			public EWC( double position, DocumentFormat.OpenXml.Wordprocessing.TabStopValues tabType, DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues leader )
			{
				Position = position;
				TabType = tabType;
				Leader = leader;
			}

			public double Position
			{
				get
				{
					return position;
				}
				set
				{
					position = value;
				}
			}
			public DocumentFormat.OpenXml.Wordprocessing.TabStopValues TabType
			{
				get
				{
					return tabType;
				}
				private set
				{
					tabType = value;
				}
			}
			public DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues Leader
			{
				get
				{
					return leader;
				}
				private set
				{
					leader = value;
				}
			}
			#region IComparable<EWC> Members

			int IComparable.CompareTo( object obj )
			{
				return CompareTo( obj as EWC );
			}

			public int CompareTo( EWC other )
			{
				if( other == null )
				{
					// By definition any object compares greater than null
					return 1;
				}
				if( Position < other.Position )
				{
					return -1;
				}
				else if( Position != other.Position )
				{
					return 1;
				}
				return 0;
			}
			#endregion
			#region ICloneable Members

			object ICloneable.Clone()
			{
				return F();
			}

			#endregion
			/// <summary>
			/// Creates a new object that is a copy of the current instance.
			/// </summary>
			/// <returns>
			/// A new object that is a copy of this instance.
			/// </returns>
			public EWC F()
			{
				// Copies by value. Shift later moves positions in place, so a list that other runs
				// share needs copies first.
				EWC copy = new EWC( Position, TabType, Leader );
				return copy;
			}
		}

		#region Static Fields

		static double defaultTabSpacing;
		#endregion
		#region Private Fields

		KTC tabRun;
		List<EWC> customTabStops;
		#endregion
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "By design overriden method cannot be called in the constructor." )]
		public FWC( YXC style, PowerPointCore formatter )
			: base( null )
		{
			Style = style;
			// The formatter for this run is pre-classed as static text, so can 
			// safely call virtual methods with "this" object to initialize this run.
			tabRun = new KTC( this, formatter );
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating that the default tab stops are spaced the specified amount.
		/// </summary>
		/// <value>The spacing for default tab stops, in points.</value>
		public static double JE
		{
			get
			{
				return defaultTabSpacing;
			}
			set
			{
				defaultTabSpacing = value;
			}
		}
		/// <summary>
		/// Gets the length of the text session containing this text box.
		/// </summary>
		public override int CD
		{
			get { return 1; }
		}
		public override bool ED
		{
			get
			{
				return true;
			}
		}
		public List<EWC> CustomTabStops
		{
			get
			{
				return customTabStops;
			}
			set
			{
				customTabStops = value;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the left, center, right and similar stops sorted by position, or null when none
		/// remain. Clear, decimal and bar stops are skipped, as are stops without a position. Twips
		/// are divided by 20 to get points, then scaled by TSC.LeftRightRatio; for example, 1440 twips gives 72
		/// * TSC.LeftRightRatio.
		/// </summary>
		public static List<EWC> KE( DocumentFormat.OpenXml.Wordprocessing.Tabs tabs )
		{
			List<EWC> result = new List<EWC>();
			foreach( DocumentFormat.OpenXml.OpenXmlElement element in tabs.Elements() )
			{
				DocumentFormat.OpenXml.Wordprocessing.TabStop tabStop = element as DocumentFormat.OpenXml.Wordprocessing.TabStop;
				if( tabStop != null )
				{
					if( tabStop.Position != null && tabStop.Position.HasValue )
					{
						// A tab stop has its position expressed in twips (1/1440").
						if( tabStop.Val == null || !tabStop.Val.HasValue )
						{
							// When the tab type isn't specified use "left" aligned by default
							result.Add( new EWC( ( double )tabStop.Position / 20 * TSC.LeftRightRatio, DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Left, ( tabStop.Leader != null && tabStop.Leader.HasValue ? tabStop.Leader.Value : DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues.None ) ) );
						}
						else
						{
							switch( tabStop.Val.Value )
							{
								case DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Clear:
								case DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Decimal:
								case DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Bar:
									continue;
							}
							result.Add( new EWC( ( double )tabStop.Position / 20 * TSC.LeftRightRatio, tabStop.Val.Value, ( tabStop.Leader != null && tabStop.Leader.HasValue ? tabStop.Leader.Value : DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues.None ) ) );
						}
					}
				}
			}
			switch( result.Count )
			{
				case 0:
					return null;
				case 1:
					break;
				default:
					result.Sort();
					break;
			}
			return result;
		}

		/// <summary>
		/// Either side may be null; the result is null when both sides are empty. The result is a
		/// new list, but the EWC objects in it are still shared with the inputs.
		/// </summary>
		public static List<EWC> LE( List<EWC> first, List<EWC> second )
		{
			if( first == null )
			{
				if( second == null || second.Count == 0 )
				{
					return null;
				}
				return new List<EWC>( second );
			}
			if( second == null )
			{
				if( first.Count == 0 )
				{
					return null;
				}
				return new List<EWC>( first );
			}
			List<EWC> merged = new List<EWC>( first );
			merged.AddRange( second );
			merged.Sort();
			// Remove duplicates
			for( int tabIndex = 0; tabIndex < merged.Count; tabIndex++ )
			{
				if( tabIndex + 1 < merged.Count )
				{
					// This tests reference equality, so only the same instance listed twice is
					// removed. Two distinct stops at the same position both stay.
					if( merged[ tabIndex ] == merged[ tabIndex + 1 ] )
					{
						merged.RemoveAt( tabIndex + 1 );
					}
				}
			}
			return merged;
		}

		/// <summary>
		/// With add true, every stop moves by offset. With add false, each position is mirrored as
		/// offset minus position. This changes the stops in place.
		/// </summary>
		public static void ME( List<EWC> tabStops, double offset, bool add )
		{
			if( tabStops == null )
			{
				return;
			}
			for( int index = 0; index < tabStops.Count; index++ )
			{
				if( add )
				{
					tabStops[ index ].Position += offset;
				}
				else
				{
					tabStops[ index ].Position = offset - tabStops[ index ].Position;
				}
			}
		}

		/// <summary>
		/// Steps by JE from tabStop until it lies at least 1 unit past position in the flow
		/// direction. If JE is zero or has the wrong sign, the loop never ends. Example: position
		/// 50, tabStop 0, JE 36 gives 72.
		/// </summary>
		public static double NE( double position, double tabStop, FlowDirection flowDirection )
		{
			switch( flowDirection )
			{
				case FlowDirection.LeftToRight:
					// Move to the first default tab stop beyond the position
					while( tabStop <= position || Math.Abs( tabStop - position ) < 1D )
					{
						tabStop += JE;
					}
					break;
				default:
					// Move to the first default tab stop beyond the position
					while( tabStop >= position || Math.Abs( tabStop - position ) < 1D )
					{
						tabStop -= JE;
					}
					break;
			}
			return tabStop;
		}

		public override KRC SC( OIE context )
		{
			// There is no visible reson for this run to ask for more portion objects.
			return this;
		}

		public override void WC( double width, double height )
		{
		}

		/// <summary>
		/// Returns the tab run of this box.
		/// </summary>
		public override TextRun DD( PowerPointCore formatter )
		{
			return tabRun;
		}

		/// <summary>
		/// Custom stops must be sorted ascending. In the left-to-right case, the first stop past
		/// position is the nearest one.
		/// </summary>
		public override void XC( double position, double top, double height, double tabStop, double maxWidth, FlowDirection flowDirection, PowerPointCore formatter )
		{
			base.XC( position, top, height, tabStop, maxWidth, flowDirection, formatter );
			switch( flowDirection )
			{
				case FlowDirection.LeftToRight:
					if( CustomTabStops != null )
					{
						// When no custom stop lies past position, tabStop keeps the caller's value
						// and the default stepping below takes over.
						foreach( FWC.EWC customTabStop in CustomTabStops )
						{
							if( customTabStop.Position > position )
							{
								// Found the first custom tab stop after current position
								tabStop = customTabStop.Position;
								break;
							}
						}
					}
					// Move to the first default tab stop beyond the position
					while( tabStop <= position || Math.Abs( tabStop - position ) < 1D )
					{
						tabStop += JE;
					}
					break;
				default:
					if( CustomTabStops != null )
					{
						// This walks the ascending list backwards, so the first stop found below
						// position is the nearest one.
						for( int index = CustomTabStops.Count - 1; index >= 0; index-- )
						{
							FWC.EWC customTabStop = CustomTabStops[ index ];
							if( customTabStop.Position < position )
							{
								// Found the first custom tab stop before current position
								tabStop = customTabStop.Position;
								break;
							}
						}
					}
					// Move to the first default tab stop beyond the position
					while( tabStop >= position || Math.Abs( tabStop - position ) < 1D )
					{
						tabStop -= JE;
					}
					break;
			}
			// The width is the distance to the chosen stop, capped at maxWidth.
			BoundingBox.H = Math.Min( Math.Abs( tabStop - position ), maxWidth );
		}
		#endregion
	}
}
