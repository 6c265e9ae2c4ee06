/*
 * Turns the monochrome display parameters of a DICOM image into one lookup table and moves those
 * parameters to and from DICOM metadata trees. The parameters are modality rescale or LUT, VOI
 * window or LUT, presentation and standard display LUTs, and inversion. UpdateFromMetadata and
 * UpdateFromPresStateMetadata find the ImageData tree and let the Read helpers fill the public
 * fields and Inverted. UpdateDisplaySummaryLUT, BuildSummaryLUT and ApplyToPage then hand a table
 * to FillLUT, which pushes every input value through those fields in a fixed order. The fields are
 * shared state for all builders, so set them before building; DisplaySummaryLUT is cached and
 * refilled in place while its depths and signedness still match.
 */
using System;
using System.ComponentModel;
using System.Collections;
using ImageGear.Core;

namespace ImageGear.Formats.DICOM
{
    /// <summary>
    /// Represents DICOM Display Settings object that used for presentation of monochrome DICOM images.
    /// <para>Requires a license for the ImageGear Professional</para>
    /// <para>Requires election Medical Imaging during setup</para>
    /// </summary>    
    public class ImGearDICOMDisplaySettings : IImGearDICOMDisplaySettings, INotifyPropertyChanged
    {

        /// <summary>
        /// Backs Inverted. BuildLinearTransform and FillLUT read it to flip values, and
        /// ReadPhotometricInterpretation sets it when the data says MONOCHROME1.
        /// </summary>
        bool _inverted;

        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/fields[@name='VOI']/*" />
        public ImGearVOITransform VOI;
        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/fields[@name='Modality']/*" />
        public ImGearModalityTransform Modality;
        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/fields[@name='PresentationLUT']/*" />
        public ImGearFullLUT PresentationLUT;
        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/fields[@name='StandardDisplayLUT']/*" />
        public ImGearFullLUT StandardDisplayLUT;

        /// <summary>
        /// Output depth that UpdateDisplaySummaryLUT asks for, so the cached summary LUT always has
        /// 8-bit unsigned entries.
        /// </summary>
        static int _defaultMonitorLUTColors = 8;
        /// <summary>
        /// Three-value form of a LUT descriptor: entry count, first mapped input value and bits per
        /// entry. A stored count of 0 stands for 65536, because a ushort tops out at 65535.
        /// </summary>
        private struct LutDescriptor
        {
            public int EntryCount;
            public int FirstMappedValue;
            public int BitsPerEntry;

            public LutDescriptor(ushort[] values)
            {
                // Fewer than three values throws INVALID_PARAMETER, passing the actual length and
                // the required 3.
                if (values.Length < 3)
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, (string)global::A.StringTable.Get(247781), (object)values.Length, 3);
                // For example, [0, 0, 16] gives EntryCount 65536, while [4096, 0, 12] gives 4096.
                this.EntryCount = (int)values[0] == 0 ? 65536 : (int)values[0];
                this.FirstMappedValue = (int)values[1];
                this.BitsPerEntry = (int)values[2];
            }

            /// <summary>
            /// Smallest bit count whose power of two reaches EntryCount: 4096 gives 12, 4097 gives
            /// 13, 65536 gives 16, and 1 gives 0.
            /// </summary>
            public int InputDepth
            {
                get
                {
                    int bits = 0;
                    while (1 << bits < this.EntryCount)
                        ++bits;
                    return bits;
                }
            }

            /// <summary>
            /// Reverses the constructor, so a count of 65536 or more is written back as 0.
            /// </summary>
            public ushort[] ToArray()
            {
                return new ushort[3]
                {
          (ushort) ((int) this.EntryCount >= 65536 ? 0 : this.EntryCount),
          (ushort) this.FirstMappedValue,
          (ushort) this.BitsPerEntry
                };
            }
        }

        /// <summary>
        /// Holds three shape strings read from the string table; only First is compared or written
        /// in this class.
        /// </summary>
        private class PresentationLutShapes
        {
            public string First;
            public string Second;
            public string Third;

            public PresentationLutShapes()
            {
                this.First = global::A.StringTable.Get(247736);
                this.Second = global::A.StringTable.Get(247753);
                this.Third = global::A.StringTable.Get(247768);
            }
        }

        /// <summary>
        /// One shared instance, read by UpdateFromPresStateMetadataTree and
        /// UpdateMetadataFromPresState so that reading and writing compare against the same string.
        /// </summary>
        static PresentationLutShapes _preDefinedShape = new PresentationLutShapes();

        /// <summary>
        /// Runs ImGearDICOM.CreateDICOMFormat once, before the first use of this type.
        /// </summary>
        static ImGearDICOMDisplaySettings()
        {
            ImGearDICOM.CreateDICOMFormat();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearDICOMDisplaySettings"/> class.
        /// </summary>
        public ImGearDICOMDisplaySettings()
        {
            _inverted = false;
        }

        /// <overloads>
        /// Occurs when the Display Summary LUT was updated.
        /// </overloads>        
        public event EventHandler DisplaySummaryLUTUpdated;

        /// <overloads>
        /// Raises the <see cref="DisplaySummaryLUTUpdated"/> event.
        /// </overloads>
        protected void OnDisplaySummaryLUTUpdated(EventArgs e)
        {
            // The event is raised only when a handler is attached.
            if (DisplaySummaryLUTUpdated != null)
                DisplaySummaryLUTUpdated(this, e);
        }

        /// <overloads>
        /// Occurs when a property value changes.
        /// </overloads>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <overloads>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </overloads>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/properties[@name='Inverted']/*" />
        public bool Inverted
        {
            // The setter raises no PropertyChanged and does not refill DisplaySummaryLUT; call
            // UpdateDisplaySummaryLUT again to see the change.
            get { return _inverted; }
            set { _inverted = value; }
        }

        /// <summary>
        /// Cached summary LUT. PrepareDisplaySummaryLUT sets or replaces it, and
        /// UpdateDisplaySummaryLUT fills it.
        /// </summary>
        ImGearLUT _lut;
        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/properties[@name='DisplaySummaryLUT']/*" />
        public ImGearLUT DisplaySummaryLUT
        {
            get { return _lut; }
            set
            {
                // Notifies only when the reference changes, so refilling the same instance raises
                // no PropertyChanged; UpdateDisplaySummaryLUT raises DisplaySummaryLUTUpdated for
                // that case.
                if (_lut != value)
                {
                    _lut = value;
                    OnPropertyChanged(global::A.StringTable.Get(247652));
                }
            }
        }

        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/methods[@name='Clone()']/*" />
        public ImGearDICOMDisplaySettings Clone()
        {
            // Copies each non-null transform and LUT through its own Clone, plus Inverted.
            // DisplaySummaryLUT and event handlers are not carried over, so the copy builds its
            // own LUT on its next update.
            ImGearDICOMDisplaySettings res = new ImGearDICOMDisplaySettings();
            if (Modality != null)
                res.Modality = Modality.Clone();
            if (VOI != null)
                res.VOI = VOI.Clone();
            if (PresentationLUT != null)
                res.PresentationLUT = (ImGearFullLUT)PresentationLUT.Clone();
            if (StandardDisplayLUT != null)
                res.StandardDisplayLUT = (ImGearFullLUT)StandardDisplayLUT.Clone();
            res.Inverted = Inverted;

            return res;
        }

        /// <summary>
        /// Explicit interface member that returns the typed Clone result.
        /// </summary>
        IImGearDICOMDisplaySettings IImGearDICOMDisplaySettings.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// True when neither modality nor VOI has a LUT. The chain before the presentation LUT is
        /// then purely linear and FillLUT can fold it into the single transform from
        /// BuildLinearTransform.
        /// </summary>
        bool HasNoLUTs()
        {
            if ((Modality == null || Modality.LUT == null) && (VOI == null || VOI.LUT == null))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Composes modality rescale, VOI window and inversion into one slope and intercept, output
        /// = voi.Slope * (mod.Slope * v + mod.Intercept) + voi.Intercept. Example: modality slope 2
        /// and intercept -1000 with VOI slope 0.5 and intercept 100 give slope 1 and intercept
        /// -400.
        /// </summary>
        ImGearLinearTransform BuildLinearTransform(int depth)
        {
            ImGearLinearTransform mod;
            if (Modality != null)
                mod = Modality.Rescale;
            else
                mod = ImGearLinearTransform.CreateIdentity();

            ImGearVOIWindow voiWindow;

            // With no VOI, a window from 0 to A.OP.H(depth) is used; depths above 16 take the
            // 64-bit factory.
            if (VOI == null)
            {
                if (depth > 16)
                    voiWindow = ImGearVOIWindow.CreateFromMinMax64(0, global::A.OP.H(depth));
                else
                    voiWindow = ImGearVOIWindow.CreateFromMinMax(0, (int)global::A.OP.H(depth));
            }
            else
            {
                voiWindow = VOI.Window;
            }

            // The window becomes a linear transform for the target depth through C.
            ImGearLinearTransform voi = voiWindow.C(depth);

            // Mod.Intercept is still the modality intercept here, because only Slope changed on
            // the line before.
            mod.Slope *= voi.Slope;
            mod.Intercept = voi.Slope * mod.Intercept + voi.Intercept;

            // Inversion negates the slope and sets intercept to max minus intercept, so output
            // becomes max minus the previous output; with max 255, a value of 55 becomes 200.
            if (Inverted)
            {
                uint max = global::A.OP.H(depth);

                mod.Slope = -mod.Slope;
                mod.Intercept = max - mod.Intercept;
            }

            return mod;
        }

        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/methods[@name='UpdateDisplaySummaryLUT(ImGearDIB)']/*" />
        public void UpdateDisplaySummaryLUT(ImGearDIB dib)
        {
            // Makes sure a summary LUT exists with the image's depth and signedness and 8-bit
            // unsigned output. When neither VOI nor Modality is set it becomes null, and the
            // method returns without raising the event.
            PrepareDisplaySummaryLUT(dib.ChannelDepths[0], dib.Signed, _defaultMonitorLUTColors, false);

            if (DisplaySummaryLUT == null)
                return;

            // Entries are rewritten even for a reused LUT, so field changes since the last call
            // take effect.
            FillLUT(DisplaySummaryLUT);

            OnDisplaySummaryLUTUpdated(EventArgs.Empty);
        }

        /// <summary>
        /// Always builds a new LUT and never touches the cache. Above 16 bits it is a linear LUT
        /// holding only slope and intercept; otherwise a full table with one entry per input value.
        /// Unlike PrepareDisplaySummaryLUT, it builds even when VOI and Modality are null.
        /// </summary>
        internal ImGearLUT BuildLUT(ImGearDIB dib, int monitorBitsPerPixel, bool monitorLUTIsSigned)
        {
            ImGearLUT curLUT = null;
            if (dib.ChannelDepths[0] > 16)
                curLUT = new ImGearLinearLUT(dib.ChannelDepths[0], dib.Signed, monitorBitsPerPixel, monitorLUTIsSigned);
            else
                curLUT = new ImGearFullLUT(dib.ChannelDepths[0], dib.Signed, monitorBitsPerPixel, monitorLUTIsSigned);

            FillLUT(curLUT);

            return curLUT;
        }

        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/methods[@name='updatesummar_BuildSummaryLUT(ImGearDIB)']/*" />
        public ImGearLUT BuildSummaryLUT(ImGearDIB dib)
        {
            // Output depth equals input depth and is unsigned, so a 12-bit image maps into a
            // 12-bit range.
            return BuildLUT(dib, dib.ChannelDepths[0], false);
        }


        /// <summary>
        /// Bakes the settings into the pixels: builds a LUT whose output depth matches the input,
        /// transforms channel 0, marks the DIB unsigned and clears the page settings so they are
        /// not applied again on display.
        /// </summary>
        internal static void ApplyToPage(ImGearRasterPage page)
        {
            if (page.DICOMDisplaySettings != null)
            {
                // The page's settings must be this class, because the as-cast gives null for any
                // other IImGearDICOMDisplaySettings.
                ImGearLUT lut = (page.DICOMDisplaySettings as ImGearDICOMDisplaySettings).BuildLUT(
                    page.DIB, page.DIB.ChannelDepths[0], false); // No monitors in the server environment.

                ImGearMultichannelLUT multiLut = new ImGearMultichannelLUT(1);
                multiLut[0] = lut;

                ImageGear.Processing.ImGearRasterProcessing.TransformWithLUT(page, multiLut);
                page.DIB.Signed = false;
                page.DICOMDisplaySettings = null;

            }
        }

        /// <summary>
        /// Reads a table entry as int: a byte stays 0 to 255, a short is masked to 0 to 65535 (so
        /// -1 reads as 65535), an int passes through and any other type gives 0.
        /// </summary>
        static int ToInt(object value)
        {
            int number = 0;
            if (value is byte)
            {
                number = ((byte)value) & 0xFF;
            }
            else if (value is short)
            {
                number = ((short)value) & 0xFFFF;
            }
            else if (value is int)
            {
                number = ((int)value);
            }

            return number;
        }


        /// <summary>
        /// For a full LUT, walks every input value once and chains the stages: one folded linear
        /// transform when HasNoLUTs, otherwise modality (LUT or rescale), VOI (LUT or window) and
        /// inversion. Presentation LUT, standard display LUT and scaling to the output range
        /// follow, before the entry is written. For a linear LUT only slope and intercept are set.
        /// </summary>
        void FillLUT(ImGearLUT lut)
        {
            if (lut is ImGearFullLUT)
            {
                ImGearFullLUT curLUT = lut as ImGearFullLUT;

                // This value picks the case in the final switch; anything other than 8, 16 or 32
                // writes no entries.
                int outDepth = (int)global::A.OP.G(curLUT.OutputDepth);

                int val = 0;

                // Depth targeted by the stages before the presentation LUT: that LUT's input
                // depth, else the standard display LUT's input depth, else the table's own output
                // depth.
                int destDepth =
                    PresentationLUT != null ? PresentationLUT.InputDepth :
                    StandardDisplayLUT != null ? StandardDisplayLUT.InputDepth :
                    curLUT.OutputDepth;

                ImGearLinearTransform preVoi = ImGearLinearTransform.CreateIdentity();

                ImGearLinearTransform voi;
                if (HasNoLUTs())
                {
                    voi = BuildLinearTransform(destDepth);
                }
                else
                {
                    voi = ImGearLinearTransform.CreateIdentity();
                }

                // Size of the value range that reaches the final scaling. It starts at 2^input
                // depth, and each present stage below overrides it in order (modality, VOI,
                // presentation); a 12-bit VOI LUT output, for example, makes it 4096.
                int monitorLUTSize = 1 << curLUT.InputDepth;

                int modMin = 0;
                int modMax = 0;

                ImGearFullLUT modLut = Modality != null ? Modality.LUT as ImGearFullLUT : null;

                int voiMin = 0;
                int voiMax = 0;

                ImGearFullLUT voiLut = VOI != null ? VOI.LUT as ImGearFullLUT : null;
                
                // For signed input the range sits around zero: with Modality.A 4096 (ReadModality
                // sets A to the table length capped at 65535), modMin is -2048 and modMax 2047;
                // unsigned input gives 0 to 4095.
                if (Modality != null && Modality.LUT != null)
                {
                    modMin = curLUT.InputIsSigned ? -(Modality.A / 2) : 0;

                    modMax = modMin + Modality.A - 1;
                    monitorLUTSize = 1 << Modality.LUT.OutputDepth;
                }

                if (VOI != null && VOI.LUT != null)
                {
                    voiMin = curLUT.InputIsSigned ? -(VOI.A / 2) : 0;
                    voiMax = voiMin + VOI.A - 1;
                    monitorLUTSize = 1 << VOI.LUT.OutputDepth;
                }
                else if (VOI != null)
                {
                    preVoi = VOI.Window.C(destDepth);
                    monitorLUTSize = 1 << destDepth;
                }


                // Bounds and mask for inversion: with size 4096, the value 100 becomes ~100 & 4095
                // = 3995, which is 4095 minus 100.
                int outMin = 0;
                int outMax = monitorLUTSize - 1;

                int maxValue = monitorLUTSize - 1;

                int presLutMin = 0;
                int presLutMax = 0;
                int destBPP = 0;
                double presLutCorrFactor = 0.0;

                // The presentation LUT's input bounds come from A.OP.I and A.OP.H of its input
                // depth. Its output is rescaled by the ratio of A.OP.H for destBPP to A.OP.H for
                // its own output depth.
                if (PresentationLUT != null)
                {
                    presLutMin = (int)global::A.OP.I(PresentationLUT.InputDepth);
                    presLutMax = (int)global::A.OP.H(PresentationLUT.InputDepth);
                    destBPP = StandardDisplayLUT != null ? StandardDisplayLUT.InputDepth : curLUT.OutputDepth;
                    presLutCorrFactor = (double)global::A.OP.H(destBPP) / (double)global::A.OP.H(PresentationLUT.OutputDepth);
                    monitorLUTSize = 1 << PresentationLUT.OutputDepth;
                }

                int displayLutMin = 0;
                int displayLutMax = 0;
                double displayLutCorrFactor = 0.0;

                // The standard display LUT is set up the same way, rescaling its output toward the
                // table's output depth.
                if (StandardDisplayLUT != null)
                {
                    displayLutMin = (int)global::A.OP.I(StandardDisplayLUT.InputDepth);
                    displayLutMax = (int)global::A.OP.H(StandardDisplayLUT.InputDepth);
                    displayLutCorrFactor = (double)global::A.OP.H(curLUT.OutputDepth) / (double)global::A.OP.H(StandardDisplayLUT.OutputDepth);                    
                }


                // Final bounds come from the table's output depth. The loop starts at A.OP.J or
                // A.OP.I of the input depth, by signedness, and runs table-length times, once per
                // entry.
                int min = (int)global::A.OP.I(curLUT.OutputDepth);
                int max = (int)global::A.OP.H(curLUT.OutputDepth);
                int dataMin = (int)(curLUT.InputIsSigned ? (uint)global::A.OP.J(curLUT.InputDepth) : global::A.OP.I(curLUT.InputDepth));
                int dataMax = dataMin + lut.Table.Length;

                int maxStatValue = 1 << curLUT.OutputDepth;
                // Maps the range left by the last stage onto the output range: with 8-bit output
                // and size 4096, the factor is 255/4095, so 4095 becomes 255 and 2048 becomes 128.
                double displayFactor = (double)(maxStatValue - 1) / (double)(monitorLUTSize - 1);

                bool fullyLinear = HasNoLUTs();

                for (int I = dataMin; I < dataMax; I++)
                {
                    val = I;

                    if (fullyLinear)
                    {
                        double drn = val * voi.Slope + voi.Intercept;
                        // Rounds half away from zero: 2.5 becomes 3 and -2.5 becomes -3.
                        val = (int)((drn > 0.0) ? drn + 0.5 : drn - 0.5);
                    }
                    else
                    {
                        if (modLut != null)
                        {
                            // The value passes through A.DV.E with the modality bounds before
                            // GetTableIndex, and ToInt reads the entry so 16-bit tables come back
                            // unsigned.
                            val = global::A.DV.E(modMin, val, modMax);

                            val = ToInt(modLut.Table.GetValue((int)modLut.GetTableIndex(val)));
                        }
                        else if (Modality != null)
                        {
                            // Without a modality LUT the rescale is applied directly, with the
                            // same half-away-from-zero rounding.
                            double dr = Modality.Rescale.Slope * val + Modality.Rescale.Intercept;
                            if (dr > 0.0)
                                val = (int)(dr + 0.5);
                            else
                                val = (int)(dr - 0.5);
                        }

                        if (voiLut != null)
                        {
                            val = global::A.DV.E(voiMin, val, voiMax);
                            val = ToInt(voiLut.Table.GetValue((int)voiLut.GetTableIndex(val)));
                        }
                        else
                        {
                            double dr = val * preVoi.Slope + preVoi.Intercept;
                            val = (int)((dr > 0.0) ? dr + 0.5 : dr - 0.5);
                        }

                        // Inversion is applied only in this branch, because in the linear branch
                        // BuildLinearTransform has already folded it into voi.
                        if (Inverted)
                        {
                            val = global::A.DV.E(outMin, val, outMax);

                            val = (~val) & maxValue;
                        }
                    }

                    // The presentation and standard display stages run for both branches, after
                    // the chain above.
                    if (PresentationLUT != null)
                    {
                        val = global::A.DV.E(presLutMin, val, presLutMax);

                        val = PresentationLUT[val];

                        val = (int)((double)val * presLutCorrFactor + 0.5);
                    }

                    if (StandardDisplayLUT != null)
                    {
                        val = global::A.DV.E(displayLutMin, val, displayLutMax);

                        val = StandardDisplayLUT[val];

                        val = (int)((double)val * displayLutCorrFactor + 0.5);
                    }

                    // Scales into the output range, then A.DV.E is applied with the output bounds
                    // before storing.
                    val = (int)((double)val * displayFactor + 0.5);

                    val = global::A.DV.E(min, val, max);
                    // The position comes from GetTableIndex of the raw input I, so signed inputs
                    // land at their own slots.
                    int index = (int)(curLUT.GetTableIndex(I));

                    // Element type follows outDepth: byte for 8, Int16 for 16 (low 16 bits kept)
                    // and int for 32.
                    switch (outDepth)
                    {
                        case 8:
                            ((byte[])curLUT.Table)[index] = (byte)(val & 0xFF);
                            break;
                        case 16:
                            ((Int16[])curLUT.Table)[index] = (Int16)(val & 0xFFFF);
                            break;
                        case 32:
                            ((int[])curLUT.Table)[index] = val;
                            break;
                    }
                }
            }
            else if (lut is ImGearLinearLUT)
            {
                // A linear LUT gets the composed transform only when there are no modality or VOI
                // LUTs; otherwise it gets the identity.
                ImGearLinearLUT linLut = (ImGearLinearLUT)lut;
                ImGearLinearTransform curLinearTransform = 
                    HasNoLUTs() ? BuildLinearTransform(linLut.OutputDepth) : ImGearLinearTransform.CreateIdentity();

                linLut.Slope = curLinearTransform.Slope;
                linLut.Intercept = curLinearTransform.Intercept;
            }
        }

        /// <summary>
        /// Creates a display summary LUT that matches the given depths, unless the current one already does.
        /// </summary>
        /// <param name="depth">Pixel depth of an image for which display summary LUT should be calculated.</param>
        /// <param name="signed">Determines whether the source LUT values are signed.</param>
        /// <param name="monitorBitsPerPixel">Pixel depth of the target image that is to be presented on a monitor.</param>
        /// <param name="monitorLUTIsSigned">Determines whether the target LUT values are signed.</param>
        private void PrepareDisplaySummaryLUT(int depth, bool signed, int monitorBitsPerPixel, bool monitorLUTIsSigned)
        {
            // With neither VOI nor Modality, the summary LUT is set to null, which raises
            // PropertyChanged if it was set before.
            if (VOI == null)
            {
                if (Modality == null)
                {
                    DisplaySummaryLUT = null;
                    return;
                }
            }

            // An existing LUT is kept when input depth, input sign, output depth and output sign
            // all match, so repeated updates for the same image do not reallocate.
            if (DisplaySummaryLUT != null &&
                DisplaySummaryLUT.InputDepth == depth &&
                DisplaySummaryLUT.InputIsSigned == signed &&
                DisplaySummaryLUT.OutputDepth == monitorBitsPerPixel &&
                DisplaySummaryLUT.OutputIsSigned == monitorLUTIsSigned)
                return;

            // Same split as BuildLUT: above 16 bits linear, otherwise a full table.
            if (depth > 16)
                DisplaySummaryLUT = new ImGearLinearLUT(depth, signed, monitorBitsPerPixel, monitorLUTIsSigned);
            else
                DisplaySummaryLUT = new ImGearFullLUT(depth, signed, monitorBitsPerPixel, monitorLUTIsSigned);
        }


        /// <summary>
        /// Clears only Modality and VOI; Inverted, PresentationLUT and StandardDisplayLUT keep
        /// their values.
        /// </summary>
        void Reset()
        {
            Modality = null;
            VOI = null;
        }

        /// <summary>
        /// Builds Modality from Rescale Slope and Rescale Intercept only when both are doubles and
        /// the slope is nonzero, for example slope 1 and intercept -1024. A Modality LUT sequence
        /// then adds a LUT, creating the transform when no rescale was found.
        /// </summary>
        void ReadModality(ImGearMetadataTree tree)
        {
            ImGearMetadataLeaf leaf;

            #region Rescale
            ImGearLinearTransform rescale = ImGearLinearTransform.CreateIdentity();

            bool found = true;

            leaf = tree.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.RescaleSlope);

            if (leaf != null && (leaf.Data is double))
            {
                rescale.Slope = (double)leaf.Data;
            }
            else
            {
                found = false;
            }

            leaf = tree.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.RescaleIntercept);

            if (leaf != null && (leaf.Data is double))
            {
                rescale.Intercept = (double)leaf.Data;
            }
            else
            {
                found = false;
            }

            // A zero slope is rejected because it would map every pixel to the intercept.
            if (rescale.Slope == 0)
                found = false;

            if (found)
            {
                Modality = new ImGearModalityTransform();
                Modality.Rescale = rescale;
            }

            ImGearFullLUT lut = ReadLUT(tree, ImGearDICOMTagsIDs.ModalityLUTSequence);
            if (lut != null)
            {
                // A LUT found without a valid rescale gets a newly constructed
                // ImGearModalityTransform, whose Rescale is left as constructed.
                if (Modality == null)
                    Modality = new ImGearModalityTransform();

                Modality.LUT = lut;
                // A holds the table length capped at 65535: 4096 stays 4096 and 65536 becomes
                // 65535.
                Modality.A = lut.Table.Length > 65535 ? (UInt16)65535 : (UInt16)lut.Table.Length;
            }

            #endregion
        }

        /// <summary>
        /// Writes a LUT modality into a Modality LUT sequence and a rescale modality as slope and
        /// intercept tags. If the sequence exists but has no item, nothing is written.
        /// </summary>
        void WriteModality(ImGearMetadataTree dataSet)
        {
            if (Modality == null)
                return;

            if (Modality.LUT != null)
            {
                // Delete tags related to linear rescale
                global::A.DEC.KPB(dataSet, ImGearDICOMTagsIDs.RescaleSlope);
                global::A.DEC.KPB(dataSet, ImGearDICOMTagsIDs.RescaleIntercept);

                ImGearMetadataTree seq = dataSet.Children.LookUp((int)ImGearDICOMTagsIDs.ModalityLUTSequence) as ImGearMetadataTree;
                ImGearMetadataTree item;

                if (seq != null)
                {
                    item = seq.Children.LookUp((int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem) as ImGearMetadataTree;

                    if (item != null)
                    {
                        WriteLUT(item, Modality.LUT);
                        return;
                    }

                }
                else // OK, create a new item 
                {
                    seq = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMTagsIDs.ModalityLUTSequence);

                    item = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem);

                    WriteLUT(item, Modality.LUT);
                    seq.Children.Add(item);
                    // The new sequence is inserted with AddOrdered, while
                    // UpdateMetadataFromPresState uses Add.
                    dataSet.Children.AddOrdered(seq);
                }
            }
            else
            {
                global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.RescaleSlope, Modality.Rescale.Slope);
                global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.RescaleIntercept, Modality.Rescale.Intercept);
            }
        }

        /// <summary>
        /// Reads input depth from Bits Stored (default 8, first element when an array) and
        /// signedness from Pixel Representation equal to 1. It then takes the first item of the
        /// given sequence and returns a full table, or null when the sequence, item, descriptor or
        /// data is missing.
        /// </summary>
        static ImGearFullLUT ReadLUT(ImGearMetadataTree dataSet, ImGearDICOMTagsIDs sqTag)
        {
            int inDepth = 8;
            bool inSigned = false;

            ImGearMetadataLeaf leaf;

            leaf = dataSet.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.BitsStored);

            if (leaf != null)
            {
                if (leaf.Data is Array)
                {
                    Array ar = (Array)leaf.Data;

                    if (ar.Length > 0)
                    {
                        inDepth = Convert.ToInt32(ar.GetValue(0));
                    }
                }
                else
                {
                    // A non-array Bits Stored must be a boxed UInt16, or the cast throws.
                    inDepth = (UInt16)leaf.Data;
                }
            }

            leaf = dataSet.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.PixelRepresentation);

            if (leaf != null)
            {
                // Pixel Representation must likewise be a boxed UInt16 for this comparison.
                if ((UInt16)1 == (UInt16)leaf.Data)
                {
                    inSigned = true;
                }
            }

            ImGearMetadataTree seq = dataSet.Children.M((int)sqTag) as ImGearMetadataTree;

            if (seq != null)
            {
                ImGearMetadataTree item = seq.Children.M((int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem) as ImGearMetadataTree;

                if (item != null) // we assume only one item in a sequence for now!!!
                {
                    ImGearMetadataLeaf desc = null;

                    ArrayList dataTags = new ArrayList();

                    int totalLength = 0;


                    foreach (ImGearMetadataNode node in item.Children)
                    {
                        if (node is ImGearMetadataLeaf)
                        {
                            leaf = node as ImGearMetadataLeaf;

                            if ((int)ImGearDICOMTagsIDs.LUTDescriptor == leaf.Tag)
                            {
                                desc = leaf;
                            }
                            else if ((int)ImGearDICOMTagsIDs.LUTData == leaf.Tag)
                            {
                                if (leaf.Data is Array)
                                {
                                    // Only the first array-valued LUT Data leaf is kept, so
                                    // dataTags holds at most one entry.
                                    if (dataTags.Count == 0)
                                    {
                                        dataTags.Add(leaf);

                                        totalLength += (leaf.Data as Array).Length;
                                    }
                                }
                            }
                        }
                    }

                    // The descriptor must be a UInt16 array; anything else makes the method return
                    // null.
                    UInt16[] test = desc != null ? desc.Data as UInt16[] : null;

                    if (test != null && totalLength > 0)
                    {
                        UInt16 firstValue = (UInt16)test.GetValue(0);
                        UInt16 firstValuemapped = (UInt16)test.GetValue(1);
                        // Bits per value stored in the LUT Data
                        UInt16 bitsPerEntry = (UInt16)test.GetValue(2);

                        // But what we really need here is output depth.
                        UInt16[] tmp = new UInt16[totalLength];

                        int offset = 0;

                        // First consolidate values into a single array
                        foreach (ImGearMetadataLeaf ad in dataTags)
                        {
                            int length = (ad.Data as Array).Length;
                            Array.Copy((ad.Data as Array), 0, tmp, offset, length);
                            offset += length;
                        }

                        // Overrides the declared bits per entry when the data disagrees: 16
                        // declared with first and last entries under 4096, or 8 declared with a
                        // last entry over 1024. The depth becomes the bits needed for the larger
                        // end value; for example, 16 declared with ends 0 and 4000 gives 12.
                        if (
                                    (   // check for 16 bit depth
                                    bitsPerEntry == 16 &&
                                        (
                                        Convert.ToInt32(tmp.GetValue(0)) < 4096 &&
                                        Convert.ToInt32(tmp.GetValue(totalLength - 1)) < 4096
                                        )
                                    )
                                    ||
                                    (   // check for 8 bit depth
                                    bitsPerEntry == 8 &&
                                        Convert.ToInt32(tmp.GetValue(totalLength - 1)) > 1024
                                     )
                                )
                        {
                            int max = Math.Max(Convert.ToInt32(tmp.GetValue(0)), Convert.ToInt32(tmp.GetValue(totalLength - 1)));

                            UInt16 depth = 0;

                            if (max > 0)
                            {
                                while (1 << depth < max)
                                    ++depth;
                            }

                            bitsPerEntry = depth;
                        }

                        // The table covers the whole input range of inDepth, not the descriptor's
                        // entry count.
                        ImGearFullLUT rv = new ImGearFullLUT(inDepth, inSigned, bitsPerEntry, false);


                        int arrayLength = rv.Table.Length;

                        // A descriptor count of 0 is read as 0x20000, then capped at the data
                        // length, so 0 with 4096 data values gives 4096.
                        int valueCount = firstValue == 0 ? 0x20000 : firstValue;

                        if (valueCount > tmp.Length)
                            valueCount = tmp.Length;


                        int firstMin = 0;
                        int fMin = 0;

                        // Signed data reads the first mapped value as 16-bit two's complement, so
                        // 0xFC00 gives -1024. With inDepth 12, fMin is -2048.
                        if (inSigned)
                        {
                            firstMin = (firstValuemapped > 0x7FFF) ? -(0xFFFF - firstValuemapped + 1) : firstValuemapped;

                            fMin = -(1 << inDepth) / 2;
                        }
                        else
                        {
                            firstMin = firstValuemapped;
                            fMin = 0;
                        }

                        int firstMax = firstMin + valueCount;
                        int fMax = fMin + arrayLength;


                        int I;

                        // Three fills: inputs below firstMin get the first data value, the mapped
                        // range copies the data, and inputs above it get the last value. Unsigned
                        // inDepth 12 with firstMin 100 and 200 values gives rv[0..99] = tmp[0],
                        // rv[100..299] = tmp[0..199] and rv[300..4095] = tmp[199].
                        for (I = fMin; I < firstMin && I < fMax; I++)
                        {
                            rv[I] = (int)tmp[0];
                        }

                        for (; I < firstMax && I < fMax; I++)
                        {
                            rv[I] = (int)tmp[I - firstMin];
                        }

                        for (; I < fMax; I++)
                        {
                            rv[I] = (int)tmp[valueCount - 1];
                        }

                        return rv;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads Window Center and Window Width from a single double or the first of several,
        /// rounding by adding 0.5 before the long cast. A width must come out above 0, so 0.3 is
        /// dropped. VOI is created only when both are found, and an existing VOI is left in place
        /// otherwise.
        /// </summary>
        void ReadVOI(ImGearMetadataTree dataSet)
        {
            ImGearMetadataLeaf leaf;

            ImGearVOIWindow window = ImGearVOIWindow.CreateDefault();
            bool wValueFound = false;
            bool wSizeFound = false;

            leaf = dataSet.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.WindowCenter);
            if (leaf != null)
            {
                double[] ar = leaf.Data as double[];
                if (ar != null)
                {
                    if (ar.Length > 0)
                    {
                        window.Center64 = (long)(ar[0] + 0.5);
                        wValueFound = true;
                    }
                }
                else if (leaf.Data is double)
                {
                    window.Center64 = (long)((double)leaf.Data + 0.5);
                    wValueFound = true;
                }
            }

            leaf = dataSet.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.WindowWidth);
            if (leaf != null)
            {
                double[] ar = leaf.Data as double[];
                if (ar != null)
                {
                    if (ar.Length > 0)
                    {
                        long width64 = (long)(ar[0] + 0.5);

                        if (width64 > 0)
                        {
                            window.Width64 = width64;
                            wSizeFound = true;
                        }
                    }
                }
                else if (leaf.Data is double)
                {
                    long width64 = (long)((double)leaf.Data + 0.5);

                    if (width64 > 0)
                    {
                        // Stores the same rounded value as width64.
                        window.Width64 = (long)((double)leaf.Data + 0.5);
                        wSizeFound = true;
                    }
                }
            }

            if (wValueFound)
            {
                if (wSizeFound)
                {
                    VOI = new ImGearVOITransform();
                    VOI.Window = window;
                }
            }

            // A VOI LUT sequence adds a LUT to the window, or creates a VOI whose window stays at
            // the default.
            ImGearFullLUT lut = ReadLUT(dataSet, ImGearDICOMTagsIDs.VOILUTSequence);
            if (lut != null)
            {
                if (VOI == null)
                    VOI = new ImGearVOITransform();
                VOI.LUT = lut;
                VOI.A = lut.Table.Length > 65535 ? (UInt16)65535 : (UInt16)lut.Table.Length;

            }
        }

        /// <summary>
        /// Writes the VOI LUT into each matching item of an existing sequence, or into a new
        /// sequence. Window Center and Window Width tags are then written from VOI.Window in both
        /// cases.
        /// </summary>
        void WriteVOI(ImGearMetadataTree dataSet)
        {
            if (VOI == null)
                return;

            if (VOI.LUT != null)
            {

                ImGearMetadataTree seq = dataSet.Children.LookUp((int)ImGearDICOMTagsIDs.VOILUTSequence) as ImGearMetadataTree;
                ImGearMetadataTree item;

                if (seq != null)
                {
                    foreach (object k in seq.Children)
                    {
                        ImGearMetadataNode node = (ImGearMetadataNode)k;

                        if (node.Tag == (int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem)
                        {
                            item = node as ImGearMetadataTree;

                            if (item != null)
                            {
                                WriteLUT(item, VOI.LUT);
                            }
                        }
                    }
                }
                else
                {
                    seq = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMTagsIDs.VOILUTSequence);

                    item = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem);

                    WriteLUT(item, VOI.LUT);
                    seq.Children.Add(item);
                    dataSet.Children.AddOrdered(seq);
                }
            }

            global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.WindowCenter, VOI.Window.Center64);
            global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.WindowWidth, VOI.Window.Width64);
        }

        /// <summary>
        /// Only a value starting with MONOCHROME1 changes anything, setting Inverted to true; other
        /// values leave it as it was.
        /// </summary>
        void ReadPhotometricInterpretation(ImGearMetadataTree dataSet)
        {
            ImGearMetadataLeaf leaf = dataSet.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.PhotometricInterpretation);

            if (leaf != null)
            {
                if (leaf.Data is string)
                {
                    string test = (string)leaf.Data;

                    if (test.IndexOf(ImGearDICOMPhotoInterpretations.MONOCHROME1.ToString()) == 0)
                    {
                        Inverted = true;
                    }
                }
            }
        }

        /// <summary>
        /// Inverted maps to MONOCHROME1, otherwise MONOCHROME2, so this mirrors
        /// ReadPhotometricInterpretation.
        /// </summary>
        void WritePhotometricInterpretation(ImGearMetadataTree dataSet)
        {
            string value;
            if (Inverted)
                value = ImGearDICOMPhotoInterpretations.MONOCHROME1.ToString();
            else
                value = ImGearDICOMPhotoInterpretations.MONOCHROME2.ToString();

            global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.PhotometricInterpretation, value);
        }


        /// <summary>
        /// Builds the descriptor from the LUT (2^InputDepth entries, first mapped value 0,
        /// OutputDepth bits) and writes one UInt16 per entry from lut[0] upward. A 12-bit input
        /// gives 4096 entries; a 16-bit input gives 65536, stored as 0 in the descriptor.
        /// </summary>
        static void WriteLUT(ImGearMetadataTree tree, ImGearLUT lut)
        {
            LutDescriptor descriptor;

            descriptor = new LutDescriptor();
            descriptor.EntryCount = 1 << lut.InputDepth;
            descriptor.FirstMappedValue = 0;
            descriptor.BitsPerEntry = lut.OutputDepth;


            UInt16[] lutDesc = descriptor.ToArray();

            global::A.DEC.OPB(tree, ImGearDICOMTagsIDs.LUTDescriptor, lutDesc);

            // round up to sixteen bits
            UInt16[] lutData = new UInt16[descriptor.EntryCount];

            for (int I = 0; I < lutData.Length; I++)
            {
                lutData[I] = (UInt16)lut[I];
            }

            global::A.DEC.OPB(tree, ImGearDICOMTagsIDs.LUTData, lutData);
        }

        /// <summary>
        /// Needs a UInt16 array descriptor with at least 9 bits per entry, otherwise it throws. The
        /// table's input depth comes from the entry count, and the data length must equal the table
        /// length; for example, [4096, 0, 12] needs exactly 4096 values.
        /// </summary>
        void ReadPresentationLUT(ImGearMetadataTree dataSet)
        {
            ImGearMetadataLeaf leaf = dataSet.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.LUTDescriptor);

            if (leaf != null)
            {
                if (leaf.Data is UInt16[])
                {
                    UInt16[] ar = (UInt16[])leaf.Data;

                    LutDescriptor descriptor = new LutDescriptor(ar);

                    if (descriptor.BitsPerEntry < 9)
                        ImGearException.ThrowError(ImGearErrorCodes.ERR_INVALID_BITDEPTH, global::A.StringTable.Get(247687));

                    PresentationLUT = new ImGearFullLUT(descriptor.InputDepth, false, descriptor.BitsPerEntry, false);

                    leaf = dataSet.Children.LookUpLeaf((int)ImGearDICOMTagsIDs.LUTData);

                    if (leaf != null)
                    {
                        if (leaf.Data is UInt16[])
                        {
                            ar = (UInt16[])leaf.Data;

                            if (ar.Length != PresentationLUT.Table.Length)
                                ImGearException.ThrowError(ImGearErrorCodes.ERR_INVALID_BITDEPTH, global::A.StringTable.Get(247687));

                            for (int I = 0; I < ar.Length; I++)
                            {
                                PresentationLUT[I] = (int)ar[I];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ImageData child of the root structure, or null when the head has no child;
        /// the root must be a tree for the cast to succeed.
        /// </summary>
        ImGearMetadataTree GetImageDataTree(ImGearMetadataHead metadata)
        {
            if (metadata.Child == null)
                return null;

            ImGearMetadataTree rootStructure = (ImGearMetadataTree)metadata.Child;

            return (ImGearMetadataTree)rootStructure.Children.LookUp((int)ImGearDICOMTagsIDs.ImageData);
        }

        /// <overloads>
        /// Sets the settings which are defined in a DICOM metadata.
        /// </overloads>
        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/methods[@name='UpdateFromMetadata(MetadataHead)']/*" />
        public void UpdateFromMetadata(ImGearMetadataHead metadata)
        {
            // Metadata without an image data tree leaves the settings unchanged.
            ImGearMetadataTree dataSet = GetImageDataTree(metadata);
            if (dataSet != null)
                UpdateFromMetadataTree(dataSet);
        }


        /// <summary>
        /// Sets the settings which are defined in a DICOM metadata.
        /// <para>NullSupport.NotAllowed</para>
        /// </summary>
        /// <param name="dataSet">Metadata tree that usually contains all display data.</param>
        internal void UpdateFromMetadataTree(ImGearMetadataTree dataSet)
        {
            // Reset runs before the format check, so a non-DICOM tree still clears Modality and
            // VOI.
            Reset();

            if (dataSet.Format != ImGearMetadataFormats.DICOM)
                return;

            // Presentation and standard display LUTs are not read here, only modality, VOI and
            // photometric interpretation.
            ReadModality(dataSet);

            ReadVOI(dataSet);

            ReadPhotometricInterpretation(dataSet);
        }

        /// <summary>
        /// Adds or updates DICOM tags from the display settings to metadata.
        /// <para>NullSupport.NotAllowed</para>
        /// </summary>
        /// <param name="dataSet">Image DICOM metadata tree.</param>
        internal void UpdateMetadata(ImGearMetadataTree dataSet)
        {
            // Writes modality, VOI and photometric interpretation; presentation LUTs are left out.
            if (dataSet.Format != ImGearMetadataFormats.DICOM)
                return;

            WriteModality(dataSet);
            WriteVOI(dataSet);
            WritePhotometricInterpretation(dataSet);
        }

        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/methods[@name='UpdateFromPresStateMetadata(MetadataHead)']/*" />
        public void UpdateFromPresStateMetadata(ImGearMetadataHead metadata)
        {
            ImGearMetadataTree dataSet = GetImageDataTree(metadata);
            if (dataSet != null)
                UpdateFromPresStateMetadataTree(dataSet);
        }

        /// <summary>
        /// Sets the settings which are defined in a DICOM presentation state metadata.
        /// <para>NullSupport.NotAllowed</para>
        /// </summary>
        /// <param name="dataSet">Metadata tree that usually contains all display data.</param>
        internal void UpdateFromPresStateMetadataTree(ImGearMetadataTree dataSet)
        {
            // Runs no Reset, so values from earlier calls stay wherever the data set lacks tags.
            if (dataSet.Format != ImGearMetadataFormats.DICOM)
                return;

            ReadModality(dataSet);

            ImGearMetadataTree intTree = null;
            ImGearMetadataTree item;
            // A VOI in the first Softcopy VOI LUT item takes priority. The top-level tags are read
            // only when VOI is still null, and a VOI left from an earlier call also blocks that
            // fallback.
            item = (ImGearMetadataTree)dataSet.Children.LookUp((int)(ImGearDICOMTagsIDs.SoftcopyVOILUTSequence));
            if (item != null)
            {
                intTree = (ImGearMetadataTree)item.Children.LookUp((int)(ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem));
                if (intTree != null)
                    ReadVOI(intTree);
            }

            if (VOI == null)
                ReadVOI(dataSet);

            // The node must be a leaf for this cast. A shape equal to First clears
            // PresentationLUT, another shape string changes nothing, and with no shape leaf the
            // Presentation LUT sequence is read.
            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)dataSet.Children.LookUp((int)(ImGearDICOMTagsIDs.PresentationLutShape));
            if (leaf != null && leaf.Data is string)
            {
                string shape = (string)leaf.Data;
                if (shape == _preDefinedShape.First)
                {
                    PresentationLUT = null;
                    return;
                }
            }
            else
            {
                item = (ImGearMetadataTree)dataSet.Children.LookUp((int)(ImGearDICOMTagsIDs.PresentationLutSequence));
                if (item != null)
                {
                    intTree = (ImGearMetadataTree)item.Children.LookUp((int)(ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem));
                    if (intTree != null)
                        ReadPresentationLUT(intTree);
                }
            }
        }

        /// <include file="../ICore/ImGearDICOMDisplaySettings.cs.xml" path="docs/methods[@name='UpdateMetadataFromPresState(MetadataTree)']/*" />
        internal void UpdateMetadataFromPresState(ImGearMetadataTree dataSet)
        {
            // Removes existing Modality LUT, Softcopy VOI LUT, presentation shape and Presentation
            // LUT nodes, then writes fresh ones from the current fields with Add. Rescale tags are
            // written or passed to KPB only when Modality is set.
            if (dataSet.Format != ImGearMetadataFormats.DICOM)
                return;

            ImGearMetadataTree seq = null;
            ImGearMetadataTree item = null;

            dataSet.Children.Remove((int)(ImGearDICOMTagsIDs.ModalityLUTSequence));
            if (Modality != null)
            {
                if (Modality.LUT != null)
                {
                    // Delete tags related to linear rescale
                    global::A.DEC.KPB(dataSet, ImGearDICOMTagsIDs.RescaleSlope);
                    global::A.DEC.KPB(dataSet, ImGearDICOMTagsIDs.RescaleIntercept);

                    seq = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMTagsIDs.ModalityLUTSequence);
                    item = new ImGearMetadataTree(
                        ImGearMetadataFormats.DICOM,
                        (int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem);
                    WriteLUT(item, Modality.LUT);
                    seq.Children.Add(item);
                    dataSet.Children.Add(seq);
                }
                else
                {
                    global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.RescaleSlope, Modality.Rescale.Slope);
                    global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.RescaleIntercept, Modality.Rescale.Intercept);
                }
            }

            dataSet.Children.Remove((int)(ImGearDICOMTagsIDs.SoftcopyVOILUTSequence));
            if (VOI != null)
            {
                seq = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMTagsIDs.SoftcopyVOILUTSequence);
                item = new ImGearMetadataTree(
                    ImGearMetadataFormats.DICOM,
                    (int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem);
                if (VOI.LUT != null)
                {
                    WriteLUT(item, VOI.LUT);
                }
                // The window is written into the item even when a VOI LUT was written too.
                global::A.DEC.NPB(item, ImGearDICOMTagsIDs.WindowCenter, VOI.Window.Center64);
                global::A.DEC.NPB(item, ImGearDICOMTagsIDs.WindowWidth, VOI.Window.Width64);
                seq.Children.Add(item);
                dataSet.Children.Add(seq);
            }

            dataSet.Children.Remove((int)(ImGearDICOMTagsIDs.PresentationLutShape));
            dataSet.Children.Remove((int)(ImGearDICOMTagsIDs.PresentationLutSequence));
            if (PresentationLUT != null)
            {
                seq = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMTagsIDs.PresentationLutSequence);
                item = new ImGearMetadataTree(
                    ImGearMetadataFormats.DICOM,
                    (int)ImGearDICOMSequenceItemDelimiterItemTagsIDs.SequenceItemDelimitationItem);
                WriteLUT(item, PresentationLUT);
                seq.Children.Add(item);
                dataSet.Children.Add(seq);
            }
            else
            {
                // Without a presentation LUT the shape First is written, which
                // UpdateFromPresStateMetadataTree reads back as no presentation LUT.
                global::A.DEC.NPB(dataSet, ImGearDICOMTagsIDs.PresentationLutShape, _preDefinedShape.First);
            }
        }

        /// <summary>
        /// Updates a VOI transform to auto-contrast the image.
        /// </summary>
        public void SetAutoVOITransform(ImGearRasterPage page)
        {
            // Sets a VOI window spanning channel 0's minimum and maximum after modality mapping
            // and drops any VOI LUT. For example, a min of 100 and max of 3000 with slope 1 and
            // intercept -1024 give -923 (the int cast truncates -923.5 toward zero) and 1976.
            ImGearDIB dib = page.DIB;
            if (dib == null)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER);

            // Statistics come from the whole page; only the first channel's entry is used.
            ImageGear.Processing.ImGearChannelStatistics[] stats = ImageGear.Processing.ImGearRasterProcessing.CalculateStatistics(page);

            if (VOI == null)
                VOI = new ImGearVOITransform();

            VOI.LUT = null;

            if (dib.BitsPerChannel > 16)
            {
                Int64 min = stats[0].Min64;
                Int64 max = stats[0].Max64;

                if (Modality != null)
                {
                    if (Modality.LUT == null) // Linear Modality
                    {
                        min = (Int64)(Modality.Rescale.Slope * min + Modality.Rescale.Intercept + 0.5);
                        max = (Int64)(Modality.Rescale.Slope * max + Modality.Rescale.Intercept + 0.5);
                    }
                    else // Nonlinear Modality
                    {
                        ImGearFullLUT modLUT = Modality.LUT as ImGearFullLUT;
                        // Pixel values are masked by A - 1 to index the modality table: with A
                        // 4096 the mask is 4095, so 5000 reads entry 904.
                        UInt32 tableMaxIndexMd = (UInt32)Modality.A - 1;

                        min = ToInt(modLUT.Table.GetValue((int)(min & tableMaxIndexMd & 0xFFFFFFFF)));
                        max = ToInt(modLUT.Table.GetValue((int)(max & tableMaxIndexMd & 0xFFFFFFFF)));
                    }
                }

                VOI.Window = ImGearVOIWindow.CreateFromMinMax64(min, max);
            }
            else
            {
                int min = stats[0].Min;
                int max = stats[0].Max;

                if (Modality != null)
                {
                    if (Modality.LUT == null) // Linear Modality
                    {
                        min = (int)(Modality.Rescale.Slope * min + Modality.Rescale.Intercept + 0.5);
                        max = (int)(Modality.Rescale.Slope * max + Modality.Rescale.Intercept + 0.5);
                    }
                    else // Nonlinear Modality
                    {
                        ImGearFullLUT modLUT = Modality.LUT as ImGearFullLUT;
                        int tableMaxIndexMd = Modality.A - 1;

                        // Same masking for depths up to 16, with int statistics and
                        // CreateFromMinMax.
                        min = ToInt(modLUT.Table.GetValue(min & tableMaxIndexMd));
                        max = ToInt(modLUT.Table.GetValue(max & tableMaxIndexMd));
                    }
                }

                VOI.Window = ImGearVOIWindow.CreateFromMinMax(min, max);
            }
        }
    }
}
