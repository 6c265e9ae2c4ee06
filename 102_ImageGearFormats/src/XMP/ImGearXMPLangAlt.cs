using System;
using System.Collections.Generic;
using ImageGear.Formats.Common;

namespace ImageGear.Formats.XMP
{
	/// <summary>
	/// Defines an XMP Language Alternative.
	/// </summary>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPProperty"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPValue"/>

	public class ImGearXMPLangAlt
	{
		#region Fields

		/// <summary>
		/// Each entry pairs a text with a language key. Lookups and updates go by exact string
		/// equality on the key, and a key is expected to appear at most once, because SetLang
		/// removes only the first match it finds.
		/// </summary>
		private List<LI> items;

		#endregion

		#region Public

		#region Constructors

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPLangAlt</strong> class.
		/// </summary>
		public ImGearXMPLangAlt()
		{
			// The list starts empty, so every language property reads null until it is set.
			this.items = new List<LI>();
		}

		#endregion

		#endregion

		#region Internal

		#region Constructors

		/// <summary>
		/// Builds the alternative from parsed entries. Each entry is copied into a new LI so later
		/// changes to the caller's array do not reach this object. A null array throws when its
		/// Length is read.
		/// </summary>
		internal ImGearXMPLangAlt( LI[] li )
		{
			// Duplicate keys in the input are kept as they are. After that, GetLang returns only
			// the first of them and SetLang removes only the first.
			this.items = new List<LI>();
			for( int i=0; i<li.Length; ++i )
				this.items.Add( new LI( li[i].text, li[i].lang ) );
		}

		#endregion

		/// <summary>
		/// Returns copies in insertion order, so callers can change the result without touching
		/// this object. An empty alternative gives a zero-length array, not null.
		/// </summary>
		internal LI[] GetLIs()
		{
			LI[] li = new LI[this.items.Count];
			for( int i=0; i<this.items.Count; ++i )
				li[i] = new LI( this.items[i].text, this.items[i].lang );

			return li;
		}

		#endregion

		#region Private

		#region Methods

		/// <summary>
		/// Linear search with the == operator, which compares strings by value and is
		/// case-sensitive. So "en-US" and "en-us" count as different keys. Returns null when no
		/// entry matches, which is the same result as an entry that was never set.
		/// </summary>
		private string GetLang( string lang )
		{
			string ret = null;

			for( int i=0; i<this.items.Count; ++i )
				if( this.items[i].lang == lang )
				{
					// The first match wins, so if a key appears twice, the later entry can never
					// be read.
					ret = this.items[i].text;					
					break;
				}

			return ret;
		}

		/// <summary>
		/// Replaces the text for a key. The old entry is removed and the new one is appended at the
		/// end of the list, so setting a key moves it to the last position. That changes the order
		/// GetLIs reports.
		/// </summary>
		private void SetLang( string lang, string text )
		{
			for( int i=0; i<this.items.Count; ++i )
				if( this.items[i].lang == lang )
				{
					// Removing inside the loop is only safe because of the break right after it.
					// Without the break, the indexes would shift and the next entry would be
					// skipped.
					this.items.RemoveAt( i );
					break;
				}

			// A null value deletes the key and adds nothing back. An empty string is still stored
			// as an entry.
			if( text != null )
				this.items.Add( new LI( text, lang ) );
		}

		#endregion

		#endregion

		#region Public

		#region Properties

		/// <summary>
		/// Gets or sets the default text.
		/// </summary>
		public string Default
		{
			// Default reads and writes the same list as the named languages. It is simply the
			// entry stored under the x_default key, with no fallback: if that key is absent, the
			// result is null, even when other languages have text.
			get { return this.GetLang( StringsResource.x_default ); }
			set { this.SetLang( StringsResource.x_default, value ); }
		}

		/// <summary>
		/// Gets or sets the Afrikaans text.
		/// </summary>
		public string Afrikaans
		{
			get { return this.GetLang( StringsResource.af ); }
			set { this.SetLang( StringsResource.af, value ); }
		}

