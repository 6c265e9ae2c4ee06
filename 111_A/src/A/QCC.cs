/*
 * Reads one entry of a DICOM waveform sequence from the metadata of a separately supplied
 * reference page and plots it as a vector page. LNB must be called before DO, because DO and
 * CreateWaveformPage both read m_reference_page. CreateWaveformPage checks the chosen item's
 * sample count, channel definitions and sampling frequency. It then draws a patient header, one
 * scaled polyline per channel with range labels and an optional zero line, and a time axis with
 * ticks. DO then attaches the reference page's metadata child to the new page. IO copies the
 * parameters registered by the constructor into an options object, and the four-argument CO
 * restores the stream position after probing.
 */
using System;

using ImageGear.Vector;
using ImageGear.Formats.DICOM;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    using TDC = ImageGear.Core.T;
    using HTD = ImageGear.Core.T;

	/// <summary>
	/// Renders the waveform channels of a DICOM data set as a vector page.
	/// </summary>
    internal class QCC : QA.HI
	{
    /// <summary>
		/// constructor. uses parameters table to set parameters 
		/// </summary>
		internal QCC()
		{
			// setup params
			set_up_params();
		}
	
	    protected const int NM = 128;
	    protected const int OM = 4;
		
		/// <summary>
		/// Source of all DICOM tags that are read. It is set only through LNB and must be non-null
		/// before DO runs, since CreateWaveformPage dereferences its Metadata straight away.
		/// </summary>
		private ImGearPage m_reference_page;
		/// <summary>
		/// Holds the page built by the latest DO call; each call overwrites it.
		/// </summary>
		private ImGearPage m_page;

		/// <summary>
		/// Sets the page whose metadata holds the waveform data
		/// </summary>
		/// <param name="A">Page to get information from</param>
        public void LNB(ImGearPage A)
        {
            // The page is kept by reference, so the metadata seen by DO is whatever this page
            // holds at that later time.
            m_reference_page = A;
        }

		/// <summary>
		/// sets up file format parameters
		/// </summary>
		private void set_up_params()
		{
			// Each parameter is registered with a default whose runtime type must match the cast
			// IO applies under the same key: int, string, bool, int, string. Changing a default's
			// type makes IO throw InvalidCastException.
			G.B(new ImGearControlParameter(TDC.B(8004),512));
      		G.B(new ImGearControlParameter(TDC.B(8015),""));
      		G.B(new ImGearControlParameter(TDC.B(8032),false));
      		G.B(new ImGearControlParameter(TDC.B(8053),0));
      		G.B(new ImGearControlParameter(TDC.B(8072),""));
		}

		/// <summary>
		/// overriden procedure which creates OpenOptions class for our format
		/// </summary>
		/// <returns>a class object</returns>
		public override QA.DI IO() 
		{
			NCC o = new NCC();
			// Every value is read by the same key used in set_up_params; a key not registered
			// there would leave GetByName with nothing to cast.
			o.CC = (int)G.GetByName(TDC.B(8004)).Value;
			o.DC = (bool)G.GetByName(TDC.B(8032)).Value;
			o.FC = (string)G.GetByName(TDC.B(8015)).Value;
			o.EC = (int)G.GetByName(TDC.B(8053)).Value;
			o.GC = (string)G.GetByName(TDC.B(8072)).Value;

			return o;
		}	

		/// <summary>
		/// returns the number of pages
		/// </summary>
		/// <param name="A">file to read</param>
		/// <param name="B">our format's open options</param>
		/// <returns>always 1</returns>
		public override int PN(RL A, QA.DI B) 
		{
			// The page count is fixed at one however many waveform items exist; DO's index
			// argument is what selects among them.
			return 1;

		}
		
		/// <summary>
		/// builds a vector page that plots the waveform with the given index
		/// </summary>
		/// <param name="A">file to read</param>
		/// <param name="B">waveform index to read</param>
		/// <param name="C">page header structure</param>
		/// <param name="D">formats particular open options</param>
		/// <returns>a vector page</returns>
		public override ImGearPage DO(RL A, int B, QA.KV C, QA.DI D)
		{
			try
			{
                // The page is built first, so an index or consistency error thrown by
                // CreateWaveformPage leaves the reference metadata untouched.
                m_page = CreateWaveformPage(A, B, C, D);
                // The cast requires the reference page's metadata child to be a tree; K is called
                // on it before it is attached.
                ImGearMetadataTree meta = (ImGearMetadataTree)this.m_reference_page.Metadata.Child;
                ((ImGearMetadataNode)meta).K();
                // The plotted page carries the same DICOM metadata node that the waveform and
                // patient fields were read from.
                m_page.Metadata.Child = meta;
                return m_page;
			}
			catch (ImGearException ex)
			{
				throw ex;
			}
		}
 
        /// <summary>
		/// thumbnails are not supported; always returns null
		/// </summary>
		/// <param name="A">file to read</param>
		/// <param name="B">page number</param>
		/// <param name="C">page header structure</param>
		/// <param name="D">open options to use</param>
		/// <returns>null</returns>
        public override ImGearRasterPage EO(RL A, int B, QA.KV C, QA.DI D)
        {
            return null;
        }

		/// <summary>
		/// Loading a page range is not supported; always returns null
		/// </summary>
		/// <param name="A">Stream to read from</param>
		/// <param name="B">Start page index</param>
		/// <param name="C">End page index</param>
		/// <param name="D">Page header structure</param>
		/// <param name="E">Open options</param>
		/// <returns>null</returns>
        public override ImGearDocument FO(RL A, int B, int C, QA.KV D, QA.DI E)
        {
            return null;
        }

		/// <summary>
		/// saving is not supported, so no compression is accepted
		/// </summary>
		/// <param name="A">page to save</param>
		/// <param name="B">compression technique to check</param>
		/// <param name="C">save options</param>
		/// <returns>always false</returns>
		public override bool VN(ImGearPage A, ImGearCompressions B, ImGearSaveOptions C) 
		{
			// No compression is reported as valid, which agrees with GO and HO writing nothing.
			return false;
		}

		/// <summary>
		/// Saving a page is not supported; does nothing
		/// </summary>
		public override void GO(ImGearPage A, RL B, int C, ImGearCompressions D, ImGearSavingModes E, ImGearSaveOptions F, QA.DI G)
		{
		}

		/// <summary>
		/// Saving a document is not supported; does nothing
		/// </summary>
		public override void HO(ImGearDocument A, RL B, int C, ImGearCompressions D, ImGearSavingModes E, ImGearSaveOptions F, QA.DI G)
		{
		}

		/// <summary>
		/// Callers pass tag arrays of one to three IDs, such as DataSet followed by
		/// WaveformSequence, and cast the result straight to a tree or leaf. A lookup that finds
		/// nothing therefore surfaces at the caller's cast or dereference, not here.
		/// </summary>
		public static ImGearMetadataNode MNB(ImGearMetadataNodeList A, System.Enum[] B)
		{
			return A.LookUp(B);
		}

		/// <summary>
		/// Creates a line entity in the page's vector data, narrows the double coordinates to
		/// float, and adds it to the container. The entity is returned so the zero line can be
		/// scaled and moved like its polyline.
		/// </summary>
		private ImGearVectorEntityEasyline AddLine(ImGearVectPage page, ImGearVectorEntityCont container, double x1, double y1, double x2, double y2, ImGearVectorColorEx color)
		{
			ImGearVectorEntityEasyline zLine = (ImGearVectorEntityEasyline)page.VectorData.CreateEntity(ImGearVectEntities.ImGearVectEntEasyLine);
			ImGearVectorPoint3D pt;

			pt = new ImGearVectorPoint3D();
			pt.m_x = (float)x1;
			pt.m_y = (float)y1;
			zLine.SetStartPoint(pt);
			pt.m_x = (float)x2;
			pt.m_y = (float)y2;
			zLine.SetEndPoint(pt);
			zLine.SetDrawColor(color);
			// Thickness, line type and fill type all use index 0, the same index the channel
			// polylines use.
			zLine.SetLineThickness(0);
			zLine.SetLinetypeIndex(0);
			zLine.SetFilltypeIndex(0);
			container.AddEntity(zLine);
			return zLine;
		}

		/// <summary>
		/// Text height and width are set per call: the header uses 20 by 40 and the range and axis
		/// labels use 10 by 20.
		/// </summary>
		private void AddText(ImGearVectPage page, ImGearVectorEntityCont container, float x, float y, string text, ImGearVectorColorEx color, int fontWidth, int fontHeight)
		{
			ImGearVectorEntityText zText = (ImGearVectorEntityText)page.VectorData.CreateEntity(ImGearVectEntities.ImGearVectEntText);
			ImGearVectorTextObject zTextObj = zText.GetTextObject(0);
			zTextObj.SetTextColor(color);
			zTextObj.Text = text;
			zTextObj.FontWidth = fontWidth;
			zTextObj.FontHeight = fontHeight;
			ImGearVectorPoint3D pt;
			pt = new ImGearVectorPoint3D();
			pt.m_x = x;
			pt.m_y = y;
			pt.m_z = 0;
			// The text entity is placed by this Move call.
			zText.Move(x, y, 0, true);
			container.AddEntity(zText);
		}

		/// <summary>
		/// One row of the range table: a channel source code and the plotting range in physical
		/// units, which CreateWaveformPage divides by the channel sensitivity.
		/// </summary>
		private struct ChannelRange
		{
			public string Code;
			public string Name;
			public double Min;
			public double Max;

			public ChannelRange(string code, string name, double min, double max)
			{
				this.Code = code;
				this.Name = name;
				this.Min = min;
				this.Max = max;
			}
		}

		/// <summary>
		/// Builds a fixed table of 102 rows. Indices 0 to 82 share the range -1 to 2, index 96 uses
		/// 0 to 40, and the other rows from 83 to 101 use 0 to 200.
		/// </summary>
		private ChannelRange[] CreateChannelRanges()
		{
			// The array length must equal the number of assignments below, because an unassigned
			// slot has a null Code and FindChannelRange would throw NullReferenceException on it.
			ChannelRange[] zArray = new ChannelRange[102];

			zArray[0] = new ChannelRange(TDC.B(8089),TDC.B(8110),-1,2);
			zArray[1] = new ChannelRange(TDC.B(8123),TDC.B(8144),-1,2);
			zArray[2] = new ChannelRange(TDC.B(8193),TDC.B(8214),-1,2);
			zArray[3] = new ChannelRange(TDC.B(8285),TDC.B(8306),-1,2);
			zArray[4] = new ChannelRange(TDC.B(8377),TDC.B(8398),-1,2);
			zArray[5] = new ChannelRange(TDC.B(8469),TDC.B(8490),-1,2);
			zArray[6] = new ChannelRange(TDC.B(8561),TDC.B(8582),-1,2);
			zArray[7] = new ChannelRange(TDC.B(8603),TDC.B(8624),-1,2);
			zArray[8] = new ChannelRange(TDC.B(8697),TDC.B(8718),-1,2);
			zArray[9] = new ChannelRange(TDC.B(8735),TDC.B(8756),-1,2);
			zArray[10] = new ChannelRange(TDC.B(8773),TDC.B(8794),-1,2);
			zArray[11] = new ChannelRange(TDC.B(8811),TDC.B(8832),-1,2);
			zArray[12] = new ChannelRange(TDC.B(8851),TDC.B(8872),-1,2);
			zArray[13] = new ChannelRange(TDC.B(8885),TDC.B(8906),-1,2);
			zArray[14] = new ChannelRange(TDC.B(8923),TDC.B(8944),-1,2);
			zArray[15] = new ChannelRange(TDC.B(8969),TDC.B(8990),-1,2);
			zArray[16] = new ChannelRange(TDC.B(9011),TDC.B(9032),-1,2);
			zArray[17] = new ChannelRange(TDC.B(9049),TDC.B(9070),-1,2);
			zArray[18] = new ChannelRange(TDC.B(9095),TDC.B(9116),-1,2);
			zArray[19] = new ChannelRange(TDC.B(9161),TDC.B(9182),-1,2);
			zArray[20] = new ChannelRange(TDC.B(9251),TDC.B(9272),-1,2);
			zArray[21] = new ChannelRange(TDC.B(9285),TDC.B(9306),-1,2);
			zArray[22] = new ChannelRange(TDC.B(9327),TDC.B(9348),-1,2);
			zArray[23] = new ChannelRange(TDC.B(9361),TDC.B(9382),-1,2);
			zArray[24] = new ChannelRange(TDC.B(9403),TDC.B(9424),-1,2);
			zArray[25] = new ChannelRange(TDC.B(9437),TDC.B(9458),-1,2);
			zArray[26] = new ChannelRange(TDC.B(9479),TDC.B(9498),-1,2);
			zArray[27] = new ChannelRange(TDC.B(9535),TDC.B(9556),-1,2);
			zArray[28] = new ChannelRange(TDC.B(9585),TDC.B(9606),-1,2);
			zArray[29] = new ChannelRange(TDC.B(9651),TDC.B(9672),-1,2);
			zArray[30] = new ChannelRange(TDC.B(9709),TDC.B(9728),-1,2);
			zArray[31] = new ChannelRange(TDC.B(9743),TDC.B(9764),-1,2);
			zArray[32] = new ChannelRange(TDC.B(9787),TDC.B(9808),-1,2);
			zArray[33] = new ChannelRange(TDC.B(9825),TDC.B(9846),-1,2);
			zArray[34] = new ChannelRange(TDC.B(9895),TDC.B(9916),-1,2);
			zArray[35] = new ChannelRange(TDC.B(9989),TDC.B(10010),-1,2);
			zArray[36] = new ChannelRange(TDC.B(10037),TDC.B(10058),-1,2);
			zArray[37] = new ChannelRange(TDC.B(10093),TDC.B(10114),-1,2);
			zArray[38] = new ChannelRange(TDC.B(10141),TDC.B(10162),-1,2);
			zArray[39] = new ChannelRange(TDC.B(10197),TDC.B(10218),-1,2);
			zArray[40] = new ChannelRange(TDC.B(10231),TDC.B(10252),-1,2);
			zArray[41] = new ChannelRange(TDC.B(10273),TDC.B(10294),-1,2);
			zArray[42] = new ChannelRange(TDC.B(10323),TDC.B(10344),-1,2);
			zArray[43] = new ChannelRange(TDC.B(10381),TDC.B(10400),-1,2);
			zArray[44] = new ChannelRange(TDC.B(10415),TDC.B(10436),-1,2);
			zArray[45] = new ChannelRange(TDC.B(10459),TDC.B(10478),-1,2);
			zArray[46] = new ChannelRange(TDC.B(10493),TDC.B(10514),-1,2);
			zArray[47] = new ChannelRange(TDC.B(10537),TDC.B(10558),-1,2);
			zArray[48] = new ChannelRange(TDC.B(10575),TDC.B(10596),-1,2);
			zArray[49] = new ChannelRange(TDC.B(10621),TDC.B(10640),-1,2);
			zArray[50] = new ChannelRange(TDC.B(10655),TDC.B(10676),-1,2);
			zArray[51] = new ChannelRange(TDC.B(10699),TDC.B(10720),-1,2);
			zArray[52] = new ChannelRange(TDC.B(10737),TDC.B(10758),-1,2);
			zArray[53] = new ChannelRange(TDC.B(10783),TDC.B(10802),-1,2);
			zArray[54] = new ChannelRange(TDC.B(10817),TDC.B(10838),-1,2);
			zArray[55] = new ChannelRange(TDC.B(10861),TDC.B(10882),-1,2);
			zArray[56] = new ChannelRange(TDC.B(10899),TDC.B(10920),-1,2);
			zArray[57] = new ChannelRange(TDC.B(10945),TDC.B(10964),-1,2);
			zArray[58] = new ChannelRange(TDC.B(10979),TDC.B(11000),-1,2);
			zArray[59] = new ChannelRange(TDC.B(11023),TDC.B(11044),-1,2);
			zArray[60] = new ChannelRange(TDC.B(11061),TDC.B(11082),-1,2);
			zArray[61] = new ChannelRange(TDC.B(11107),TDC.B(11126),-1,2);
			zArray[62] = new ChannelRange(TDC.B(11141),TDC.B(11162),-1,2);
			zArray[63] = new ChannelRange(TDC.B(11185),TDC.B(11206),-1,2);
			zArray[64] = new ChannelRange(TDC.B(11223),TDC.B(11244),-1,2);
			zArray[65] = new ChannelRange(TDC.B(11269),TDC.B(11288),-1,2);
			zArray[66] = new ChannelRange(TDC.B(11303),TDC.B(11324),-1,2);
			zArray[67] = new ChannelRange(TDC.B(11347),TDC.B(11368),-1,2);
			zArray[68] = new ChannelRange(TDC.B(11385),TDC.B(11406),-1,2);
			zArray[69] = new ChannelRange(TDC.B(11431),TDC.B(11452),-1,2);
			zArray[70] = new ChannelRange(TDC.B(11467),TDC.B(11488),-1,2);
			zArray[71] = new ChannelRange(TDC.B(11511),TDC.B(11532),-1,2);
			zArray[72] = new ChannelRange(TDC.B(11549),TDC.B(11570),-1,2);
			zArray[73] = new ChannelRange(TDC.B(11595),TDC.B(11616),-1,2);
			zArray[74] = new ChannelRange(TDC.B(11631),TDC.B(11652),-1,2);
			zArray[75] = new ChannelRange(TDC.B(11675),TDC.B(11696),-1,2);
			zArray[76] = new ChannelRange(TDC.B(11713),TDC.B(11734),-1,2);
			zArray[77] = new ChannelRange(TDC.B(11759),TDC.B(11780),-1,2);
			zArray[78] = new ChannelRange(TDC.B(11793),TDC.B(11814),-1,2);
			zArray[79] = new ChannelRange(TDC.B(11835),TDC.B(11856),-1,2);
			zArray[80] = new ChannelRange(TDC.B(11869),TDC.B(11890),-1,2);
			zArray[81] = new ChannelRange(TDC.B(11911),TDC.B(11932),-1,2);
			zArray[82] = new ChannelRange(TDC.B(11945),TDC.B(11966),-1,2);
			zArray[83] = new ChannelRange(TDC.B(11987),TDC.B(12000),0,200);
			zArray[84] = new ChannelRange(TDC.B(12049),TDC.B(12062),0,200);
			zArray[85] = new ChannelRange(TDC.B(12141),TDC.B(12154),0,200);
			zArray[86] = new ChannelRange(TDC.B(12207),TDC.B(12220),0,200);
			zArray[87] = new ChannelRange(TDC.B(12285),TDC.B(12298),0,200);
			zArray[88] = new ChannelRange(TDC.B(12371),TDC.B(12384),0,200);
			zArray[89] = new ChannelRange(TDC.B(12449),TDC.B(12462),0,200);
			zArray[90] = new ChannelRange(TDC.B(12523),TDC.B(12536),0,200);
			zArray[91] = new ChannelRange(TDC.B(12595),TDC.B(12608),0,200);
			zArray[92] = new ChannelRange(TDC.B(12673),TDC.B(12686),0,200);
			zArray[93] = new ChannelRange(TDC.B(12765),TDC.B(12778),0,200);
			zArray[94] = new ChannelRange(TDC.B(12865),TDC.B(12878),0,200);
			zArray[95] = new ChannelRange(TDC.B(12947),TDC.B(12960),0,200);
			zArray[96] = new ChannelRange(TDC.B(13041),TDC.B(13054),0,40);
			zArray[97] = new ChannelRange(TDC.B(13141),TDC.B(13154),0,200);
			zArray[98] = new ChannelRange(TDC.B(13239),TDC.B(13252),0,200);
			zArray[99] = new ChannelRange(TDC.B(13313),TDC.B(13326),0,200);
			zArray[100] = new ChannelRange(TDC.B(13393),TDC.B(13406),0,200);
			zArray[101] = new ChannelRange(TDC.B(13469),TDC.B(13482),0,200);

			return zArray;
		}

		/// <summary>
		/// Found false means Min and Max are not meaningful yet; CreateWaveformPage then fills them
		/// from the observed samples.
		/// </summary>
		private struct RangeLookup
		{
			public double Min;
			public double Max;
			public bool Found;
		}

		/// <summary>
		/// Scans every row without stopping early, so if codes repeat, the last matching row wins.
		/// Only the argument is trimmed, and string.Equals compares ordinally and case-sensitively,
		/// so "X " matches a row coded "X" but "x" does not. A null code throws at Trim.
		/// </summary>
		private RangeLookup FindChannelRange(ChannelRange[] ranges, string code)
		{
			RangeLookup zLookup = new RangeLookup();
			zLookup.Found = false;
			for( int i = 0; i < ranges.Length; i++ )
			{
				if(ranges[i].Code.Equals(code.Trim()))
				{
					zLookup.Found = true;
					zLookup.Min = ranges[i].Min;
					zLookup.Max = ranges[i].Max;
				}
			}
			return zLookup;
		}

		private ImGearPage CreateWaveformPage(RL file, int index, QA.KV header, QA.DI options)
		{
		HTD.RO(HTD.B);
			ImGearMetadataNode meta = m_reference_page.Metadata.Child;
			ImGearMetadataNodeList l = ((ImGearMetadataTree)meta).Children;
			// The waveform sequence sits under the top-level data set; each of its children is one
			// waveform item.
			ImGearMetadataNode raw = MNB(l,new System.Enum[2]{ImGearDICOMTagsIDs.DataSet,ImGearDICOMTagsIDs.WaveformSequence});
			// The index must be below the item count: with 2 items, index 2 raises the error and
			// passes both the count and the index to it.
			if(((ImGearMetadataTree)raw).Children.Count <= index)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorUnknownImageFormatVersion,TDC.B(13567),((ImGearMetadataTree)raw).Children.Count,index);
			}
			ImGearMetadataNode raw0 = (ImGearMetadataNode)((ImGearMetadataTree)raw).Children[index]; //(DICOM object)
			ImGearMetadataNodeList l0 = ((ImGearMetadataTree)raw0).Children;
			ImGearMetadataLeaf waveformdata = (ImGearMetadataLeaf)MNB(l0,new System.Enum[1]{ImGearDICOMTagsIDs.WaveformData});
			ImGearMetadataNodeList l1 = ((ImGearMetadataTree)raw0).Children;
			ImGearMetadataNode sequence = MNB(l1,new System.Enum[1]{ImGearDICOMTagsIDs.ChannelDefinitionSequence});
			ImGearMetadataNodeList l2 = ((ImGearMetadataTree)raw0).Children;
			// The unboxing casts require these leaves to hold ushort, uint and double exactly; any
			// other boxed type throws InvalidCastException.
			ushort num = (ushort)((ImGearMetadataLeaf)MNB(l2,new System.Enum[1]{ImGearDICOMTagsIDs.NumberOfWaveformChannels})).Data;
			ImGearMetadataNodeList l3 = ((ImGearMetadataTree)raw0).Children;
			uint num0 = (uint)((ImGearMetadataLeaf)MNB(l3,new System.Enum[1]{ImGearDICOMTagsIDs.NumberOfWaveformSamples})).Data;
			ImGearMetadataNodeList l4 = ((ImGearMetadataTree)raw0).Children;
			double num1 = (double)((ImGearMetadataLeaf)MNB(l4,new System.Enum[1]{ImGearDICOMTagsIDs.SamplingFrequency})).Data; //Hz
			ImGearMetadataNodeList l5 = ((ImGearMetadataTree)meta).Children;
			// Patient ID and name come from the top-level data set, not from the waveform item,
			// and are used only in the header text.
			string patient_id = (string)((ImGearMetadataLeaf)MNB(l5,new System.Enum[2] {ImGearDICOMTagsIDs.DataSet,ImGearDICOMTagsIDs.PatientID})).Data;
			ImGearMetadataNodeList l6 = ((ImGearMetadataTree)meta).Children;
			string patient_name = (string)((ImGearMetadataLeaf)MNB(l6,new System.Enum[2] {ImGearDICOMTagsIDs.DataSet,ImGearDICOMTagsIDs.PatientName})).Data;

			// Samples are interleaved by channel: sample j of channel i is at i + num*j.
			ushort[] samples = waveformdata.Data as ushort[];
			// The length check is done in long so num times num0 cannot overflow; for example, 12
			// channels of 5000 samples need at least 60000 values. !(num1 >= 1.0) also rejects
			// NaN, and it guarantees the tick loop's (int)num1 is at least 1, so i%zoom never
			// divides by zero.
			if (samples == null
				|| (long)samples.Length < (long)num * (long)num0
				|| ((ImGearMetadataTree)sequence).Children.Count < num
				|| !(num1 >= 1.0))
			{
				ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorOpFailed);
			}

			ImGearVectorMinMax mm;
			mm = new ImGearVectorMinMax();
			// xstart is the left and right margin in page units, one unit per sample; zoomx is the
			// height each trace is scaled to; zoomy is the vertical pitch per channel.
			int xstart = 50, zoomx = 100, zoomy = 150, ysize = 140, zoom;
			ImGearVectPage page = null;
			int[] overview_bits = new int[3];

			for(int i=0;i<3;i++)
			{
				overview_bits[i] = 8;
			}
			// With 3 channels of 1000 samples the page is 1100 by (3+1)*150+140 = 740, in RGB with
			// 8 bits per component.
			page = new ImGearVectPage((int)num0+2*xstart,(num+1)*zoomy+ysize,new ImGearColorSpace(ImGearColorSpaceIDs.ImGearColorSpaceRGB),overview_bits);
			page.VectorData.Init();
			ImGearVectorView zView;
			zView = page.VectorData.CreateView();
			page.VectorData.ActiveViewIndex = 0;
			zView.Content = page.VectorData.CreateEntity(ImGearVectEntities.ImGearVectEntBlock);

			ImGearVectorColor zWhiteCR = new ImGearVectorColor();
			// Opaque white background.
			zWhiteCR.m_a = zWhiteCR.m_r = zWhiteCR.m_b = zWhiteCR.m_g = 255;

			zView.SetBkGnd(zWhiteCR);
			ImGearVectorEntityCont zCont = ((ImGearVectorEntityBlock)zView.Content).GetEntityCont();
			ImGearVectorColorEx zColor = new ImGearVectorColorEx();
			// Opaque black is used for every line and text entity.
			zColor.m_color.m_r = zColor.m_color.m_g = zColor.m_color.m_b = 0;
			zColor.m_color.m_a = 255;
			zColor.m_flags = -1;
			page.VectorData.GetLinetypeIndex(0, 0);
			page.VectorData.GetFilltypeIndex(default(ImGearVectFillPattern));
			// Channels are drawn at negative y, going downward. With num 3 the view spans y from
			// -500 to 40 and x from 0 to num0+100.
			mm.m_xmin = 0;
			mm.m_xmax = (int)(num0+2*xstart);
			mm.m_ymin = -(num+1)*zoomy+zoomx;
			mm.m_ymax = 40;
			mm.m_zmin = mm.m_zmax = 0;
			zView.SetMinMax(mm);

			float height = mm.m_xmax - mm.m_xmin;
			float width = mm.m_ymax - mm.m_ymin;
			float depth = mm.m_zmax - mm.m_zmin;
			float m_cx = (mm.m_xmax + mm.m_xmin) / 2;
			float m_cy = (mm.m_ymax + mm.m_ymin) / 2;
			float m_cz = (mm.m_zmax + mm.m_zmin) / 2;

			// grafsize is the largest of the three spans: for 1000 samples and 3 channels it is
			// 1100 (the x span) against 540, so Focus is 55000 and the view sits at z = 110000.
			float grafsize = height;
			if (width > grafsize) // square view volume
			{
				grafsize = width;
			}
			if (depth > grafsize)
			{
				grafsize = depth;
			}

			zView.Focus = grafsize * 50;
			zView.Move(m_cx, m_cy, m_cz + 2 * zView.Focus);

			// Header at the origin: patient name, a separator string, then patient ID.
			AddText(page,zCont,0,0,patient_name+TDC.B(13650)+patient_id,zColor,20,40);

			ChannelRange[] zArray;
			zArray = CreateChannelRanges();

			for(int i=0;i<num;i++)
			{
				// The same array as samples; the checks above already guarantee it is non-null and
				// long enough.
				ushort[] data = (ushort[])waveformdata.Data;

				ImGearVectorEntityPolyline zPly = (ImGearVectorEntityPolyline)page.VectorData.CreateEntity(ImGearVectEntities.ImGearVectEntPolyline);
				ImGearVectorVertexCont zVertCont = zPly.GetVertexCont();
				ImGearMetadataNodeList l7 = ((ImGearMetadataTree)((ImGearMetadataTree)((ImGearMetadataNode)sequence)).Children[i]).Children;

				// The channel source code is the key into the range table, and the sensitivity
				// units code decides valuemult below.
				string units = (string)((ImGearMetadataLeaf)MNB(l7,new System.Enum[3]{ImGearDICOMTagsIDs.ChannelSourceSequence,ImGearDICOMTagsIDs.Item,ImGearDICOMTagsIDs.CodeValue})).Data;
				ImGearMetadataNodeList l8 = ((ImGearMetadataTree)((ImGearMetadataTree)((ImGearMetadataNode)sequence)).Children[i]).Children;
				
				string cunits = (string)((ImGearMetadataLeaf)MNB(l8,new System.Enum[3]{ImGearDICOMTagsIDs.ChannelSensitivityUnitsSequence,ImGearDICOMTagsIDs.Item,ImGearDICOMTagsIDs.CodeValue})).Data;

				RangeLookup zLookup;
				zLookup = FindChannelRange(zArray,units);

				ImGearMetadataNodeList l9 = ((ImGearMetadataTree)((ImGearMetadataTree)((ImGearMetadataNode)sequence)).Children[i]).Children;
				double sensitivity = (double)((ImGearMetadataLeaf)MNB(l9,new System.Enum[1]{ImGearDICOMTagsIDs.ChannelSensitivity})).Data;
				// These starting values are replaced by the first sample, because the short cast
				// keeps every value between -32768 and 32767.
				double min = 10000, max = -10000;
				
				// The scaling range is multiplied by 1000 only when the sensitivity unit code
				// equals this one string and the code is in the table. Otherwise it is left
				// unchanged.
				float valuemult = (float)((cunits.Equals(TDC.B(13659)))?1000.0:1.0);
				for(int j=0;j<(int)num0;j++)
				{
					ImGearVectorVertex zVertex;
					zVertex = new ImGearVectorVertex();
                    zVertex.m_point.m_x = (float)(xstart+j);
					// The unsigned stored word is reinterpreted as signed, so 65535 plots as -1.
					// For channel 1 of 3 at sample 2 the index is 1 + 3*2 = 7.
					zVertex.m_point.m_y = (short)data[i+num*j];
					zVertex.m_point.m_z = 0;
					zVertCont.SetVertex(zVertCont.CreateVertex(),zVertex);
					if(zVertex.m_point.m_y > max)
						max = zVertex.m_point.m_y;
					if(zVertex.m_point.m_y < min)
						min = zVertex.m_point.m_y;
				}

				// A table hit turns the physical range into raw units. For example, -1 to 2 with
				// sensitivity 0.005 gives -200 to 400, which valuemult may then multiply. A miss
				// uses the observed extremes, and valuemult is reset to 1 so they are not
				// multiplied.
				if(zLookup.Found)
				{
					min = zLookup.Min/sensitivity;
					max = zLookup.Max/sensitivity;
				}
				else
				{
					zLookup.Min = min;
					zLookup.Max = max;
					valuemult = 1;
				}

				min *= valuemult;
				max *= valuemult;

				zPly.SetDrawColor(zColor);
				zPly.SetLineThickness(0);
				zPly.SetLinetypeIndex(0);

				ImGearVectorPoint3D ptScale;
				ptScale = new ImGearVectorPoint3D();
				ImGearVectorPoint3D ptPly;
				ptPly = new ImGearVectorPoint3D();

				ptScale.m_x = 1;
				// The scale maps the span max-min onto zoomx = 100 units: a span of 600 gives 1/6.
				// A flat trace with zero span keeps a scale of 1, which avoids a division by zero.
				ptScale.m_y = (float)((max-min)!=0 ? zoomx/(max-min) : 1.0);
				ptScale.m_z = 1;
				zPly.Scale(ptScale.m_x,ptScale.m_y,ptScale.m_z,true);
				ptPly.m_x = 0;
				ptPly.m_z = 0;
				// The offset combines -min with the channel's band. For i = 0, min = -200 and
				// scale 1/6, it is 200 - 6*150 = -700.
				ptPly.m_y = (float)(-min-(i+1)/ptScale.m_y*zoomy);
				zPly.Move(ptPly.m_x,ptPly.m_y,ptPly.m_z,true);

				// The labels sit 10 and 80 units into the channel's band. They show the table
				// range itself when the code was found, or the observed raw extremes otherwise.
				AddText(page,zCont,0,-(i+1)*zoomy+10,zLookup.Min.ToString(),zColor,10,20);
				AddText(page,zCont,0,-(i+1)*zoomy+80,zLookup.Max.ToString(),zColor,10,20);

				zCont.AddEntity(zPly);

				// A zero line is drawn when the range spans zero, or when it lies wholly on one
				// side but its span exceeds three times the distance of its nearest bound from
				// zero. For example, 10 to 50 gives 40/10 = 4 and is drawn, while 20 to 50 gives
				// 30/20 = 1.5 and is not.
				bool bZeroVal = false;

				if(min > 0)
				{
					if((max-min)!=0 && (((max-min)*1.0)/min) > 3.0)
					{
						bZeroVal = true;
					}
				}

				if(max < 0)
				{
					if((max-min)!=0 && (((max-min)*1.0)/-max) > 3.0)
					{
						bZeroVal = true;
					}
				}

				if(!(min > 0) && !(max < 0))
				{
					bZeroVal = true;
				}
				if(bZeroVal)
				{
					// The line is drawn at raw y = 0 and then given the polyline's own scale and
					// move, so it lands at the trace's zero value.
					ImGearVectorEntityEasyline zLine = AddLine(page, zCont, xstart,0, xstart+num0, 0, zColor);
					zLine.Scale(ptScale.m_x,ptScale.m_y,ptScale.m_z,true);
					zLine.Move(ptPly.m_x,ptPly.m_y,ptPly.m_z,true);
				}
			}

			// The time axis runs below the last channel at y = -num*150 - 25.
			AddLine(page, zCont, xstart, -(num)*zoomy-xstart/2, xstart+num0, -(num)*zoomy-xstart/2, zColor);

			for(int i=0; i< (int)num0; i++)
			{
				// zoom is the sampling frequency truncated to whole samples per second. Major
				// ticks mark every zoom samples and are labeled in seconds. At 500 Hz there are
				// major ticks every 500 samples and minor ticks every 100.
				zoom = (int)num1;
				if( i%zoom == 0 )
				{
					ImGearVectorEntityEasyline zLine = AddLine(page, zCont, xstart+i, -(num)*zoomy-xstart/2-10, xstart+i, -(num)*zoomy-xstart/2+10, zColor );
					AddText( page, zCont, xstart+1+i, -(num)*zoomy-xstart/2-15, (i/zoom).ToString(), zColor, 10, 20 );
				}
				else if (zoom >= 5 && i%(zoom/5) == 0 )
				{
					ImGearVectorEntityEasyline zLine = AddLine(page, zCont, xstart+i, -(num)*zoomy-xstart/2-5, xstart+i, -(num)*zoomy-xstart/2+5, zColor );
				}
			}

			return page;
		}
	
		/// <summary>
		/// Format detection from a stream alone is not supported; raises an error
		/// </summary>
		/// <param name="A">Stream to use</param>
		/// <returns>False</returns>
		public override bool CO(RL A)
		{	
			// This overload raises OpFailed on every call; detection needs the form that takes
			// open options.
			ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorOpFailed);
			return false;
		}

		/// <summary>
		/// Detects file format using the specified stream
		/// </summary>
		/// <param name="A">Stream to use</param>
		/// <returns>True if detected</returns>
        public override bool CO(RL A, ref QA.EI B, QA.DI C, ImGearLoadOptions D)
		{	
			bool bResult = false;
			// FCC.QMB is consulted only when A.RB(132L) returns true; otherwise the result stays
			// false.
			if (A.RB(132L)) 
			{
				FM lastPos = A.FC;
				FCC.TBC pHeader = new FCC.TBC();
				// The options are passed with an as-cast, so options of another type reach QMB as
				// null.
				bResult = FCC.QMB(A, pHeader, C as SCC.RCC);
				// Restoring the saved position means the detection step leaves the stream where
				// the caller had it.
				A.FC = lastPos;
			}				
			return bResult;
		}
	}
}
