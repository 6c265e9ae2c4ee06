/*
 * Renders DICOM waveform data from a source page's metadata tree as an ImageGear vector page. It
 * draws one scaled polyline per channel, with value labels and an optional zero line, plus a
 * header line and a time axis with second ticks. LOB stores the source page and must be called
 * before HO. HO calls RenderWaveform for one waveform sequence item and attaches the source
 * metadata tree to the result. RenderWaveform takes vertical bounds from the fixed table in
 * GetChannelRanges through FindChannelRange, or from the samples when a channel's code is absent.
 * Most other overrides return null or false, or do nothing.
 */
using UU = A.FH;
using CK = A.CY;
using DK = A.DY;
using GK = A.GY;
using RU = A.IW;
using RL = A.XY;
using KGE = A.UUD;
using System;

namespace A
{
	/// <summary>
	/// Keeps the page given to LOB in sourcePage and the last rendered page in resultPage, so each
	/// HO call overwrites the previous result.
	/// </summary>
	internal class LDC : GK
	{
		/// <summary>
		/// One entry of the fixed range table: a channel source code matched against the DICOM code
		/// value, with its bounds in the table's own units, before division by ChannelSensitivity.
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
		/// When Found is false, Min and Max keep their default of zero, and RenderWaveform then
		/// fills them with the observed sample extremes.
		/// </summary>
		private struct RangeLookup
		{
			public double Min;
			public double Max;
			public bool Found;
		}

