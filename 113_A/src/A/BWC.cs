using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using A;

namespace A
{
	/// <summary>
	/// Represents a Container box that holds "static" content.
	/// </summary>
	abstract class BWC : KRC
	{
		#region Text Style Data Variables

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="Brush"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty K = DependencyProperty.Register( WLD.B( 1456 ), typeof( Brush ), typeof( BWC ), new PropertyMetadata( ( PropertyChangedCallback )null ) );

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="FontFamily"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty L = DependencyProperty.Register( WLD.B( 1477 ), typeof( FontFamily ), typeof( BWC ), new PropertyMetadata( new FontFamily( WLD.B( 1498 ) ) ) );

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="double"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty M = DependencyProperty.Register( WLD.B( 1513 ), typeof( double ), typeof( BWC ), new PropertyMetadata( TSC.LeftRightRatio * 11D ) );

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="FontStretch"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty N = DependencyProperty.Register( WLD.B( 1530 ), typeof( FontStretch ), typeof( BWC ), new PropertyMetadata( System.Windows.FontStretches.Normal ) );

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="FontStyle"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty O = DependencyProperty.Register( WLD.B( 1553 ), typeof( FontStyle ), typeof( BWC ), new PropertyMetadata( System.Windows.FontStyles.Normal ) );

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="FontWeight"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty P = DependencyProperty.Register( WLD.B( 1572 ), typeof( FontWeight ), typeof( BWC ), new PropertyMetadata( System.Windows.FontWeights.Normal ) );

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="Brush"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty Q = DependencyProperty.Register( WLD.B( 1593 ), typeof( Brush ), typeof( BWC ), new PropertyMetadata( System.Windows.Media.Brushes.Black ) );

		/// <summary>
		/// Identifies a text style dependency property.
		/// <para>Specifies the <see cref="TextEffectCollection"/> value to apply to text styles.</para>
		/// </summary>
		public static readonly DependencyProperty R = DependencyProperty.Register( WLD.B( 1614 ), typeof( TextEffectCollection ), typeof( BWC ), new PropertyMetadata( ( PropertyChangedCallback )null ) );
		#endregion

		#region Private Fields

		KYC textFlags;
		#endregion
		/// <summary>
		/// Initializes a new instance of the <see cref="BWC"/> class.
		/// </summary>
		/// <param name="group">The logical group container.</param>
		public BWC( JSD group )
			: base( group )
		{
			TextFlags = KYC.None;
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the text flags applied to this text box.
		/// </summary>
		public KYC TextFlags
		{
			get
			{
				return textFlags;
			}
			set
			{
				textFlags = value;
			}
		}

		/// <summary>
		/// Gets the effective descent value for the actual text portion of the text box.
		/// </summary>
		public virtual double AD
		{
			get
			{
				// Sum of two bounding box components; DWC subtracts the baseline from this value.
				return BoundingBox.G + BoundingBox.I;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Builds a semicolon-separated list of "name:value" pairs from the style values that are
		/// set on this box. Returns an empty string when none of the seven text style properties is
		/// found.
		/// </summary>
		public virtual string BD()
		{
			bool hasStyle = false;
			FontFamily fontFamily = null;
			if( Style.Z( L, ref fontFamily ) )
			{
				hasStyle = true;
			}
			// Negative infinity marks "no size found", because zero is a valid size and cannot
			// serve as the marker.
			double fontSize = double.NegativeInfinity;
			if( Style.Z( M, ref fontSize ) )
			{
				hasStyle = true;
			}
			FontStretch fontStretch = FontStretches.Normal;
			if( Style.Z( N, ref fontStretch ) )
			{
				hasStyle = true;
			}
			FontStyle fontStyle = FontStyles.Normal;
			if( Style.Z( O, ref fontStyle ) )
			{
				hasStyle = true;
			}
			FontWeight fontWeight = FontWeights.Normal;
			if( Style.Z( P, ref fontWeight ) )
			{
				hasStyle = true;
			}
			Brush foreground = null;
			if( Style.Z( Q, ref foreground ) )
			{
				hasStyle = true;
			}
			TextEffectCollection textEffects = null;
			if( Style.Z( R, ref textEffects ) )
			{
				hasStyle = true;
			}
			// Each later entry adds ';' only when result is non-empty, so no leading separator
			// appears even if the family text turned out empty.
			String result = String.Empty;
			if( hasStyle )
			{
				String text;
				if( fontFamily != null )
				{
					text = TSC.StringFromFontFamily( fontFamily );
					if( text.Length > 0 )
					{
						result += WLD.B( 1334 ) + ':' + text;
					}
				}
				if( fontSize != Double.NegativeInfinity )
				{
					// The size is rounded to six decimals and formatted with the invariant
					// culture, so the decimal separator does not depend on the thread culture.
					text = WLD.B( 1357 ) + ':' + String.Format( CultureInfo.InvariantCulture, WLD.B( 1376 ), Math.Round( fontSize, 6 ) );
					if( result.Length > 0 )
					{
						result += ';';
					}
					result += text;
				}
				// Stretch, style and weight are written only when they differ from Normal; a value
				// found in the style that equals Normal adds nothing.
				if( fontStretch != System.Windows.FontStretches.Normal )
				{
					text = WLD.B( 1387 ) + ':' + TSC.StringFromFontStretch( fontStretch );
					if( result.Length > 0 )
					{
						result += ';';
					}
					result += text;
				}
				if( fontStyle != System.Windows.FontStyles.Normal )
				{
					text = WLD.B( 1412 ) + ':' + TSC.StringFromFontStyle( fontStyle );
					if( result.Length > 0 )
					{
						result += ';';
					}
					result += text;
				}
				if( fontWeight != System.Windows.FontWeights.Normal )
				{
					text = WLD.B( 1433 ) + ':' + TSC.StringFromFontWeight( fontWeight );
					if( result.Length > 0 )
					{
						result += ';';
					}
					result += text;
				}
				if( foreground != null )
				{
					// Solid brushes are written as a color. Gradient brushes are written through a
					// generated box. Any other brush type is silently left out.
					if( foreground is SolidColorBrush )
					{
						SolidColorBrush solidBrush = foreground as SolidColorBrush;
						text = WLD.B( 799 ) + ':' + TSC.StringFromColor( solidBrush.Color, false );
						if( result.Length > 0 )
						{
							result += ';';
						}
						result += text;
					}
					else if( foreground is GradientBrush )
					{
						KRC gradientBox = null;
						if( foreground is LinearGradientBrush )
						{
							gradientBox = NUC.GE( BindingElement.SP, foreground as LinearGradientBrush );
						}
						else if( foreground is RadialGradientBrush )
						{
							gradientBox = DKD.GE( this, foreground as RadialGradientBrush );
						}
						if( gradientBox != null )
						{
							// This Format call has no culture argument, unlike the font size
							// above, so it uses the current culture.
							text = WLD.B( 799 ) + ':' + String.Format( WLD.B( 3144 ), gradientBox.FD );
							if( result.Length > 0 )
							{
								result += ';';
							}
							result += text;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a value indicating whether a specified TextFlags value is
		/// set for this text box.
		/// </summary>
		/// <param name="flag">The flag to test.</param>
		/// <returns>
		/// True if the specified flags is set for this box; otherwise, false.
		/// </returns>
		public bool HE( KYC flag )
		{
			// Returns true when any bit of flag is set, not only when all of them are.
			return ( ( TextFlags & flag ) != 0 );
		}

		#endregion
	}
}
