/*
 * Lays out a chart category axis whose ticks are category indexes rather than numeric values. The
 * constructor passes the axis id, position, scaling and tick-label position to the base class and
 * registers the text properties and title. SE takes the tick count from the longest series and
 * derives the step from it. MeasureLabels records both the widest whole label and the widest
 * single word, so a horizontal axis can measure its labels again wrapped to a narrower width. UE
 * turns a tick value back into category text by rounding it to an index.
 */
using System;
using DocumentFormat.OpenXml.Drawing.Charts;

namespace A
{
	internal class THD : SHD
	{
		private readonly CategoryAxis _axis;
		private double _maxWordWidth;
		public THD( CategoryAxis axis, NAD xmlLinkProvider, GRC presentationBindingProvider ) : base( TVC.A, (uint)( (UnsignedIntegerType)axis.AxisId ).Val, xmlLinkProvider, presentationBindingProvider, ( (AxisPositionValues)axis.AxisPosition.Val ), axis.Scaling, (TickLabelPositionValues)axis.TickLabelPosition.Val )
		{
			_axis = axis;
			PE( _axis.TextProperties );
			PE( _axis.Title );
		}
		private static readonly char[] _wordSeparators = new[] { ' ' };
		public override bool QE
		{
			get
			{
				if( _axis.Delete != null )
				{
					return ( (BooleanType)_axis.Delete ).Val;
				}
				return false;
			}
		}
		public override double RE
		{
			get
			{
				// The label offset is a percentage of SH: with SH 10 and LabelOffset 100 the
				// result is 20.
				return SH + SH * LabelOffset / 100;
			}
		}
		public override void PE()
		{
			CI( _axis );
			MeasureLabels( GG.VE.H );
		}
		public override void SE()
		{
			base.SE();
			MajorTickCount = 0;
			foreach( MLD series in RH )
			{
				// The tick count is the largest YI among all series; series with 4, 5 and 3 give
				// 5.
				MajorTickCount = Math.Max( MajorTickCount, series.YI );
			}
			if( CrossingAxis.CrossType == CrossBetweenValues.MidpointCategory )
			{
				// Midpoint crossing drops one tick, but never below zero; otherwise ValueOffset
				// places categories half a step in from the ticks.
				MajorTickCount = Math.Max( 0, MajorTickCount - 1 );
			}
			else
			{
				ValueOffset = 0.5;
			}
			// When MajorTickCount is 0 the whole axis length is used as the step.
			MajorTickStep = ( MajorTickCount > 0 ) ? QH / MajorTickCount : QH;
			MinValue = 0;
			MaxValue = MajorTickCount;
			LabelStep = ( LabelSkip > 0 ) ? LabelSkip : 1;
			if( !IsVertical )
			{
				// Wrapping may shrink labels to the tick step but never below the widest word, nor
				// above the first measurement: LabelWidth 80, widest word 30 and step 50 give 50.
				double lw = Math.Min( LabelWidth, Math.Max( _maxWordWidth, MajorTickStep ) );
				MeasureLabels( lw );
			}
		}
		public override void TE()
		{
			base.TE();
			DI( _axis.MajorTickMark );
			EI( _axis.MinorTickMark, false );
		}
		protected override string UE( double value )
		{
			// Math.Round rounds halves to even, so 2.5 gives index 2; the first series with
			// non-empty text at that index supplies the label.
			int index = (int)Math.Round( value, 0 );
			foreach( MLD point in RH )
			{
				if( point.CategoryAxisValues != null )
				{
					string stringValue = point.CategoryAxisValues.H( index );
					if( !string.IsNullOrEmpty( stringValue ) )
					{
						return stringValue;
					}
				}
				
			}
			return "";
		}

		private void MeasureLabels( double lineWidth )
		{
			if( TickLabelPosition == TickLabelPositionValues.None )
			{
				return;
			}
			ERC measurement = new ERC( GG );
			// The widths are reset so that each call reflects only the line width passed in.
			_maxWordWidth = 0;
			LabelWidth = 0;

			foreach( MLD point in RH )
			{
				if( point.CategoryAxisValues != null )
				{
					for( int i = 0; i < point.CategoryAxisValues.F; i++ )
					{
						string stringValue = point.CategoryAxisValues.H( i );
						if( !string.IsNullOrEmpty( stringValue ) )
						{
							OTD labelSize = measurement.DF( stringValue, ( Paragraph != null ) ? Paragraph : GG.Paragraph, lineWidth );
							LabelWidth = Math.Max( labelSize.H, LabelWidth );
							LabelHeight = Math.Max( labelSize.I, LabelHeight );
							// Space-separated words, with empty entries dropped, feed
							// _maxWordWidth, which SE uses as the floor for wrapping.
							string[] labels = stringValue.Split( _wordSeparators, StringSplitOptions.RemoveEmptyEntries );
							foreach( string label in labels )
							{
								OTD wordSize = measurement.DF( label, ( Paragraph != null ) ? Paragraph : GG.Paragraph, lineWidth );
								_maxWordWidth = Math.Max( wordSize.H, _maxWordWidth );
							}
						}
					}
				}

			}
		}
	}
}
