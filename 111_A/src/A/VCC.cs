/*
 * Turns waveform data held in a source page's metadata tree into a vector page that plots each
 * channel as a polyline. A caller first hands over the source page through ONB, then DO builds the
 * plot in CreateWaveformPage from the chosen item of the waveform sequence and attaches the source
 * metadata tree to the result. Each channel is scaled into a 100-unit band and stacked 150 units
 * lower than the one before. Its labels come from a built-in code table or from the data itself,
 * and a time axis with per-second ticks closes the page. Option values are registered as named
 * control parameters at construction and read back by IO.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;

using ImageGear.Vector;

namespace A
{

    internal class VCC : XU
    {
        #region Constants and Class members declaration
        protected const int NM = 128;
        protected const int OM = 4;
        /// <summary>
        /// Page whose metadata supplies every value drawn; it must be set through ONB before DO
        /// runs, because CreateWaveformPage and DO both read sourcePage.Metadata.
        /// </summary>
        private ImGearPage sourcePage;
        /// <summary>
        /// Holds the page built by the latest DO call; each call replaces it.
        /// </summary>
        private ImGearPage resultPage;
        #endregion
        #region Ctor
        internal VCC()
        {
            // Registering the parameters here guarantees that every key IO reads by name already
            // exists.
            InitializeParameters();
        }
        #endregion;
        #region Private methods
        private void InitializeParameters()
        {
            // Five parameters are registered with their defaults: an int of 512, a string, a bool
            // of false, an int of 0 and a second string. IO unboxes each one to exactly these
            // types, so changing a default's type would make IO throw InvalidCastException.
            G.B(new ImGearControlParameter(UDC.B(204160), 512));
            G.B(new ImGearControlParameter(UDC.B(204171), UDC.B(56)));
            G.B(new ImGearControlParameter(UDC.B(204188), false));
            G.B(new ImGearControlParameter(UDC.B(204209), 0));
            G.B(new ImGearControlParameter(UDC.B(204228), UDC.B(56)));
        }
        #endregion


        /// <summary>
        /// Stores the page to render; this has to happen before DO, which reads metadata from it.
        /// </summary>
        public void ONB(ImGearPage A)
        {
            sourcePage = A;
        }

        /// <summary>
        /// Gets the format options.
        /// </summary>
        /// <returns>Format options.</returns>
        public override TU IO()
        {
            // Each option field is filled from the parameter registered under the same key in
            // InitializeParameters, so any value changed in G after construction is picked up
            // here.
            SCC a = new SCC();
            a.OC = (Int32)G.GetByName(UDC.B(204160)).Value;
            a.PC = (Boolean)G.GetByName(UDC.B(204188)).Value;
            a.RC = (String)G.GetByName(UDC.B(204171)).Value;
            a.QC = (Int32)G.GetByName(UDC.B(204209)).Value;
            a.SC = (String)G.GetByName(UDC.B(204228)).Value;
            return a;
        }

        /// <summary>
        /// Gets the number of pages in the file.
        /// </summary>
        /// <param name="A">The input stream with data.</param>
        /// <param name="B">Load Options.</param>
        /// <returns>Number of pages in file.</returns>
        public override int PN(XZ A, TU B)
        {
            // Always reports one page, whatever the stream holds. CreateWaveformPage can still
            // pick any item of the waveform sequence if DO is passed a larger index.
            return 1;
        }

        public override ImGearPage DO(XZ A, int B, WX C, TU D)
        {
            try
            {                
                // The vector page is built from sourcePage metadata, and B picks which waveform
                // item gets plotted.
                resultPage = CreateWaveformPage(A, B, C, D);
                // The source page's metadata tree goes through K and is then assigned as the
                // result page's metadata, so the rendered page carries the source data set.
                ImGearMetadataTree ret = (ImGearMetadataTree)sourcePage.Metadata.Child;
                ret.K();
                resultPage.Metadata.Child = ret;
                return resultPage;
            }
            catch (ImGearException ex)
            {
                // Only ImGearException is caught here; any other exception leaves DO unchanged.
                throw ex;
            }
        }

        public override ImGearRasterPage EO(XZ A, int B, WX C, TU D)
        {
            // Raster loading yields null for every input, so callers must expect no raster page
            // from this class.
            return null;
        }

        public override ImGearDocument FO(XZ A, int B, int C, WX D, TU E)
        {
            // Document loading likewise yields null for every input.
            return null;
        }

        public override bool VN(ImGearPage A, ImGearCompressions B, ImGearSaveOptions C)
        {
            // Reports false for every page, compression and option set.
            return false;
        }

        /// <summary>
        /// The save path does nothing for this format, so nothing is written to B.
        /// </summary>
        public override void GO (
            ImGearPage A, 
            XZ B, 
            int C, 
            ImGearCompressions D, 
            ImGearSavingModes E, 
            ImGearSaveOptions F, 
            TU G
        )
        {
        }

        /// <summary>
        /// Document saving is likewise a no-op.
        /// </summary>
        public override void HO (
            ImGearDocument A, 
            XZ B, 
            int C, 
            ImGearCompressions D, 
            ImGearSavingModes E, 
            ImGearSaveOptions F, 
            TU G
        )
        {
        }

        /// <summary>
        /// Shared lookup for every metadata read in CreateWaveformPage: B is a path of tag IDs
        /// walked from list A, such as DataSet then WaveformSequence.
        /// </summary>
        public static ImGearMetadataNode PNB ( ImGearMetadataNodeList A, Enum[] B )
        {
            return A.LookUp( B );
        }

        /// <summary>
        /// Creates an Easyline from (x1, y1) to (x2, y2) at z 0 and adds it to the container. It
        /// returns the entity so a caller can scale and move it, as the baseline code does.
        /// </summary>
        private ImGearVectorEntityEasyline AddLine (
            ImGearVectPage page, 
            ImGearVectorEntityCont entities,
            double x1 ,
            double y1, 
            double x2,
            double y2,
            ImGearVectorColorEx color
        )
        {
            ImGearVectorEntityEasyline ret = (ImGearVectorEntityEasyline)page.VectorData.CreateEntity( ImGearVectEntities.Easyline );
            ImGearVectorPoint3D point;
            point = new ImGearVectorPoint3D();
            point.m_x = (float)x1;
            point.m_y = (float)y1;
            ret.SetStartPoint( point );
            point.m_x = (float)x2;
            point.m_y = (float)y2;
            ret.SetEndPoint( point );
            ret.SetDrawColor( color );
            ret.SetLineThickness( 0.0f );
            ret.SetLinetypeIndex( 0 );
            ret.SetFilltypeIndex( 0 );
            entities.AddEntity( ret );
            return ret;

        }

        /// <summary>
        /// Creates a text entity, sets up its first text object with the colour, string and font
        /// size, and places it with Move(x, y, 0, true) before adding it to the container.
        /// </summary>
        private void AddText (
            ImGearVectPage page, 
            ImGearVectorEntityCont entities,
            float x,
            float y,
            String text, 
            ImGearVectorColorEx color, 
            Int32 fontWidth, 
            Int32 fontHeight )
        {
            ImGearVectorEntityText ret = (ImGearVectorEntityText)page.VectorData.CreateEntity( ImGearVectEntities.Text );
            ImGearVectorTextObject textObject = ret.GetTextObject(0);
            textObject.SetTextColor( color );
            textObject.Text = text;
            textObject.FontWidth = (float)fontWidth;
            textObject.FontHeight = (float)fontHeight;
            ret.Move(x, y, 0, true);
            entities.AddEntity( ret );
        }

        /// <summary>
        /// One table row: Code is matched against a channel's source code value, and Minimum and
        /// Maximum are that channel's bounds in physical units before division by sensitivity.
        /// </summary>
        private struct ChannelRange
        {
            public String Code;
            public String Label;
            public double Minimum;
            public double Maximum;
            public ChannelRange ( string code, string label, double minimum, double maximum )
            {
                this.Code = code;
                this.Label = label;
                this.Minimum = minimum;
                this.Maximum = maximum;
            }
        }

        private ChannelRange[] CreateChannelRanges()
        {
            // Entries 0 to 82 span -1 to 2, entries 83 to 101 span 0 to 200, and entry 96 alone
            // spans 0 to 40; FindChannelScale scans all 102 entries.
            ChannelRange[] ret = new ChannelRange[102];
            ret[0] = new ChannelRange ( UDC.B(204245), UDC.B(204266), -1D, 2D );
            ret[1] = new ChannelRange ( UDC.B(204279), UDC.B(204300), -1D, 2D );
            ret[2] = new ChannelRange ( UDC.B(204349), UDC.B(204370), -1D, 2D );
            ret[3] = new ChannelRange ( UDC.B(204441), UDC.B(204462), -1D, 2D );
            ret[4] = new ChannelRange ( UDC.B(204533), UDC.B(204554), -1D, 2D );
            ret[5] = new ChannelRange ( UDC.B(204625), UDC.B(204646), -1D, 2D );
            ret[6] = new ChannelRange ( UDC.B(204717), UDC.B(204738), -1D, 2D );
            ret[7] = new ChannelRange ( UDC.B(204759), UDC.B(204780), -1D, 2D );
            ret[8] = new ChannelRange ( UDC.B(204853), UDC.B(204874), -1D, 2D );
            ret[9] = new ChannelRange ( UDC.B(204891), UDC.B(204912), -1D, 2D );
            ret[10] = new ChannelRange ( UDC.B(204929), UDC.B(204950), -1D, 2D );
            ret[11] = new ChannelRange ( UDC.B(204967), UDC.B(204988), -1D, 2D );
            ret[12] = new ChannelRange ( UDC.B(205007), UDC.B(205028), -1D, 2D );
            ret[13] = new ChannelRange ( UDC.B(205041), UDC.B(205062), -1D, 2D );
            ret[14] = new ChannelRange ( UDC.B(205079), UDC.B(205100), -1D, 2D );
            ret[15] = new ChannelRange ( UDC.B(205125), UDC.B(205146), -1D, 2D );
            ret[16] = new ChannelRange ( UDC.B(205167), UDC.B(205188), -1D, 2D );
            ret[17] = new ChannelRange ( UDC.B(205205), UDC.B(205226), -1D, 2D );
            ret[18] = new ChannelRange ( UDC.B(205251), UDC.B(205272), -1D, 2D );
            ret[19] = new ChannelRange ( UDC.B(205317), UDC.B(205338), -1D, 2D );
            ret[20] = new ChannelRange ( UDC.B(205407), UDC.B(205428), -1D, 2D );
            ret[21] = new ChannelRange ( UDC.B(205441), UDC.B(205462), -1D, 2D );
            ret[22] = new ChannelRange ( UDC.B(205483), UDC.B(205504), -1D, 2D );
            ret[23] = new ChannelRange ( UDC.B(205517), UDC.B(205538), -1D, 2D );
            ret[24] = new ChannelRange ( UDC.B(205559), UDC.B(205580), -1D, 2D );
            ret[25] = new ChannelRange ( UDC.B(205593), UDC.B(205614), -1D, 2D );
            ret[26] = new ChannelRange ( UDC.B(205635), UDC.B(205654), -1D, 2D );
            ret[27] = new ChannelRange ( UDC.B(205691), UDC.B(205712), -1D, 2D );
            ret[28] = new ChannelRange ( UDC.B(205741), UDC.B(205762), -1D, 2D );
            ret[29] = new ChannelRange ( UDC.B(205807), UDC.B(205828), -1D, 2D );
            ret[30] = new ChannelRange ( UDC.B(205865), UDC.B(205884), -1D, 2D );
            ret[31] = new ChannelRange ( UDC.B(205899), UDC.B(205920), -1D, 2D );
            ret[32] = new ChannelRange ( UDC.B(205943), UDC.B(205964), -1D, 2D );
            ret[33] = new ChannelRange ( UDC.B(205981), UDC.B(206002), -1D, 2D );
            ret[34] = new ChannelRange ( UDC.B(206051), UDC.B(206072), -1D, 2D );
            ret[35] = new ChannelRange ( UDC.B(206145), UDC.B(206166), -1D, 2D );
            ret[36] = new ChannelRange ( UDC.B(206193), UDC.B(206214), -1D, 2D );
            ret[37] = new ChannelRange ( UDC.B(206249), UDC.B(206270), -1D, 2D );
            ret[38] = new ChannelRange ( UDC.B(206297), UDC.B(206318), -1D, 2D );
            ret[39] = new ChannelRange ( UDC.B(206353), UDC.B(206374), -1D, 2D );
            ret[40] = new ChannelRange ( UDC.B(206387), UDC.B(206408), -1D, 2D );
            ret[41] = new ChannelRange ( UDC.B(206429), UDC.B(206450), -1D, 2D );
            ret[42] = new ChannelRange ( UDC.B(206479), UDC.B(206500), -1D, 2D );
            ret[43] = new ChannelRange ( UDC.B(206537), UDC.B(206556), -1D, 2D );
            ret[44] = new ChannelRange ( UDC.B(206571), UDC.B(206592), -1D, 2D );
            ret[45] = new ChannelRange ( UDC.B(206615), UDC.B(206634), -1D, 2D );
            ret[46] = new ChannelRange ( UDC.B(206649), UDC.B(206670), -1D, 2D );
            ret[47] = new ChannelRange ( UDC.B(206693), UDC.B(206714), -1D, 2D );
            ret[48] = new ChannelRange ( UDC.B(206731), UDC.B(206752), -1D, 2D );
            ret[49] = new ChannelRange ( UDC.B(206777), UDC.B(206796), -1D, 2D );
            ret[50] = new ChannelRange ( UDC.B(206811), UDC.B(206832), -1D, 2D );
            ret[51] = new ChannelRange ( UDC.B(206855), UDC.B(206876), -1D, 2D );
            ret[52] = new ChannelRange ( UDC.B(206893), UDC.B(206914), -1D, 2D );
            ret[53] = new ChannelRange ( UDC.B(206939), UDC.B(206958), -1D, 2D );
            ret[54] = new ChannelRange ( UDC.B(206973), UDC.B(206994), -1D, 2D );
            ret[55] = new ChannelRange ( UDC.B(207017), UDC.B(207038), -1D, 2D );
            ret[56] = new ChannelRange ( UDC.B(207055), UDC.B(207076), -1D, 2D );
            ret[57] = new ChannelRange ( UDC.B(207101), UDC.B(207120), -1D, 2D );
            ret[58] = new ChannelRange ( UDC.B(207135), UDC.B(207156), -1D, 2D );
            ret[59] = new ChannelRange ( UDC.B(207179), UDC.B(207200), -1D, 2D );
            ret[60] = new ChannelRange ( UDC.B(207217), UDC.B(207238), -1D, 2D );
            ret[61] = new ChannelRange ( UDC.B(207263), UDC.B(207282), -1D, 2D );
            ret[62] = new ChannelRange ( UDC.B(207297), UDC.B(207318), -1D, 2D );
            ret[63] = new ChannelRange ( UDC.B(207341), UDC.B(207362), -1D, 2D );
            ret[64] = new ChannelRange ( UDC.B(207379), UDC.B(207400), -1D, 2D );
            ret[65] = new ChannelRange ( UDC.B(207425), UDC.B(207444), -1D, 2D );
            ret[66] = new ChannelRange ( UDC.B(207459), UDC.B(207480), -1D, 2D );
            ret[67] = new ChannelRange ( UDC.B(207503), UDC.B(207524), -1D, 2D );
            ret[68] = new ChannelRange ( UDC.B(207541), UDC.B(207562), -1D, 2D );
            ret[69] = new ChannelRange ( UDC.B(207587), UDC.B(207608), -1D, 2D );
            ret[70] = new ChannelRange ( UDC.B(207623), UDC.B(207644), -1D, 2D );
            ret[71] = new ChannelRange ( UDC.B(207667), UDC.B(207688), -1D, 2D );
            ret[72] = new ChannelRange ( UDC.B(207705), UDC.B(207726), -1D, 2D );
            ret[73] = new ChannelRange ( UDC.B(207751), UDC.B(207772), -1D, 2D );
            ret[74] = new ChannelRange ( UDC.B(207787), UDC.B(207808), -1D, 2D );
            ret[75] = new ChannelRange ( UDC.B(207831), UDC.B(207852), -1D, 2D );
            ret[76] = new ChannelRange ( UDC.B(207869), UDC.B(207890), -1D, 2D );
            ret[77] = new ChannelRange ( UDC.B(207915), UDC.B(207936), -1D, 2D );
            ret[78] = new ChannelRange ( UDC.B(207949), UDC.B(207970), -1D, 2D );
            ret[79] = new ChannelRange ( UDC.B(207991), UDC.B(208012), -1D, 2D );
            ret[80] = new ChannelRange ( UDC.B(208025), UDC.B(208046), -1D, 2D );
            ret[81] = new ChannelRange ( UDC.B(208067), UDC.B(208088), -1D, 2D );
            ret[82] = new ChannelRange ( UDC.B(208101), UDC.B(208122), -1D, 2D );
            ret[83] = new ChannelRange ( UDC.B(208143), UDC.B(208156), 0D, 200D );
            ret[84] = new ChannelRange ( UDC.B(208205), UDC.B(208218), 0D, 200D );
            ret[85] = new ChannelRange ( UDC.B(208297), UDC.B(208310), 0D, 200D );
            ret[86] = new ChannelRange ( UDC.B(208363), UDC.B(208376), 0D, 200D );
            ret[87] = new ChannelRange ( UDC.B(208441), UDC.B(208454), 0D, 200D );
            ret[88] = new ChannelRange ( UDC.B(208527), UDC.B(208540), 0D, 200D );
            ret[89] = new ChannelRange ( UDC.B(208605), UDC.B(208618), 0D, 200D );
            ret[90] = new ChannelRange ( UDC.B(208679), UDC.B(208692), 0D, 200D );
            ret[91] = new ChannelRange ( UDC.B(208751), UDC.B(208764), 0D, 200D );
            ret[92] = new ChannelRange ( UDC.B(208829), UDC.B(208842), 0D, 200D );
            ret[93] = new ChannelRange ( UDC.B(208921), UDC.B(208934), 0D, 200D );
            ret[94] = new ChannelRange ( UDC.B(209021), UDC.B(209034), 0D, 200D );
            ret[95] = new ChannelRange ( UDC.B(209103), UDC.B(209116), 0D, 200D );
            ret[96] = new ChannelRange ( UDC.B(209197), UDC.B(209210), 0D, 40D );
            ret[97] = new ChannelRange ( UDC.B(209297), UDC.B(209310), 0D, 200D );
            ret[98] = new ChannelRange ( UDC.B(209395), UDC.B(209408), 0D, 200D );
            ret[99] = new ChannelRange ( UDC.B(209469), UDC.B(209482), 0D, 200D );
            ret[100] = new ChannelRange ( UDC.B(209549), UDC.B(209562), 0D, 200D );
            ret[101] = new ChannelRange ( UDC.B(209625), UDC.B(209638), 0D, 200D );
            return ret;
        }

        /// <summary>
        /// Result of a table search. Found false means no code matched, and Minimum and Maximum
        /// then keep their default of 0.
        /// </summary>
        private struct ChannelScale
        {
            public double Minimum;
            public double Maximum;
            public Boolean Found;
        }

        /// <summary>
        /// Linear scan comparing each table code with the trimmed input using string.Equals, which
        /// is ordinal and case-sensitive. The loop does not stop at a match, so with duplicate
        /// codes the last one wins. A null code throws NullReferenceException at Trim.
        /// </summary>
        private ChannelScale FindChannelScale ( ChannelRange[] ranges, String code )
        {
            ChannelScale ret;
            ret = new ChannelScale();
            ret.Found = false;
            for ( int i = 0; i < ranges.Length; ++i )
            {
                if ( ranges[i].Code.Equals( code.Trim() ) )
                {
                    ret.Found = true;
                    ret.Minimum = ranges[i].Minimum;
                    ret.Maximum = ranges[i].Maximum;
                }
            }
            return ret;
        }


        private ImGearPage CreateWaveformPage (
            XZ stream,
            int pageIndex,
            WX state,
            TU options )
        {
            BAE.RO( BAE.B );
            ImGearMetadataNode root = sourcePage.Metadata.Child;
            ImGearMetadataNodeList rootChildren = ( root as ImGearMetadataTree ).Children;
            // The waveform sequence sits under the top-level data set; each of its items is one
            // waveform, chosen by pageIndex.
            ImGearMetadataNode waveformSequence = PNB( rootChildren, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.DataSet,
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.WaveformSequence } );
            // pageIndex must be below the item count; for example with 2 items, index 2 raises
            // OutOfRange carrying the count and the index.
            if ( ( waveformSequence as ImGearMetadataTree ).Children.Count <= pageIndex )
            {
                ImGearException.ThrowError( ImGearErrorCodes.OutOfRange, UDC.B(209723),
                    ( waveformSequence as ImGearMetadataTree ).Children.Count, pageIndex );
            }
            ImGearMetadataNode waveformItem = ( ( waveformSequence as ImGearMetadataTree ).Children[pageIndex] as ImGearMetadataTree );
            // Samples, channel definitions, channel count, sample count and sampling frequency all
            // come from the chosen item. The casts unbox, so each leaf's Data must hold exactly
            // UInt16, UInt32 or double, or an InvalidCastException follows.
            ImGearMetadataLeaf waveformData = (ImGearMetadataLeaf)PNB( ( waveformItem as ImGearMetadataTree ).Children, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.WaveformData });
            ImGearMetadataNode channelDefinitions = PNB( ( waveformItem as ImGearMetadataTree ).Children, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelDefinitionSequence } );
            UInt16 channelCount = (UInt16)( ( PNB( ( waveformItem as ImGearMetadataTree ).Children, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.NumberOfWaveformChannels} ) as ImGearMetadataLeaf ).Data );
            UInt32 sampleCount = (UInt32)( ( PNB( ( waveformItem as ImGearMetadataTree ).Children, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.NumberOfWaveformSamples } ) as ImGearMetadataLeaf ).Data );
            double samplingFrequency = (double)( ( PNB( ( waveformItem as ImGearMetadataTree ).Children, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.SamplingFrequency } ) as ImGearMetadataLeaf ).Data );
            // Patient ID and name come from the root data set, not the waveform item, and only
            // appear in the header text.
            String patientId = (String)( ( PNB( ( root as ImGearMetadataTree ).Children, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.DataSet,
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.PatientID } ) as ImGearMetadataLeaf ).Data );
            String patientName = (String)( ( PNB( ( root as ImGearMetadataTree ).Children, new Enum[] {
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.DataSet,
                ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.PatientName } ) as ImGearMetadataLeaf ).Data );

            int definitionCount = ( channelDefinitions as ImGearMetadataTree ).Children.Count;
            // Every channel needs its own definition item, because the loop below indexes
            // channelDefinitions by channel number.
            if ( definitionCount < channelCount )
            {
                ImGearException.ThrowError( ImGearErrorCodes.OutOfRange, UDC.B(209723),
                    definitionCount, (int)channelCount );
            }
            // Samples are interleaved by channel, so channelCount times sampleCount values are
            // needed. For 3 channels and 1000 samples that is 3000. The product is taken in long
            // to avoid overflow, and a zero channel count still demands sampleCount values.
            UInt16[] waveformSamples = (UInt16[])waveformData.Data;
            long requiredSamples = (long)Math.Max( (int)channelCount, 1 ) * sampleCount;
            if ( waveformSamples == null || waveformSamples.LongLength < requiredSamples )
            {
                ImGearException.ThrowError( ImGearErrorCodes.OutOfRange, UDC.B(209723),
                    waveformSamples == null ? 0L : waveformSamples.LongLength, requiredSamples );
            }

            ImGearVectorMinMax bounds;
            bounds = new ImGearVectorMinMax();

            // Layout units: traces start 50 units from the left, each trace is scaled to 100 units
            // high, and channel bands step 150 units downward.
            int leftMargin = 50;
            int channelHeight = 100;
            int channelSpacing = 150;

            ImGearVectPage page = null;

            // Bits-per-channel array for the page constructor, with every entry set to 8.
            int[] bitsPerChannel = new int[3];

            for ( int index = 0; index < bitsPerChannel.Length; )
            {
                bitsPerChannel[index++] = 8;
            }

            // Page size grows with the data: 1000 samples and 3 channels give 1100 by (4 × 150 +
            // 140) = 740.
            page = new ImGearVectPage( (int)sampleCount + 100, ( channelCount + 1 ) * channelSpacing + 140,
                    new ImGearColorSpace( ImGearColorSpaceIDs.Grayscale ), bitsPerChannel );
            // The vector data is initialised before the view is created, and view 0 is made active
            // so drawing goes through it.
            page.VectorData.Init();

            ImGearVectorView view = page.VectorData.CreateView();
            page.VectorData.ActiveViewIndex = 0;

            // A block entity becomes the view's content, and its entity container later collects
            // every line, text and polyline.
            view.Content = page.VectorData.CreateEntity( ImGearVectEntities.Block );
            ImGearVectorColor background;
            background = new ImGearVectorColor();

            // Opaque white background, with all four components set to 0xFF.
            background.m_a = 0xFF;
            background.m_r = 0xFF;
            background.m_g = 0xFF;
            background.m_b = 0xFF;

            view.SetBkGnd( background );

            ImGearVectorEntityCont entities = ((ImGearVectorEntityBlock)view.Content).GetEntityCont();

            ImGearVectorColorEx black;
            black = new ImGearVectorColorEx();
            // Opaque black shared by all lines and text; the colour is a value built once and
            // passed to every Add call.
            black.m_color.m_r = black.m_color.m_g = black.m_color.m_b = 0;
            black.m_color.m_a = 0xFF;
            black.m_flags = -1;

            page.VectorData.GetLinetypeIndex( 0, (float)0.0 );
            page.VectorData.GetFilltypeIndex( 0 );

            // Channels are drawn downward in negative y. With 3 channels, y runs from -4 × 150 +
            // 100 = -500 up to 40, and x from 0 to sampleCount + 100. The UInt16 count is promoted
            // to int by the + 1, so the negation is signed.
            bounds.m_xmin = 0;
            bounds.m_xmax = sampleCount + 100;
            bounds.m_ymin = -( channelCount + 1 ) * channelSpacing + 100;
            bounds.m_ymax = 40;
            bounds.m_zmin = bounds.m_zmax = 0;

            view.SetMinMax( bounds );

            // The camera is aimed from the box's dimensions. For 1000 samples and 3 channels the
            // width is 1100 and the height 540, so the extent is 1100, the focus 55000 and the
            // camera z 110000.
            float width = bounds.m_xmax - bounds.m_xmin;
            float height = bounds.m_ymax - bounds.m_ymin;
            float depth = bounds.m_zmax - bounds.m_zmin;

            float centerX = ( bounds.m_xmax + bounds.m_xmin ) / 2;
            float centerY = ( bounds.m_ymax + bounds.m_ymin ) / 2;
            float centerZ = ( bounds.m_zmax + bounds.m_zmin ) / 2;

            float extent = width;
            if ( height > extent ) extent = height;
            if ( depth > extent ) extent = depth;

            view.Focus = extent * 50;
            view.Move( centerX, centerY, centerZ + 2 * view.Focus );

            // The header line sits at the origin, above the first channel band, in a 20 by 40
            // font; it joins patientName and patientId with a separator string.
            AddText( page, entities, 0, 0, patientName + UDC.B(209806) + patientId,
                    black, 20, 40 );
            ChannelRange[] ranges = CreateChannelRanges();
            for ( int channel = 0; channel < channelCount; ++channel )
            {
                // This is the same array that was checked for length above, so every index used
                // below is within it.
                UInt16[] samples = (UInt16[])waveformData.Data;
                ImGearVectorEntityPolyline polyline = (ImGearVectorEntityPolyline)page.VectorData.CreateEntity( ImGearVectEntities.Polyline );
                ImGearVectorVertexCont vertices = polyline.GetVertexCont();


                // The channel's source code is read at ChannelSourceSequence > Item > CodeValue
                // and its units at ChannelSensitivityUnitsSequence > Item > CodeValue; a missing
                // path makes the cast of a null leaf throw.
                String sourceCode = (String)( ( PNB( ( ( channelDefinitions as ImGearMetadataTree ).Children[channel] as ImGearMetadataTree ).Children, new Enum[] {
                    ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelSourceSequence,
                    ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item,
                    ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.CodeValue
                } ) as ImGearMetadataLeaf ).Data );

                String units = (String)( ( PNB( ( ( channelDefinitions as ImGearMetadataTree ).Children[channel] as ImGearMetadataTree ).Children, new Enum[] {
                    ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelSensitivityUnitsSequence,
                    ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item,
                    ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.CodeValue
                } ) as ImGearMetadataLeaf ).Data );

                // The table is searched with the source code, and ChannelSensitivity turns table
                // bounds into raw sample units below.
                ChannelScale range = FindChannelScale( ranges, sourceCode );
                double sensitivity = (double)( ( PNB( ( ( channelDefinitions as ImGearMetadataTree ).Children[channel] as ImGearMetadataTree ).Children, new Enum[] {
                    ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ChannelSensitivity
                } ) as ImGearMetadataLeaf ).Data );

                // Extremes are seeded at ±10000 so that sample values replace them as the loop
                // runs.
                double minValue = 10000;
                double maxValue = -minValue;
                float unitScale = 1.0f;
                // When the units code equals this string, table-derived bounds are multiplied by
                // 1000 further down.
                if ( units.Equals( UDC.B(209815) ) )
                {
                    unitScale = 1000;
                }

                for ( int sampleIndex = 0; sampleIndex < sampleCount; ++sampleIndex )
                {

                    ImGearVectorVertex vertex = new ImGearVectorVertex();
                    // Sample i of a channel sits at x = 50 + i. Its value is at index channel +
                    // channelCount × i, so channel 1 of 3 at sample 2 reads index 7. The unchecked
                    // cast to short reads the UInt16 as signed, so 65535 becomes -1.
                    vertex.m_point.m_x = (float)leftMargin + sampleIndex;
                    vertex.m_point.m_y = (short)samples[channel + channelCount * sampleIndex];
                    vertex.m_point.m_z = 0;
                    vertices.SetVertex( vertices.CreateVertex(), vertex );

                    if ( vertex.m_point.m_y > maxValue ) maxValue = vertex.m_point.m_y;
                    if ( vertex.m_point.m_y < minValue ) minValue = vertex.m_point.m_y;
                }

                // For a matched code, the physical bounds divided by sensitivity give raw-unit
                // bounds; for example -1 and 2 at sensitivity 0.005 give -200 and 400. Without a
                // match, the data extremes become the labels and the unit factor is cancelled.
                if ( range.Found )
                {
                    minValue = range.Minimum / sensitivity;
                    maxValue = range.Maximum / sensitivity;
                }
                else
                {
                    range.Minimum = minValue;
                    range.Maximum = maxValue;
                    unitScale = 1.0f;
                }

                  // The factor is applied to the raw-unit bounds only; the label values in range
                  // stay unscaled.
                  minValue *= unitScale;   
                  maxValue *= unitScale;   

                polyline.SetDrawColor( black );
                polyline.SetLineThickness( (float)0.0 );
                polyline.SetLinetypeIndex( 0 );
                ImGearVectorPoint3D scale;
                ImGearVectorPoint3D offset;
                scale = new ImGearVectorPoint3D();
                offset = new ImGearVectorPoint3D();

                scale.m_x = (float)1.0;
                // The span between bounds is mapped onto 100 units, so -200 to 400 gives 100 / 600
                // ≈ 0.167. A zero span leaves the scale at 1 rather than dividing by zero.
                scale.m_y = (float)( ( maxValue - minValue ) != 0 ? (float)channelHeight / ( maxValue - minValue ) : 1.0 );
                scale.m_z = (float)1.0;
                polyline.Scale( scale.m_x, scale.m_y, scale.m_z, true );

                offset.m_x = 0.0f;
                offset.m_z = 0.0f;
                // The offset is in sample units: -minValue brings the lower bound to zero, and
                // (channel + 1) × 150 divided by the scale is the band's step in those units. The
                // labels at -(channel + 1) × 150 + 10 and + 80 match that band.
                offset.m_y = (float)( (double)( -minValue - (double)( ( channel + 1 ) ) / scale.m_y * channelSpacing ) );
                polyline.Move( offset.m_x, offset.m_y, offset.m_z, true );

                // The lower and upper labels show range.Minimum and range.Maximum, which are table
                // values in physical units or raw data extremes.
                AddText( page, entities, 0, -( channel + 1 ) * channelSpacing + 10, range.Minimum.ToString(),
                        black, 10, 20 );

                AddText( page, entities, 0, -( channel + 1 ) * channelSpacing + 80, range.Maximum.ToString(),
                        black, 10, 20 );
                entities.AddEntity( polyline );

                // A zero baseline is drawn when the bounds straddle 0, or when the span is more
                // than three times the nearer bound's distance from 0. For example bounds 10 to 50
                // give 40 / 10 = 4 and draw it, while 100 to 200 give 1 and do not.
                Boolean drawBaseline = false;
                if ( ( minValue > 0 ) && ( maxValue - minValue != 0 ) && ( ( maxValue - minValue ) * 1 / minValue ) > 3 )
                {
                    drawBaseline = true;
                }
                if ( ( maxValue < 0 ) && ( maxValue - minValue != 0 ) && ( ( maxValue - minValue ) * 1 / -maxValue ) > 3 )
                {
                    drawBaseline = true;
                }
                if ( ( ( minValue ) <= 0 ) && ( ( maxValue ) >= 0 ) )
                {
                    drawBaseline = true;
                }
                if ( drawBaseline )
                {
                    // The baseline is a line at sample value 0, given the polyline's own scale and
                    // move so it lands at zero within the channel's band.
                    ImGearVectorEntityEasyline baseline = AddLine( page, entities, leftMargin, 0, leftMargin + sampleCount, 0, black );
                    baseline.Scale( scale.m_x, scale.m_y, scale.m_z, true );
                    baseline.Move( offset.m_x, offset.m_y, offset.m_z, true );
                }

            }

            // The time axis runs under the last band at y = -channelCount × 150 - 25, which is
            // -475 for 3 channels.
            AddLine( page, entities, leftMargin, -channelCount * channelSpacing - 25, leftMargin + sampleCount, -channelCount * channelSpacing - 25, black );
            // The frequency is truncated to int. At 500 Hz, ticks 0, 500 and 1000 get a long mark
            // from -35 to -15 and a seconds label, and every 100th sample gets a short mark. A
            // truncated frequency of 0, or a fifth that truncates to 0, makes the % operator throw
            // DivideByZeroException when that branch is reached.
            for ( int tick = 0; tick < sampleCount; ++tick )
            {
                int samplesPerSecond = (int)samplingFrequency;
                if ( ( ( tick % samplesPerSecond ) == 0 ) )
                {
                    AddLine( page, entities, leftMargin + tick, -channelCount * channelSpacing - 35, leftMargin + tick, -channelCount * channelSpacing - 15, black );

                    AddText( page, entities, leftMargin + 1 + tick, -channelCount * channelSpacing - 40, ( tick / samplesPerSecond ).ToString(),
                            black, 10, 20 );
                }
                else if ( ( ( tick % ( samplesPerSecond / 5 ) ) == 0 ) )
                {
                    AddLine( page, entities, leftMargin + tick, -channelCount * channelSpacing - 30, leftMargin + tick, -channelCount * channelSpacing - 20, black );
                }
            }

            return page;

        }

        #region Public methods
        public override Boolean CO( XZ A )
        {
            // The stream-only overload always raises InappropriateCall; its return statement is
            // never reached.
            ImGearException.ThrowError( ImGearErrorCodes.InappropriateCall );
            return false;
        }


        public override Boolean CO( 
                XZ A, 
                ref UU B,
                TU C,
                ImGearLoadOptions D
        )
        {
            bool ret = false;
            // The check runs only when A.RB(132L) is true, and otherwise reports false. A.FC is
            // saved and restored around OCC.RMB so the stream is left as found when RMB returns. C
            // is passed through an as-cast, so an options object of another type arrives as null.
            if ( A.RB( 132L ) == true )
            {
                UCB BB = A.FC;
                OCC.CCC bb = new OCC.CCC();
                ret = OCC.RMB( A, bb, C as RCC.QCC );
                A.FC = BB;
            }
            return ret;
        }
        #endregion


    };

}