		protected const int NM = 128;
		protected const int OM = 4;
		/// <summary>
		/// Read by HO and RenderWaveform for all metadata, so HO on a fresh instance without a
		/// prior LOB call fails on a null reference.
		/// </summary>
		private ImageGear.Core.ImGearPage sourcePage;
		private ImageGear.Core.ImGearPage resultPage;
		internal LDC()
		{
			this.InitControlParameters();
		}
		public void LOB(ImageGear.Core.ImGearPage A)
		{
			this.sourcePage = A;
		}
		/// <summary>
		/// Registers five named parameters with defaults 512, empty string, false, 0 and empty
		/// string. MO reads them back by the same names with casts to int, string, bool, int and
		/// string, so any replacement value must keep those types.
		/// </summary>
		private void InitControlParameters()
		{
			this.G.B(new ImageGear.Formats.ImGearControlParameter(JFC.B(3196), 512));
			this.G.B(new ImageGear.Formats.ImGearControlParameter(JFC.B(3207), ""));
			this.G.B(new ImageGear.Formats.ImGearControlParameter(JFC.B(3224), false));
			this.G.B(new ImageGear.Formats.ImGearControlParameter(JFC.B(3245), 0));
			this.G.B(new ImageGear.Formats.ImGearControlParameter(JFC.B(3264), ""));
		}
		/// <summary>
		/// Each unboxing cast throws InvalidCastException if the stored value's type differs from
		/// the one registered in InitControlParameters.
		/// </summary>
		public override CK MO()
		{
			return new IDC
			{
				RC = (int)this.G.GetByName(JFC.B(3196)).Value,
				SC = (bool)this.G.GetByName(JFC.B(3224)).Value,
				UC = (string)this.G.GetByName(JFC.B(3207)).Value,
				TC = (int)this.G.GetByName(JFC.B(3245)).Value,
				VC = (string)this.G.GetByName(JFC.B(3264)).Value
			};
		}
		/// <summary>
		/// Returns 1 for every stream and parameter set, whatever the waveform sequence actually
		/// holds.
		/// </summary>
		public override int TN(UU A, CK B)
		{
			return 1;
		}
		/// <summary>
		/// Page index B selects an item of the WaveformSequence, and RenderWaveform raises an error
		/// when B is past the last item. The finished page receives the source page's metadata
		/// tree, so callers see the original DICOM tags on the rendered output.
		/// </summary>
		public override ImageGear.Core.ImGearPage HO(UU A, int B, RU C, CK D)
		{
			ImageGear.Core.ImGearPage result;
			try
			{
				this.resultPage = this.RenderWaveform(A, B, C, D);
				// The cast requires the source metadata child to be an ImGearMetadataTree; any
				// other node type throws InvalidCastException before the result is returned.
				ImageGear.Core.ImGearMetadataTree treeNode = (ImageGear.Core.ImGearMetadataTree)this.sourcePage.Metadata.Child;
				treeNode.K();
				this.resultPage.Metadata.Child = treeNode;
				result = this.resultPage;
			}
			catch (ImageGear.Core.ImGearException exception)
			{
				throw exception;
			}
			return result;
		}
		/// <summary>
		/// Returns null for any input; this class only produces the vector page from HO.
		/// </summary>
		public override ImageGear.Core.ImGearRasterPage IO(UU A, int B, RU C, CK D)
		{
			return null;
		}
		public override ImageGear.Core.ImGearDocument JO(UU A, int B, int C, RU D, CK E)
		{
			return null;
		}
		/// <summary>
		/// Reports false for every page, compression and option set.
		/// </summary>
		public override bool ZN(ImageGear.Core.ImGearPage A, ImageGear.Formats.ImGearCompressions B, ImageGear.Formats.ImGearSaveOptions C)
		{
			return false;
		}
		/// <summary>
		/// KO and LO have empty bodies, so saving through this class writes nothing.
		/// </summary>
		public override void KO(ImageGear.Core.ImGearPage A, UU B, int C, ImageGear.Formats.ImGearCompressions D, ImageGear.Formats.ImGearSavingModes E, ImageGear.Formats.ImGearSaveOptions F, CK G)
		{
		}
		public override void LO(ImageGear.Core.ImGearDocument A, UU B, int C, ImageGear.Formats.ImGearCompressions D, ImageGear.Formats.ImGearSavingModes E, ImageGear.Formats.ImGearSaveOptions F, CK G)
		{
		}
		/// <summary>
		/// Returns null for any stream and options, and EO below does nothing.
		/// </summary>
		public override ImageGear.Core.ImGearMetadataHead CO(UU A, ImageGear.Formats.ImGearLoadOptions B)
		{
			return null;
		}
		public override void EO(UU A, UU B, ImageGear.Core.ImGearMetadataHead C)
		{
		}
		/// <summary>
		/// Looks up a node by a path of DICOM tag IDs below the given list. RenderWaveform casts
		/// every result directly, without a null check.
		/// </summary>
		public static ImageGear.Core.ImGearMetadataNode MOB(ImageGear.Core.ImGearMetadataNodeList A, Enum[] B)
		{
			return A.LookUp(B);
		}
		/// <summary>
		/// Builds a thin line (thickness 0, linetype and filltype 0) whose z stays at the default
		/// 0. The line is added to the container and also returned, so the caller can apply the
		/// same Scale and Move as a channel trace.
		/// </summary>
		private ImageGear.Vector.ImGearVectorEntityEasyline AddLine(ImageGear.Vector.ImGearVectPage page, ImageGear.Vector.ImGearVectorEntityCont container, double x1, double y1, double x2, double y2, ImageGear.Vector.ImGearVectorColorEx color)
		{
			// The cast depends on CreateEntity with EASYLINE returning an
			// ImGearVectorEntityEasyline.
			ImageGear.Vector.ImGearVectorEntityEasyline imGearVectorEntityEasyline = (ImageGear.Vector.ImGearVectorEntityEasyline)page.VectorData.CreateEntity(ImageGear.Vector.ImGearVectEntities.EASYLINE);
			ImageGear.Vector.ImGearVectorPoint3D imGearVectorPoint3D = default(ImageGear.Vector.ImGearVectorPoint3D);
			imGearVectorPoint3D.m_x = (float)x1;
			imGearVectorPoint3D.m_y = (float)y1;
			imGearVectorEntityEasyline.SetStartPoint(imGearVectorPoint3D);
			imGearVectorPoint3D.m_x = (float)x2;
			imGearVectorPoint3D.m_y = (float)y2;
			imGearVectorEntityEasyline.SetEndPoint(imGearVectorPoint3D);
			imGearVectorEntityEasyline.SetDrawColor(color);
			imGearVectorEntityEasyline.SetLineThickness(0f);
			imGearVectorEntityEasyline.SetLinetypeIndex(0);
			imGearVectorEntityEasyline.SetFilltypeIndex(0);
			container.AddEntity(imGearVectorEntityEasyline);
			return imGearVectorEntityEasyline;
		}
		/// <summary>
		/// Sets color, text and font size on the entity's first text object, then places it with
		/// Move to (x, y, 0).
		/// </summary>
		private void AddText(ImageGear.Vector.ImGearVectPage page, ImageGear.Vector.ImGearVectorEntityCont container, float x, float y, string text, ImageGear.Vector.ImGearVectorColorEx color, int fontWidth, int fontHeight)
		{
			ImageGear.Vector.ImGearVectorEntityText imGearVectorEntityText = (ImageGear.Vector.ImGearVectorEntityText)page.VectorData.CreateEntity(ImageGear.Vector.ImGearVectEntities.TEXT);
			ImageGear.Vector.ImGearVectorTextObject textObject = imGearVectorEntityText.GetTextObject(0);
			textObject.SetTextColor(color);
			textObject.Text = text;
			textObject.FontWidth = (float)fontWidth;
			textObject.FontHeight = (float)fontHeight;
			ImageGear.Vector.ImGearVectorPoint3D imGearVectorPoint3D = default(ImageGear.Vector.ImGearVectorPoint3D);
			imGearVectorPoint3D.m_x = x;
			imGearVectorPoint3D.m_y = y;
			imGearVectorPoint3D.m_z = 0f;
			imGearVectorEntityText.Move(x, y, 0f, true);
			container.AddEntity(imGearVectorEntityText);
		}
		/// <summary>
		/// Builds a new table on every call: 83 entries with bounds -1 to 2, then 19 entries with
		/// bounds 0 to 200, except one with 0 to 40. RenderWaveform divides the matched bounds by
		/// the channel sensitivity, so -1 to 2 with sensitivity 0.005 becomes -200 to 400 raw
		/// units.
		/// </summary>
		private LDC.ChannelRange[] GetChannelRanges()
		{
			return new LDC.ChannelRange[]
			{
				new LDC.ChannelRange(JFC.B(3281), JFC.B(3302), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3315), JFC.B(3336), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3385), JFC.B(3406), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3477), JFC.B(3498), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3569), JFC.B(3590), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3661), JFC.B(3682), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3753), JFC.B(3774), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3795), JFC.B(3816), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3889), JFC.B(3910), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3927), JFC.B(3948), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(3965), JFC.B(3986), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4003), JFC.B(4024), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4043), JFC.B(4064), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4077), JFC.B(4098), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4115), JFC.B(4136), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4161), JFC.B(4182), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4203), JFC.B(4224), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4241), JFC.B(4262), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4287), JFC.B(4308), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4353), JFC.B(4374), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4443), JFC.B(4464), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4477), JFC.B(4498), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4519), JFC.B(4540), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4553), JFC.B(4574), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4595), JFC.B(4616), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4629), JFC.B(4650), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4671), JFC.B(4690), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4727), JFC.B(4748), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4777), JFC.B(4798), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4843), JFC.B(4864), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4901), JFC.B(4920), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4935), JFC.B(4956), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(4979), JFC.B(5000), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5017), JFC.B(5038), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5087), JFC.B(5108), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5181), JFC.B(5202), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5229), JFC.B(5250), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5285), JFC.B(5306), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5333), JFC.B(5354), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5389), JFC.B(5410), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5423), JFC.B(5444), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5465), JFC.B(5486), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5515), JFC.B(5536), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5573), JFC.B(5592), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5607), JFC.B(5628), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5651), JFC.B(5670), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5685), JFC.B(5706), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5729), JFC.B(5750), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5767), JFC.B(5788), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5813), JFC.B(5832), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5847), JFC.B(5868), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5891), JFC.B(5912), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5929), JFC.B(5950), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(5975), JFC.B(5994), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6009), JFC.B(6030), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6053), JFC.B(6074), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6091), JFC.B(6112), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6137), JFC.B(6156), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6171), JFC.B(6192), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6215), JFC.B(6236), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6253), JFC.B(6274), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6299), JFC.B(6318), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6333), JFC.B(6354), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6377), JFC.B(6398), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6415), JFC.B(6436), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6461), JFC.B(6480), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6495), JFC.B(6516), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6539), JFC.B(6560), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6577), JFC.B(6598), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6623), JFC.B(6644), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6659), JFC.B(6680), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6703), JFC.B(6724), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6741), JFC.B(6762), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6787), JFC.B(6808), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6823), JFC.B(6844), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6867), JFC.B(6888), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6905), JFC.B(6926), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6951), JFC.B(6972), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(6985), JFC.B(7006), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(7027), JFC.B(7048), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(7061), JFC.B(7082), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(7103), JFC.B(7124), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(7137), JFC.B(7158), -1.0, 2.0),
				new LDC.ChannelRange(JFC.B(7179), JFC.B(7192), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7241), JFC.B(7254), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7333), JFC.B(7346), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7399), JFC.B(7412), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7477), JFC.B(7490), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7563), JFC.B(7576), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7641), JFC.B(7654), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7715), JFC.B(7728), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7787), JFC.B(7800), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7865), JFC.B(7878), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(7957), JFC.B(7970), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(8057), JFC.B(8070), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(8139), JFC.B(8152), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(8233), JFC.B(8246), 0.0, 40.0),
				new LDC.ChannelRange(JFC.B(8333), JFC.B(8346), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(8431), JFC.B(8444), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(8505), JFC.B(8518), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(8585), JFC.B(8598), 0.0, 200.0),
				new LDC.ChannelRange(JFC.B(8661), JFC.B(8674), 0.0, 200.0)
			};
		}
		/// <summary>
		/// Scans every entry with an ordinal, case-sensitive comparison against the trimmed code.
		/// The loop does not stop at a match, so with duplicate codes the last entry wins. Table
		/// codes are not trimmed, and a null code throws from Trim.
		/// </summary>
		private LDC.RangeLookup FindChannelRange(LDC.ChannelRange[] ranges, string code)
		{
			LDC.RangeLookup result = default(LDC.RangeLookup);
			result.Found = false;
			for (int i = 0; i < ranges.Length; i++)
			{
				if (ranges[i].Code.Equals(code.Trim()))
				{
					result.Found = true;
					result.Min = ranges[i].Min;
					result.Max = ranges[i].Max;
				}
			}
			return result;
		}
		/// <summary>
		/// Reads the selected waveform item (data, channel definitions, channel count, sample count
		/// and sampling frequency) plus the patient name and ID. It then sizes a white vector page
		/// and draws each channel in its own 150-unit row going downward from the header.
		/// </summary>
		private ImageGear.Core.ImGearPage RenderWaveform(UU stream, int pageIndex, RU progress, CK parameters)
		{
			KGE.RO(KGE.B);
			Enum[] path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.DataSet,
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.WaveformSequence
			};
			ImageGear.Core.ImGearMetadataNode rootNode = this.sourcePage.Metadata.Child;
			ImageGear.Core.ImGearMetadataNodeList children = ((ImageGear.Core.ImGearMetadataTree)rootNode).Children;
			ImageGear.Core.ImGearMetadataNode waveformSequence = LDC.MOB(children, path);
			// With 2 items in the sequence, pageIndex 2 fails this check, since valid indexes are
			// 0 and 1.
			if (((ImageGear.Core.ImGearMetadataTree)waveformSequence).Children.Count <= pageIndex)
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.IG_ERROR_FALSE_VALUE, JFC.B(8759), ((ImageGear.Core.ImGearMetadataTree)waveformSequence).Children.Count, pageIndex);
			}
			ImageGear.Core.ImGearMetadataNode waveformItem = (ImageGear.Core.ImGearMetadataTree)((ImageGear.Core.ImGearMetadataTree)waveformSequence).Children[pageIndex];
			children = ((ImageGear.Core.ImGearMetadataTree)waveformItem).Children;
			path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.WaveformData
			};
			ImageGear.Core.ImGearMetadataLeaf waveformData = (ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path);
			children = ((ImageGear.Core.ImGearMetadataTree)waveformItem).Children;
			path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelDefinitionSequence
			};
			ImageGear.Core.ImGearMetadataNode channelDefinitions = LDC.MOB(children, path);
			children = ((ImageGear.Core.ImGearMetadataTree)waveformItem).Children;
			path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.NumberOfWaveformChannels
			};
			// Unboxing requires the leaf data to be exactly ushort here, uint for the sample count
			// and double for the frequency; any other boxed type throws InvalidCastException.
			ushort channelCount = (ushort)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
			children = ((ImageGear.Core.ImGearMetadataTree)waveformItem).Children;
			path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.NumberOfWaveformSamples
			};
			uint samplesNum = (uint)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
			children = ((ImageGear.Core.ImGearMetadataTree)waveformItem).Children;
			path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.SamplingFrequency
			};
			double samplingFrequency = (double)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
			children = ((ImageGear.Core.ImGearMetadataTree)rootNode).Children;
			path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.DataSet,
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.PatientID
			};
			string patID = (string)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
			children = ((ImageGear.Core.ImGearMetadataTree)rootNode).Children;
			path = new Enum[]
			{
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.DataSet,
				ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.PatientName
			};
			string patName = (string)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
			ImageGear.Vector.ImGearVectorMinMax bounds = default(ImageGear.Vector.ImGearVectorMinMax);
			int leftMargin = 50;
			int traceHeight = 100;
			int rowHeight = 150;
			ImageGear.Vector.ImGearVectPage result = null;
			// Three 8-bit components for the RGB color space of the page.
			int[] bitDepths = new int[3];
			for (int i = 0; i < bitDepths.Length; i++)
			{
				bitDepths[i] = 8;
			}
			// The page is samplesNum+100 wide and (channelCount+1)*150+140 high. For example, 5000
			// samples and 12 channels give 5100 by 2090.
			result = new ImageGear.Vector.ImGearVectPage((int)(samplesNum + 100u), (int)(channelCount + 1) * rowHeight + 140, new ImageGear.Core.ImGearColorSpace(ImageGear.Core.ImGearColorSpaceIDs.RGB), bitDepths);
			result.VectorData.Init();
			ImageGear.Vector.ImGearVectorView imGearVectorView = result.VectorData.CreateView();
			result.VectorData.ActiveViewIndex = 0;
			imGearVectorView.Content = result.VectorData.CreateEntity(ImageGear.Vector.ImGearVectEntities.BLOCK);
			// Opaque white background.
			ImageGear.Vector.ImGearVectorColor bkGnd = default(ImageGear.Vector.ImGearVectorColor);
			bkGnd.m_a = byte.MaxValue;
			bkGnd.m_r = 255;
			bkGnd.m_b = 255;
			bkGnd.m_g = 255;
			imGearVectorView.SetBkGnd(bkGnd);
			ImageGear.Vector.ImGearVectorEntityCont entityCont = ((ImageGear.Vector.ImGearVectorEntityBlock)imGearVectorView.Content).GetEntityCont();
			// Opaque black is used for every trace, line and label.
			ImageGear.Vector.ImGearVectorColorEx drawColorEx = default(ImageGear.Vector.ImGearVectorColorEx);
			drawColorEx.m_color.m_a = byte.MaxValue;
			drawColorEx.m_color.m_b = (drawColorEx.m_color.m_g = (drawColorEx.m_color.m_r = 0));
			drawColorEx.m_flags = -1;
			result.VectorData.GetLinetypeIndex(0, 0f);
			int filltypeIndex = result.VectorData.GetFilltypeIndex(ImageGear.Vector.ImGearVectFillPattern.SOLID);
			// The view spans x from 0 to samplesNum+100 and y from -(channelCount+1)*150+100 up to
			// 40. For 12 channels that is -1850 to 40, because rows are laid out at negative y
			// below the header at 0.
			bounds.m_xmin = 0f;
			bounds.m_xmax = (float)(samplesNum + 100u);
			bounds.m_ymin = (float)((-(float)(channelCount + 1) * (float)rowHeight + 100));
			bounds.m_ymax = 40f;
			bounds.m_zmin = (bounds.m_zmax = 0f);
			imGearVectorView.SetMinMax(bounds);
			float width = bounds.m_xmax - bounds.m_xmin;
			float height = bounds.m_ymax - bounds.m_ymin;
			float depth = bounds.m_zmax - bounds.m_zmin;
			float x = (bounds.m_xmax + bounds.m_xmin) / 2f;
			float y = (bounds.m_ymax + bounds.m_ymin) / 2f;
			float z = (bounds.m_zmax + bounds.m_zmin) / 2f;
			// Extent is the largest of width, height and depth. The camera is centered on the
			// bounds and pulled back by twice a focus of 50 times that extent. For example, an
			// extent of 5100 gives focus 255000 and a camera z of 510000.
			float extent = width;
			if (height > extent)
			{
				extent = height;
			}
			if (depth > extent)
			{
				extent = depth;
			}
			imGearVectorView.Focus = extent * 50f;
			imGearVectorView.Move(x, y, z + 2f * imGearVectorView.Focus);
			// The header at the origin joins the patient name and ID with a separator string, in a
			// larger font than the row labels.
			this.AddText(result, entityCont, 0f, 0f, string.Concat(patName, JFC.B(8842), patID), drawColorEx, 20, 40);
			LDC.ChannelRange[] channelRanges = this.GetChannelRanges();
			// Each channel needs its own definition item, indexed by j in the loop below.
			if (((ImageGear.Core.ImGearMetadataTree)channelDefinitions).Children.Count < (int)channelCount)
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.IG_ERROR_LOAD_ERROR);
			}
			// Samples are interleaved by channel, so the data must hold at least
			// channelCount*samplesNum values; 12 channels of 5000 samples need 60000. The Data
			// cast also requires a ushort array.
			if (channelCount > 0 && samplesNum > 0u && (ulong)((ushort[])waveformData.Data).LongLength < (ulong)channelCount * (ulong)samplesNum)
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.IG_ERROR_LOAD_ERROR);
			}
			for (int j = 0; j < (int)channelCount; j++)
			{
				ushort[] samples = (ushort[])waveformData.Data;
				ImageGear.Vector.ImGearVectorEntityPolyline imGearVectorEntityPolyline = (ImageGear.Vector.ImGearVectorEntityPolyline)result.VectorData.CreateEntity(ImageGear.Vector.ImGearVectEntities.POLYLINE);
				ImageGear.Vector.ImGearVectorVertexCont vertexCont = imGearVectorEntityPolyline.GetVertexCont();
				children = ((ImageGear.Core.ImGearMetadataTree)((ImageGear.Core.ImGearMetadataTree)channelDefinitions).Children[j]).Children;
				path = new Enum[]
				{
					ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelSourceSequence,
					ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item,
					ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.CodeValue
				};
				// The source code is read from the first item of ChannelSourceSequence, and the
				// units code from the first item of ChannelSensitivityUnitsSequence.
				string sourceCode = (string)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
				children = ((ImageGear.Core.ImGearMetadataTree)((ImageGear.Core.ImGearMetadataTree)channelDefinitions).Children[j]).Children;
				path = new Enum[]
				{
					ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelSensitivityUnitsSequence,
					ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item,
					ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.CodeValue
				};
				string unitsCode = (string)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
				LDC.RangeLookup range = this.FindChannelRange(channelRanges, sourceCode);
				children = ((ImageGear.Core.ImGearMetadataTree)((ImageGear.Core.ImGearMetadataTree)channelDefinitions).Children[j]).Children;
				path = new Enum[]
				{
					ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelSensitivity
				};
				double sensitivity = (double)((ImageGear.Core.ImGearMetadataLeaf)LDC.MOB(children, path)).Data;
				// Starting extremes that the sample loop replaces with the channel's observed
				// minimum and maximum.
				double minValue = 10000.0;
				double maxValue = -10000.0;
				float unitFactor = 1f;
				// When the units code equals this string, the table bounds are multiplied by 1000
				// after division by sensitivity.
				if (unitsCode.Equals(JFC.B(8851)))
				{
					unitFactor = 1000f;
				}
				for (int k = 0; (long)k < (long)((ulong)samplesNum); k++)
				{
					ImageGear.Vector.ImGearVectorVertex value = default(ImageGear.Vector.ImGearVectorVertex);
					value.m_point.m_x = (float)(leftMargin + k);
					// The index j + channelCount*k picks channel j of sample k, so channel 2 of 12
					// at sample 3 reads index 38. The ushort is reinterpreted as a signed short,
					// so 65535 plots as -1. Each point's x is 50+k.
					value.m_point.m_y = (float)((short)samples[j + (int)channelCount * k]);
					value.m_point.m_z = 0f;
					vertexCont.SetVertex(vertexCont.CreateVertex(), value);
					if (value.m_point.m_y > maxValue)
					{
						maxValue = value.m_point.m_y;
					}
					if (value.m_point.m_y < minValue)
					{
						minValue = value.m_point.m_y;
					}
				}
				// A table match overrides the observed extremes with the table bounds divided by
				// sensitivity. Without a match, the labels show the raw observed extremes, and the
				// unit factor is reset to 1 so those raw values are not multiplied.
				if (range.Found)
				{
					minValue = range.Min / sensitivity;
					maxValue = range.Max / sensitivity;
				}
				else
				{
					range.Min = minValue;
					range.Max = maxValue;
					unitFactor = 1f;
				}
				minValue *= unitFactor;
				maxValue *= unitFactor;
				imGearVectorEntityPolyline.SetDrawColor(drawColorEx);
				imGearVectorEntityPolyline.SetLineThickness(0f);
				imGearVectorEntityPolyline.SetLinetypeIndex(0);
				ImageGear.Vector.ImGearVectorPoint3D scale = default(ImageGear.Vector.ImGearVectorPoint3D);
				ImageGear.Vector.ImGearVectorPoint3D offset = default(ImageGear.Vector.ImGearVectorPoint3D);
				scale.m_x = 1f;
				// This maps the channel's value span onto traceHeight page units. For example,
				// -200..400 gives 100/600, about 0.167 per raw unit. Equal min and max make the
				// span zero, and the scale is then 1.
				scale.m_y = (maxValue - minValue != 0.0) ? (float)((double)traceHeight / (maxValue - minValue)) : 1f;
				scale.m_z = 1f;
				imGearVectorEntityPolyline.Scale(scale.m_x, scale.m_y, scale.m_z, true);
				offset.m_x = 0f;
				offset.m_z = 0f;
				// The row term is divided by scale.m_y, which keeps it in the same unscaled units
				// as -minValue. Row j's base is -(j+1)*150, so channel 0 sits at -150, and its
				// labels are placed 10 and 80 units above that base.
				offset.m_y = (float)(-minValue - (float)(j + 1) / scale.m_y * (float)rowHeight);
				imGearVectorEntityPolyline.Move(offset.m_x, offset.m_y, offset.m_z, true);
				// The labels show range.Min and range.Max: table values when the code matched, raw
				// sample extremes otherwise.
				this.AddText(result, entityCont, 0f, -(float)(j + 1) * (float)rowHeight + 10f, range.Min.ToString(), drawColorEx, 10, 20);
				this.AddText(result, entityCont, 0f, -(float)(j + 1) * (float)rowHeight + 80f, range.Max.ToString(), drawColorEx, 10, 20);
				entityCont.AddEntity(imGearVectorEntityPolyline);
				bool drawZeroLine = false;
				// A zero line is drawn when the range crosses zero, or when its span exceeds three
				// times its distance from zero. For example, 10 to 50 has span 40 and 40/10 = 4,
				// so it is drawn; 20 to 50 gives 1.5, so it is not.
				if (minValue > 0.0 && maxValue - minValue != 0.0 && (maxValue - minValue) * 1.0 / minValue > 3.0)
				{
					drawZeroLine = true;
				}
				if (maxValue < 0.0 && maxValue - minValue != 0.0 && (maxValue - minValue) * 1.0 / -maxValue > 3.0)
				{
					drawZeroLine = true;
				}
				if (minValue <= 0.0 && maxValue >= 0.0)
				{
					drawZeroLine = true;
				}
				if (drawZeroLine)
				{
					// The line is built at raw y 0 across the sample x range, then given the same
					// scale and offset as the trace, so it lines up with that channel's zero.
					ImageGear.Vector.ImGearVectorEntityEasyline zeroLine = this.AddLine(result, entityCont, (double)leftMargin, 0.0, (double)(leftMargin + (long)samplesNum), 0.0, drawColorEx);
					zeroLine.Scale(scale.m_x, scale.m_y, scale.m_z, true);
					zeroLine.Move(offset.m_x, offset.m_y, offset.m_z, true);
				}
			}
			// The time axis lies 25 units below the last row base, at -1825 for 12 channels.
			ImageGear.Vector.ImGearVectorEntityEasyline timeAxis = this.AddLine(result, entityCont, (double)leftMargin, (double)(-(double)channelCount * (double)rowHeight - 25.0), (double)(leftMargin + (long)samplesNum), (double)(-(double)channelCount * (double)rowHeight - 25.0), drawColorEx);
			for (int l = 0; (long)l < (long)((ulong)samplesNum); l++)
			{
				// The frequency is truncated to whole samples per second, so frequencies below 1
				// produce no ticks or labels.
				int samplesPerSecond = (int)samplingFrequency;
				// Every samplesPerSecond samples a tick from -35 to -15 below the rows gets a
				// seconds label. At 500 Hz, samples 0, 500 and 1000 are labeled 0, 1 and 2.
				if (samplesPerSecond > 0 && l % samplesPerSecond == 0)
				{
					ImageGear.Vector.ImGearVectorEntityEasyline secondTick = this.AddLine(result, entityCont, (double)(leftMargin + l), (double)(-(double)channelCount * (double)rowHeight - 35.0), (double)(leftMargin + l), (double)(-(double)channelCount * (double)rowHeight - 15.0), drawColorEx);
					this.AddText(result, entityCont, (float)(leftMargin + 1 + l), (float)(-channelCount * rowHeight - 40), (l / samplesPerSecond).ToString(), drawColorEx, 10, 20);
				}
				else if (samplesPerSecond >= 5 && l % (samplesPerSecond / 5) == 0)
				{
					this.AddLine(result, entityCont, (double)(leftMargin + l), (double)(-(double)channelCount * (double)rowHeight - 30.0), (double)(leftMargin + l), (double)(-(double)channelCount * (double)rowHeight - 20.0), drawColorEx);
				}
			}
			return result;
		}
		/// <summary>
		/// Calls ThrowError with a load error code for every input; the false return is reached
		/// only if that call returns.
		/// </summary>
		public override bool GO(UU A)
		{
			ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.IG_ERROR_LOAD_ERROR);
			return false;
		}
		/// <summary>
		/// When A.RB(132L) is true, DEC.YOB decides the result, and the value of A.FC is saved
		/// before that call and written back after it. C is passed through an as-cast, so an
		/// argument of another type reaches DEC.YOB as null.
		/// </summary>
		public bool GO(UU A, ref DK B, CK C, ImageGear.Formats.ImGearLoadOptions D)
		{
			bool result = false;
			if (A.RB(132L))
			{
				RL position = A.FC;
				DEC.RDC deccode = new DEC.RDC();
				result = DEC.YOB(A, deccode, C as DicomFormat.DicomSaveOptions);
				A.FC = position;
			}
			return result;
		}
	}
}