		/// <summary>
		/// Gets or sets the Albanian text.
		/// </summary>
		public string Albanian
		{
			get { return this.GetLang( StringsResource.sq ); }
			set { this.SetLang( StringsResource.sq, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (United Arab Emirates) text.
		/// </summary>
		public string ArabicUnitedArabEmirates
		{
			get { return this.GetLang( StringsResource.ar_ae ); }
			set { this.SetLang( StringsResource.ar_ae, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Bahrain) text.
		/// </summary>
		public string ArabicBahrain
		{
			get { return this.GetLang( StringsResource.ar_bh ); }
			set { this.SetLang( StringsResource.ar_bh, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Algeria) text.
		/// </summary>
		public string ArabicAlgeria
		{
			get { return this.GetLang( StringsResource.ar_dz ); }
			set { this.SetLang( StringsResource.ar_dz, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Egypt) text.
		/// </summary>
		public string ArabicEgypt
		{
			get { return this.GetLang( StringsResource.ar_eg ); }
			set { this.SetLang( StringsResource.ar_eg, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Iraq) text.
		/// </summary>
		public string ArabicIraq
		{
			get { return this.GetLang( StringsResource.ar_iq ); }
			set { this.SetLang( StringsResource.ar_iq, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Jordan) text.
		/// </summary>
		public string ArabicJordan
		{
			get { return this.GetLang( StringsResource.ar_jo ); }
			set { this.SetLang( StringsResource.ar_jo, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Kuwait) text.
		/// </summary>
		public string ArabicKuwait
		{
			get { return this.GetLang( StringsResource.ar_kw ); }
			set { this.SetLang( StringsResource.ar_kw, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Lebanon) text.
		/// </summary>
		public string ArabicLebanon
		{
			get { return this.GetLang( StringsResource.ar_lb ); }
			set { this.SetLang( StringsResource.ar_lb, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Libya) text.
		/// </summary>
		public string ArabicLibya
		{
			get { return this.GetLang( StringsResource.ar_ly ); }
			set { this.SetLang( StringsResource.ar_ly, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Morocco) text.
		/// </summary>
		public string ArabicMorocco
		{
			get { return this.GetLang( StringsResource.ar_ma ); }
			set { this.SetLang( StringsResource.ar_ma, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Oman) text.
		/// </summary>
		public string ArabicOman
		{
			get { return this.GetLang( StringsResource.ar_om ); }
			set { this.SetLang( StringsResource.ar_om, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Qatar) text.
		/// </summary>
		public string ArabicQatar
		{
			get { return this.GetLang( StringsResource.ar_qa ); }
			set { this.SetLang( StringsResource.ar_qa, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Saudi Arabia) text.
		/// </summary>
		public string ArabicSaudiArabia
		{
			get { return this.GetLang( StringsResource.ar_sa ); }
			set { this.SetLang( StringsResource.ar_sa, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Syria) text.
		/// </summary>
		public string ArabicSyria
		{
			get { return this.GetLang( StringsResource.ar_sy ); }
			set { this.SetLang( StringsResource.ar_sy, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Tunisia) text.
		/// </summary>
		public string ArabicTunisia
		{
			get { return this.GetLang( StringsResource.ar_tn ); }
			set { this.SetLang( StringsResource.ar_tn, value ); }
		}

		/// <summary>
		/// Gets or sets the Arabic (Yemen) text.
		/// </summary>
		public string ArabicYemen
		{
			get { return this.GetLang( StringsResource.ar_ye ); }
			set { this.SetLang( StringsResource.ar_ye, value ); }
		}

		/// <summary>
		/// Gets or sets the Armenian text.
		/// </summary>
		public string Armenian
		{
			get { return this.GetLang( StringsResource.hy ); }
			set { this.SetLang( StringsResource.hy, value ); }
		}

		/// <summary>
		/// Gets or sets the Azeri (Latin) text.
		/// </summary>
		public string AzeriLatin
		{
			// AzeriLatin and AzeriCyrillic both use the az key, so they read and write one shared
			// entry. Setting either one overwrites the other.
			get { return this.GetLang( StringsResource.az ); }
			set { this.SetLang( StringsResource.az, value ); }
		}

		/// <summary>
		/// Gets or sets the Azeri (Cyrillic) text.
		/// </summary>
		public string AzeriCyrillic
		{
			// This uses the same az key as AzeriLatin.
			get { return this.GetLang( StringsResource.az ); }
			set { this.SetLang( StringsResource.az, value ); }
		}

		/// <summary>
		/// Gets or sets the Basque text.
		/// </summary>
		public string Basque
		{
			get { return this.GetLang( StringsResource.eu ); }
			set { this.SetLang( StringsResource.eu, value ); }
		}

		/// <summary>
		/// Gets or sets the Belarusian text.
		/// </summary>
		public string Belarusian
		{
			get { return this.GetLang( StringsResource.be ); }
			set { this.SetLang( StringsResource.be, value ); }
		}

		/// <summary>
		/// Gets or sets the Bulgarian text.
		/// </summary>
		public string Bulgarian
		{
			get { return this.GetLang( StringsResource.bg ); }
			set { this.SetLang( StringsResource.bg, value ); }
		}

		/// <summary>
		/// Gets or sets the Catalan text.
		/// </summary>
		public string Catalan
		{
			get { return this.GetLang( StringsResource.ca ); }
			set { this.SetLang( StringsResource.ca, value ); }
		}

		/// <summary>
		/// Gets or sets the Chinese (China) text.
		/// </summary>
		public string ChineseChina
		{
			get { return this.GetLang( StringsResource.zh_cn ); }
			set { this.SetLang( StringsResource.zh_cn, value ); }
		}

		/// <summary>
		/// Gets or sets the Chinese (Hong Kong SAR) text.
		/// </summary>
		public string ChineseHongKongSAR
		{
			get { return this.GetLang( StringsResource.zh_hk ); }
			set { this.SetLang( StringsResource.zh_hk, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Chinese (Macau SAR) text.
		/// </summary>
		public string ChineseMacauSAR
		{
			get { return this.GetLang( StringsResource.zh_mo ); }
			set { this.SetLang( StringsResource.zh_mo, value ); }
		}

		/// <summary>
		/// Gets or sets the Chinese (Singapore) text.
		/// </summary>
		public string ChineseSingapore
		{
			get { return this.GetLang( StringsResource.zh_sg ); }
			set { this.SetLang( StringsResource.zh_sg, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Chinese (Taiwan) text.
		/// </summary>
		public string ChineseTaiwan
		{
			get { return this.GetLang( StringsResource.zh_tw ); }
			set { this.SetLang( StringsResource.zh_tw, value ); }
		}

		/// <summary>
		/// Gets or sets the Croatian text.
		/// </summary>
		public string Croatian
		{
			get { return this.GetLang( StringsResource.hr ); }
			set { this.SetLang( StringsResource.hr, value ); }
		}

		/// <summary>
		/// Gets or sets the Czech text.
		/// </summary>
		public string Czech
		{
			get { return this.GetLang( StringsResource.cs ); }
			set { this.SetLang( StringsResource.cs, value ); }
		}

		/// <summary>
		/// Gets or sets the Danish text.
		/// </summary>
		public string Danish
		{
			// This is the only Danish key, and it carries a region part, so an entry stored under
			// a bare language key for Danish will not be found here.
			get { return this.GetLang( StringsResource.da_dk ); }
			set { this.SetLang( StringsResource.da_dk, value ); }
		}

		/// <summary>
		/// Gets or sets the Dutch (Netherlands) text.
		/// </summary>
		public string DutchNetherlands
		{
			get { return this.GetLang( StringsResource.nl_nl ); }
			set { this.SetLang( StringsResource.nl_nl, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Dutch (Belgium) text.
		/// </summary>
		public string DutchBelgium
		{
			get { return this.GetLang( StringsResource.nl_be ); }
			set { this.SetLang( StringsResource.nl_be, value ); }
		}

		/// <summary>
		/// Gets or sets the English (Australia) text.
		/// </summary>
		public string EnglishAustralia
		{
			get { return this.GetLang( StringsResource.en_au ); }
			set { this.SetLang( StringsResource.en_au, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (Belize) text.
		/// </summary>
		public string EnglishBelize
		{
			get { return this.GetLang( StringsResource.en_bz ); }
			set { this.SetLang( StringsResource.en_bz, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (Canada) text.
		/// </summary>
		public string EnglishCanada
		{
			get { return this.GetLang( StringsResource.en_ca ); }
			set { this.SetLang( StringsResource.en_ca, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (Caribbean) text.
		/// </summary>
		public string EnglishCaribbean
		{
			get { return this.GetLang( StringsResource.en_cb ); }
			set { this.SetLang( StringsResource.en_cb, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (Ireland) text.
		/// </summary>
		public string EnglishIreland
		{
			get { return this.GetLang( StringsResource.en_ie ); }
			set { this.SetLang( StringsResource.en_ie, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (Jamaica) text.
		/// </summary>
		public string EnglishJamaica
		{
			get { return this.GetLang( StringsResource.en_jm ); }
			set { this.SetLang( StringsResource.en_jm, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (New Zealand) text.
		/// </summary>
		public string EnglishNewZealand
		{
			get { return this.GetLang( StringsResource.en_nz ); }
			set { this.SetLang( StringsResource.en_nz, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (Philippines) text.
		/// </summary>
		public string EnglishPhillippines
		{
			get { return this.GetLang( StringsResource.en_ph ); }
			set { this.SetLang( StringsResource.en_ph, value ); }
		}

		/// <summary>
		/// Gets or sets the English (South Africa) text.
		/// </summary>
		public string EnglishSouthAfrica
		{
			get { return this.GetLang( StringsResource.en_za ); }
			set { this.SetLang( StringsResource.en_za, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (Trinidad) text.
		/// </summary>
		public string EnglishTrinidad
		{
			get { return this.GetLang( StringsResource.en_tt ); }
			set { this.SetLang( StringsResource.en_tt, value ); }
		}

		/// <summary>
		/// Gets or sets the English (United Kingdom) text.
		/// </summary>
		public string EnglishUnitedKingdom
		{
			get { return this.GetLang( StringsResource.en_gb ); }
			set { this.SetLang( StringsResource.en_gb, value ); }
		}
		
		/// <summary>
		/// Gets or sets the English (United States) text.
		/// </summary>
		public string EnglishUnitedStates
		{
			get { return this.GetLang( StringsResource.en_us ); }
			set { this.SetLang( StringsResource.en_us, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Estonian text.
		/// </summary>
		public string Estonian
		{
			get { return this.GetLang( StringsResource.et ); }
			set { this.SetLang( StringsResource.et, value ); }
		}

		/// <summary>
		/// Gets or sets the Farsi text.
		/// </summary>
		public string Farsi
		{
			get { return this.GetLang( StringsResource.fa ); }
			set { this.SetLang( StringsResource.fa, value ); }
		}

		/// <summary>
		/// Gets or sets the Finnish text.
		/// </summary>
		public string Finnish
		{
			get { return this.GetLang( StringsResource.fi ); }
			set { this.SetLang( StringsResource.fi, value ); }
		}

		/// <summary>
		/// Gets or sets the Faroese text.
		/// </summary>
		public string Faroese
		{
			get { return this.GetLang( StringsResource.fo ); }
			set { this.SetLang( StringsResource.fo, value ); }
		}

		/// <summary>
		/// Gets or sets the French (France) text.
		/// </summary>
		public string FrenchFrance
		{
			get { return this.GetLang( StringsResource.fr_fr ); }
			set { this.SetLang( StringsResource.fr_fr, value ); }
		}
		
		/// <summary>
		/// Gets or sets the French (Belgium) text.
		/// </summary>
		public string FrenchBelgium
		{
			get { return this.GetLang( StringsResource.fr_be ); }
			set { this.SetLang( StringsResource.fr_be, value ); }
		}
		
		/// <summary>
		/// Gets or sets the French (Canada) text.
		/// </summary>
		public string FrenchCanada
		{
			get { return this.GetLang( StringsResource.fr_ca ); }
			set { this.SetLang( StringsResource.fr_ca, value ); }
		}
		
		/// <summary>
		/// Gets or sets the French (Luxembourg) text.
		/// </summary>
		public string FrenchLuxembourg
		{
			get { return this.GetLang( StringsResource.fr_lu ); }
			set { this.SetLang( StringsResource.fr_lu, value ); }
		}
		
		/// <summary>
		/// Gets or sets the French (Switzerland) text.
		/// </summary>
		public string FrenchSwitzerland
		{
			get { return this.GetLang( StringsResource.fr_ch ); }
			set { this.SetLang( StringsResource.fr_ch, value ); }
		}

		/// <summary>
		/// Gets or sets the Gaelic (Ireland) text.
		/// </summary>
		public string GaelicIreland
		{
			// GaelicIreland uses gd_ie, while GaelicScotland uses the bare gd key. The two are
			// independent entries.
			get { return this.GetLang( StringsResource.gd_ie ); }
			set { this.SetLang( StringsResource.gd_ie, value ); }
		}

		/// <summary>
		/// Gets or sets the Gaelic (Scotland) text.
		/// </summary>
		public string GaelicScotland
		{
			get { return this.GetLang( StringsResource.gd ); }
			set { this.SetLang( StringsResource.gd, value ); }
		}

		/// <summary>
		/// Gets or sets the German (Germany) text.
		/// </summary>
		public string GermanGermany
		{
			get { return this.GetLang( StringsResource.de_de ); }
			set { this.SetLang( StringsResource.de_de, value ); }
		}
		
		/// <summary>
		/// Gets or sets the German (Austria) text.
		/// </summary>
		public string GermanAustria
		{
			get { return this.GetLang( StringsResource.de_at ); }
			set { this.SetLang( StringsResource.de_at, value ); }
		}
		
		/// <summary>
		/// Gets or sets the German (Liechtenstein) text.
		/// </summary>
		public string GermanLiechtenstein
		{
			get { return this.GetLang( StringsResource.de_li ); }
			set { this.SetLang( StringsResource.de_li, value ); }
		}
		
		/// <summary>
		/// Gets or sets the German (Luxembourg) text.
		/// </summary>
		public string GermanLuxembourg
		{
			get { return this.GetLang( StringsResource.de_lu ); }
			set { this.SetLang( StringsResource.de_lu, value ); }
		}
		
		/// <summary>
		/// Gets or sets the German (Switzerland) text.
		/// </summary>
		public string GermanSwitzerland
		{
			get { return this.GetLang( StringsResource.de_ch ); }
			set { this.SetLang( StringsResource.de_ch, value ); }
		}

		/// <summary>
		/// Gets or sets the Greek text.
		/// </summary>
		public string Greek
		{
			get { return this.GetLang( StringsResource.el ); }
			set { this.SetLang( StringsResource.el, value ); }
		}

		/// <summary>
		/// Gets or sets the Hebrew text.
		/// </summary>
		public string Hebrew
		{
			get { return this.GetLang( StringsResource.he ); }
			set { this.SetLang( StringsResource.he, value ); }
		}

		/// <summary>
		/// Gets or sets the Hindi text.
		/// </summary>
		public string Hindi
		{
			get { return this.GetLang( StringsResource.hi ); }
			set { this.SetLang( StringsResource.hi, value ); }
		}

		/// <summary>
		/// Gets or sets the Hungarian text.
		/// </summary>
		public string Hungarian
		{
			get { return this.GetLang( StringsResource.hu ); }
			set { this.SetLang( StringsResource.hu, value ); }
		}

		/// <summary>
		/// Gets or sets the Icelandic text.
		/// </summary>
		public string Icelandic
		{
			get { return this.GetLang( StringsResource.is_is ); }
			set { this.SetLang( StringsResource.is_is, value ); }
		}

		/// <summary>
		/// Gets or sets the Indonesian text.
		/// </summary>
		public string Indonesian
		{
			get { return this.GetLang( StringsResource.id ); }
			set { this.SetLang( StringsResource.id, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Italian (Italy) text.
		/// </summary>
		public string ItalianItaly
		{
			get { return this.GetLang( StringsResource.it_it ); }
			set { this.SetLang( StringsResource.it_it, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Italian (Switzerland) text.
		/// </summary>
		public string ItalianSwitzerland
		{
			get { return this.GetLang( StringsResource.it_ch ); }
			set { this.SetLang( StringsResource.it_ch, value ); }
		}

		/// <summary>
		/// Gets or sets the Japanese text.
		/// </summary>
		public string Japanese
		{
			get { return this.GetLang( StringsResource.ja ); }
			set { this.SetLang( StringsResource.ja, value ); }
		}

		/// <summary>
		/// Gets or sets the Korean text.
		/// </summary>
		public string Korean
		{
			get { return this.GetLang( StringsResource.ko ); }
			set { this.SetLang( StringsResource.ko, value ); }
		}

		/// <summary>
		/// Gets or sets the Latvian text.
		/// </summary>
		public string Latvian
		{
			get { return this.GetLang( StringsResource.lv ); }
			set { this.SetLang( StringsResource.lv, value ); }
		}

		/// <summary>
		/// Gets or sets the Lithuanian text.
		/// </summary>
		public string Lithuanian
		{
			get { return this.GetLang( StringsResource.lt ); }
			set { this.SetLang( StringsResource.lt, value ); }
		}

		/// <summary>
		/// Gets or sets the Macedonian text.
		/// </summary>
		public string MacedonianFYROM
		{
			get { return this.GetLang( StringsResource.mk ); }
			set { this.SetLang( StringsResource.mk, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Malay (Malaysia) text.
		/// </summary>
		public string MalayMalaysia
		{
			get { return this.GetLang( StringsResource.ms_my ); }
			set { this.SetLang( StringsResource.ms_my, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Malay (Brunei) text.
		/// </summary>
		public string MalayBrunei
		{
			get { return this.GetLang( StringsResource.ms_bn ); }
			set { this.SetLang( StringsResource.ms_bn, value ); }
		}

		/// <summary>
		/// Gets or sets the Maltese text.
		/// </summary>
		public string Maltese
		{
			get { return this.GetLang( StringsResource.mt ); }
			set { this.SetLang( StringsResource.mt, value ); }
		}

		/// <summary>
		/// Gets or sets the Marathi text.
		/// </summary>
		public string Marathi
		{
			get { return this.GetLang( StringsResource.mr ); }
			set { this.SetLang( StringsResource.mr, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Norwegian (Bokmal) text.
		/// </summary>
		public string NorwegianBokml
		{
			// NorwegianBokml and NorwegianNynorsk both use no_no, so they share one entry, and
			// writing one replaces the other.
			get { return this.GetLang( StringsResource.no_no ); }
			set { this.SetLang( StringsResource.no_no, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Norwegian (Nynorsk) text.
		/// </summary>
		public string NorwegianNynorsk
		{
			// This uses the same no_no key as NorwegianBokml.
			get { return this.GetLang( StringsResource.no_no ); }
			set { this.SetLang( StringsResource.no_no, value ); }
		}

		/// <summary>
		/// Gets or sets the Polish text.
		/// </summary>
		public string Polish
		{
			get { return this.GetLang( StringsResource.pl ); }
			set { this.SetLang( StringsResource.pl, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Portuguese (Portugal) text.
		/// </summary>
		public string PortuguesePortugal
		{
			get { return this.GetLang( StringsResource.pt_pt ); }
			set { this.SetLang( StringsResource.pt_pt, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Portuguese (Brazil) text.
		/// </summary>
		public string PortugueseBrazil
		{
			get { return this.GetLang( StringsResource.pt_br ); }
			set { this.SetLang( StringsResource.pt_br, value ); }
		}

		/// <summary>
		/// Gets or sets the Raeto-Romance text.
		/// </summary>
		public string RaetoRomance
		{
			get { return this.GetLang( StringsResource.rm_ch ); }
			set { this.SetLang( StringsResource.rm_ch, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Romanian (Romania) text.
		/// </summary>
		public string RomanianRomania
		{
			get { return this.GetLang( StringsResource.ro_ro ); }
			set { this.SetLang( StringsResource.ro_ro, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Romanian (Moldova) text.
		/// </summary>
		public string RomanianMoldova
		{
			get { return this.GetLang( StringsResource.ro_mo ); }
			set { this.SetLang( StringsResource.ro_mo, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Russian text.
		/// </summary>
		public string Russian
		{
			get { return this.GetLang( StringsResource.ru_ru ); }
			set { this.SetLang( StringsResource.ru_ru, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Russian (Moldova) text.
		/// </summary>
		public string RussianMoldova
		{
			get { return this.GetLang( StringsResource.ru_mo ); }
			set { this.SetLang( StringsResource.ru_mo, value ); }
		}

		/// <summary>
		/// Gets or sets the Sanskrit text.
		/// </summary>
		public string Sanskrit
		{
			get { return this.GetLang( StringsResource.sa ); }
			set { this.SetLang( StringsResource.sa, value ); }
		}

		/// <summary>
		/// Gets or sets the Serbian (Cyrillic) text.
		/// </summary>
		public string SerbianCyrillic
		{
			// SerbianCyrillic and SerbianLatin both map to sr and share a single entry.
			get { return this.GetLang( StringsResource.sr ); }
			set { this.SetLang( StringsResource.sr, value ); }
		}

		/// <summary>
		/// Gets or sets the Serbian (Latin) text.
		/// </summary>
		public string SerbianLatin
		{
			// This uses the same sr key as SerbianCyrillic.
			get { return this.GetLang( StringsResource.sr ); }
			set { this.SetLang( StringsResource.sr, value ); }
		}

		/// <summary>
		/// Gets or sets the Setswana text.
		/// </summary>
		public string Setsuana
		{
			get { return this.GetLang( StringsResource.tn ); }
			set { this.SetLang( StringsResource.tn, value ); }
		}

		/// <summary>
		/// Gets or sets the Slovenian text.
		/// </summary>
		public string Slovenian
		{
			get { return this.GetLang( StringsResource.sl ); }
			set { this.SetLang( StringsResource.sl, value ); }
		}

		/// <summary>
		/// Gets or sets the Slovak text.
		/// </summary>
		public string Slovak
		{
			get { return this.GetLang( StringsResource.sk ); }
			set { this.SetLang( StringsResource.sk, value ); }
		}

		/// <summary>
		/// Gets or sets the Sorbian text.
		/// </summary>
		public string Sorbian
		{
			get { return this.GetLang( StringsResource.sb ); }
			set { this.SetLang( StringsResource.sb, value ); }
		}

		/// <summary>
		/// Gets or sets the Spanish (Spain) text.
		/// </summary>
		public string SpanishSpain
		{
			get { return this.GetLang( StringsResource.es_es ); }
			set { this.SetLang( StringsResource.es_es, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Argentina) text.
		/// </summary>
		public string SpanishArgentina
		{
			get { return this.GetLang( StringsResource.es_ar ); }
			set { this.SetLang( StringsResource.es_ar, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Bolivia) text.
		/// </summary>
		public string SpanishBolivia
		{
			get { return this.GetLang( StringsResource.es_bo ); }
			set { this.SetLang( StringsResource.es_bo, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Chile) text.
		/// </summary>
		public string SpanishChile
		{
			get { return this.GetLang( StringsResource.es_cl ); }
			set { this.SetLang( StringsResource.es_cl, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Colombia) text.
		/// </summary>
		public string SpanishColombia
		{
			get { return this.GetLang( StringsResource.es_co ); }
			set { this.SetLang( StringsResource.es_co, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Costa Rica) text.
		/// </summary>
		public string SpanishCosta
		{
			get { return this.GetLang( StringsResource.es_cr ); }
			set { this.SetLang( StringsResource.es_cr, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Dominican Republic) text.
		/// </summary>
		public string SpanishDominican
		{
			get { return this.GetLang( StringsResource.es_do ); }
			set { this.SetLang( StringsResource.es_do, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Ecuador) text.
		/// </summary>
		public string SpanishEcuador
		{
			get { return this.GetLang( StringsResource.es_ec ); }
			set { this.SetLang( StringsResource.es_ec, value ); }
		}

		/// <summary>
		/// Gets or sets the Spanish (Guatemala) text.
		/// </summary>
		public string SpanishGuatemala
		{
			get { return this.GetLang( StringsResource.es_gt ); }
			set { this.SetLang( StringsResource.es_gt, value ); }
		}

		/// <summary>
		/// Gets or sets the Spanish (Honduras) text.
		/// </summary>
		public string SpanishHonduras
		{
			get { return this.GetLang( StringsResource.es_hn ); }
			set { this.SetLang( StringsResource.es_hn, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Mexico) text.
		/// </summary>
		public string SpanishMexico
		{
			get { return this.GetLang( StringsResource.es_mx ); }
			set { this.SetLang( StringsResource.es_mx, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Nicaragua) text.
		/// </summary>
		public string SpanishNicaragua
		{
			get { return this.GetLang( StringsResource.es_ni ); }
			set { this.SetLang( StringsResource.es_ni, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Panama) text.
		/// </summary>
		public string SpanishPanama
		{
			get { return this.GetLang( StringsResource.es_pa ); }
			set { this.SetLang( StringsResource.es_pa, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Peru) text.
		/// </summary>
		public string SpanishPeru
		{
			get { return this.GetLang( StringsResource.es_pe ); }
			set { this.SetLang( StringsResource.es_pe, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Puerto Rico) text.
		/// </summary>
		public string SpanishPuertoRico
		{
			get { return this.GetLang( StringsResource.es_pr ); }
			set { this.SetLang( StringsResource.es_pr, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Paraguay) text.
		/// </summary>
		public string SpanishParaguay
		{
			get { return this.GetLang( StringsResource.es_py ); }
			set { this.SetLang( StringsResource.es_py, value ); }
		}

		/// <summary>
		/// Gets or sets the Spanish (El Salvador) text.
		/// </summary>
		public string SpanishElSalvador
		{
			get { return this.GetLang( StringsResource.es_sv ); }
			set { this.SetLang( StringsResource.es_sv, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Uruguay) text.
		/// </summary>
		public string SpanishUruguay
		{
			get { return this.GetLang( StringsResource.es_uy ); }
			set { this.SetLang( StringsResource.es_uy, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Spanish (Venezuela) text.
		/// </summary>
		public string SpanishVenezuela
		{
			get { return this.GetLang( StringsResource.es_ve ); }
			set { this.SetLang( StringsResource.es_ve, value ); }
		}

		/// <summary>
		/// Gets or sets the Southern Sotho text.
		/// </summary>
		public string SouthernSotho
		{
			get { return this.GetLang( StringsResource.st ); }
			set { this.SetLang( StringsResource.st, value ); }
		}

		/// <summary>
		/// Gets or sets the Swahili text.
		/// </summary>
		public string Swahili
		{
			get { return this.GetLang( StringsResource.sw ); }
			set { this.SetLang( StringsResource.sw, value ); }
		}

		/// <summary>
		/// Gets or sets the Swedish (Sweden) text.
		/// </summary>
		public string SwedishSweden
		{
			get { return this.GetLang( StringsResource.sv_se ); }
			set { this.SetLang( StringsResource.sv_se, value ); }
		}
		
		/// <summary>
		/// Gets or sets the Swedish (Finland) text.
		/// </summary>
		public string SwedishFinland
		{
			get { return this.GetLang( StringsResource.sv_fi ); }
			set { this.SetLang( StringsResource.sv_fi, value ); }
		}

		/// <summary>
		/// Gets or sets the Tamil text.
		/// </summary>
		public string Tamil
		{
			get { return this.GetLang( StringsResource.ta ); }
			set { this.SetLang( StringsResource.ta, value ); }
		}

		/// <summary>
		/// Gets or sets the Tatar text.
		/// </summary>
		public string Tatar
		{
			get { return this.GetLang( StringsResource.tt ); }
			set { this.SetLang( StringsResource.tt, value ); }
		}

		/// <summary>
		/// Gets or sets the Thai text.
		/// </summary>
		public string Thai
		{
			get { return this.GetLang( StringsResource.th ); }
			set { this.SetLang( StringsResource.th, value ); }
		}

		/// <summary>
		/// Gets or sets the Turkish text.
		/// </summary>
		public string Turkish
		{
			get { return this.GetLang( StringsResource.tr ); }
			set { this.SetLang( StringsResource.tr, value ); }
		}

		/// <summary>
		/// Gets or sets the Tsonga text.
		/// </summary>
		public string Tsonga
		{
			get { return this.GetLang( StringsResource.ts ); }
			set { this.SetLang( StringsResource.ts, value ); }
		}

		/// <summary>
		/// Gets or sets the Ukrainian text.
		/// </summary>
		public string Ukrainian
		{
			get { return this.GetLang( StringsResource.uk ); }
			set { this.SetLang( StringsResource.uk, value ); }
		}

		/// <summary>
		/// Gets or sets the Urdu text.
		/// </summary>
		public string Urdu
		{
			get { return this.GetLang( StringsResource.ur ); }
			set { this.SetLang ( StringsResource.ur, value ); }
		}

		/// <summary>
		/// Gets or sets the Uzbek (Cyrillic) text.
		/// </summary>
		public string UzbekCyrillic
		{
			// UzbekCyrillic and UzbekLatin both map to uz and share a single entry.
			get { return this.GetLang( StringsResource.uz ); }
			set { this.SetLang( StringsResource.uz, value ); }
		}

		/// <summary>
		/// Gets or sets the Uzbek (Latin) text.
		/// </summary>
		public string UzbekLatin
		{
			// This uses the same uz key as UzbekCyrillic.
			get { return this.GetLang( StringsResource.uz ); }
			set { this.SetLang( StringsResource.uz, value ); }
		}

		/// <summary>
		/// Gets or sets the Vietnamese text.
		/// </summary>
		public string Vietnamese
		{
			get { return this.GetLang( StringsResource.vi ); }
			set { this.SetLang( StringsResource.vi, value ); }
		}

		/// <summary>
		/// Gets or sets the Xhosa text.
		/// </summary>
		public string Xhosa
		{
			get { return this.GetLang( StringsResource.xh ); }
			set { this.SetLang( StringsResource.xh, value ); }
		}

		/// <summary>
		/// Gets or sets the Yiddish text.
		/// </summary>
		public string Yiddish
		{
			get { return this.GetLang( StringsResource.ji ); }
			set { this.SetLang( StringsResource.ji, value ); }
		}

		/// <summary>
		/// Gets or sets the Zulu text.
		/// </summary>
		public string Zulu
		{
			get { return this.GetLang( StringsResource.zu ); }
			set { this.SetLang( StringsResource.zu, value ); }
		}
	
		#endregion
		#endregion
	}

	#region Structures
	/// <summary>
	/// A single language alternative entry. Both fields are filled through String.Copy, which
	/// throws ArgumentNullException on null. So neither the text nor the key may be null when an LI
	/// is constructed.
	/// </summary>
	internal struct LI
	{
		public string text;
		public string lang;

		public LI( string text, string lang )
		{
			// String.Copy creates a separate string instance rather than sharing the caller's
			// reference.
			this.text = String.Copy( text );
			this.lang = String.Copy( lang );
		}
	}

	/// <summary>
	/// This holds the same pair of values as LI, but the constructor takes the key first and the
	/// text second. Keep the argument order straight when converting between the two types.
	/// </summary>
	internal struct rdf_li
	{
		public string lang;
		public string text;

		public rdf_li( string lang, string text )
		{
			// Null arguments throw here for the same reason as in LI.
			this.text = String.Copy( text );
			this.lang = String.Copy( lang );
		}
	}
	#endregion
}
