/*
 * Turns one WordprocessingML list level into a style overlay (DGD) for a paragraph. Each MYC pairs
 * a NumberingInstance with its AbstractNum and tracks which level is current, starting at -1 for
 * none. NumberingStyle picks the level either from CurrentLevelIndex or, while that is -1, by
 * matching the paragraph's Id against a level's paragraph style, and keeps that choice on the
 * instance. It then builds the overlay from the level, preferring any LevelOverride values in the
 * instance. ChangeLevelIndex produces a copy at another level, and Merge picks one of two
 * candidates.
 */
namespace A
{
    using System.Windows;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Wordprocessing;

    internal class MYC
    {
        /// <summary>
        /// The concrete list instance, whose LevelOverride children take precedence over the
        /// abstract definition for the current level.
        /// </summary>
        private NumberingInstance numberingInstance;
        /// <summary>
        /// The shared abstract definition whose Level children supply the defaults for every
        /// property the override leaves out.
        /// </summary>
        private AbstractNum abstractNum;

        public MYC(NumberingInstance numberingInstance, AbstractNum abstractNum)
        {
            this.numberingInstance = numberingInstance;
            this.abstractNum = abstractNum;
            // -1 means no level is chosen yet, so NumberingStyle will try to infer one from the
            // paragraph's style id.
            this.CurrentLevelIndex = -1;
            // Stays 0 unless ChangeLevelIndex replaces it with the lowest level index found in the
            // abstract definition.
            this.FirstLevelIndex = 0;
        }

        public int CurrentLevelIndex { get; private set; }

        public int FirstLevelIndex { get; private set; }

        public int NumberID
        {
            get
            {
                return this.numberingInstance.NumberID.Value;
            }
        }

        /// <summary>
        /// Returns the first Level among the abstract definition's direct children whose index
        /// equals CurrentLevelIndex, or null when none matches, for example while the index is
        /// still -1 and all levels are numbered from 0.
        /// </summary>
        public Level CurrentLevelForParagraph
        {
            get
            {
                foreach (OpenXmlElement child in this.abstractNum.Elements())
                {
                    Level level = child as Level;
                    if (null != level)
                    {
                        if (null != level.LevelIndex && level.LevelIndex.HasValue)
                        {
                            if (level.LevelIndex.Value == this.CurrentLevelIndex)
                            {
                                return level;
                            }
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Scans the instance's children for an override at the current level and returns its
        /// nested Level, which can itself be null when the override carries no Level element.
        /// </summary>
        public Level CurrentOverideLevelIfExist
        {
            get
            {
                foreach (OpenXmlElement child in this.numberingInstance)
                {
                    LevelOverride levelOverride = child as LevelOverride;
                    if (null != levelOverride)
                    {
                        if (null != levelOverride.LevelIndex)
                        {
                            if (levelOverride.LevelIndex.Value == this.CurrentLevelIndex)
                            {
                                return levelOverride.Level;
                            }
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Null loses to non-null. Candidates from different abstract definitions resolve to
        /// merged. Within the same definition the deeper level wins and ties keep original:
        /// original at level 1 and merged at level 2 gives merged, while both at 1 gives original.
        /// </summary>
        public static MYC Merge(MYC original, MYC merged)
        {
            if (null == original)
            {
                return merged;
            }

            if (null == merged)
            {
                return original;
            }

            if (original.abstractNum.AbstractNumberId.Value != merged.abstractNum.AbstractNumberId.Value)
            {
                return merged;
            }

            if (merged.CurrentLevelIndex <= original.CurrentLevelIndex)
            {
                return original;
            }

            return merged;
        }

        /// <summary>
        /// If the first line of the paragraph is shifted on the left, the numbering style has no first line indentation
        /// and its marker has an offset, the first line indentation of the paragraph is removed.
        /// </summary>
        public static void RemoveFirstLineIfShiftedOnLeftForSelectedText(DGD paragraph, DGD numberingStyle)
        {
            // Nothing to adjust unless both the paragraph and its numbering style are present.
            if (paragraph == null || numberingStyle == null)
            {
                return;
            }

            // The entry stored under LXC.SC holds the indentation, whose FirstLine is inspected
            // and possibly cleared in place.
            var pageProperty = paragraph.X(LXC.SC);
            if (pageProperty != null)
            {
                var indentation = pageProperty.Value as MWC;

                // The first line of the paragraph is indented to the left.
                if (indentation.FirstLine != null && indentation.FirstLine.Value < 0)
                {
                    var numberingPagePropertyEntry = numberingStyle.X(LXC.SC);
                    if (numberingPagePropertyEntry != null)
                    {
                        var numberingIndentation = numberingPagePropertyEntry.Value as MWC;

                        // NumberingStyle clears a negative FirstLine from the style it builds, so
                        // a level with a hanging indent reaches this branch with FirstLine already
                        // null.
                        if (numberingIndentation.FirstLine == null)
                        {
                            // Search for the marker in the numbering style.
                            var paragraphPagePropertyEntry = numberingStyle.X(ListNode.B);

                            // check the marker offset.
                            if (paragraphPagePropertyEntry != null)
                            {
                                // The marker Offset is the hanging amount NumberingStyle moved out
                                // of the level's indentation. A level FirstLine of -360 gives
                                // Offset 360, so the paragraph's own negative FirstLine is dropped
                                // here and the hanging comes from the marker alone.
                                if (((SRC)paragraphPagePropertyEntry.Value).Offset != 0)
                                {
                                    // remove the firstLine property and the line become correctly aligned.
                                    indentation.FirstLine = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The complexity cannot be reduced without making the code harder to read.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "The number of coupled types cannot be reduced.")]
        public DGD NumberingStyle(DGD paragraph, WordCore hintingSize)
        {
            // With no level chosen and no paragraph style id, there is nothing to match a level
            // against.
            if (this.CurrentLevelIndex == -1)
            {
                if (null == paragraph.Id)
                {
                    return null;
                }
            }

            foreach (OpenXmlElement child in this.abstractNum.Elements())
            {
                Level level = child as Level;
                if (null != level && null != level.LevelIndex)
                {
                    if (level.LevelIndex.HasValue)
                    {
                        // Style-based selection runs inside the same iteration as the index test
                        // below, so the first level whose paragraph style equals the paragraph's
                        // Id is both selected and returned.
                        if (this.CurrentLevelIndex == -1)
                        {
                            if (null != level.ParagraphStyleIdInLevel && null != level.ParagraphStyleIdInLevel.Val)
                            {
                                if (level.ParagraphStyleIdInLevel.Val.HasValue)
                                {
                                    if (level.ParagraphStyleIdInLevel.Val.Value == paragraph.Id)
                                    {
                                        // This choice persists on the instance, so later calls
                                        // reuse this level even for a paragraph with a different
                                        // style.
                                        this.CurrentLevelIndex = level.LevelIndex.Value;
                                    }
                                }
                            }
                        }

                        if (level.LevelIndex.Value == this.CurrentLevelIndex)
                        {
                            DGD result = new DGD(this.abstractNum);
                            if (null != level.StartNumberingValue && null != level.StartNumberingValue.Val)
                            {
                                if (level.StartNumberingValue.Val.HasValue)
                                {
                                    // The start value always comes from the abstract level; a
                                    // LevelOverride is not consulted for it.
                                    result.Setters.Add(BHD.F(ListNode.A, level.StartNumberingValue.Val.Value));
                                }
                            }

                            // The lookup uses CurrentLevelIndex, which may have been set a few
                            // lines above.
                            Level overrideLevel = this.CurrentOverideLevelIfExist;
                            string levelStyleIdName = null;
                            // Each of paragraph style, paragraph properties, run properties,
                            // format, text and justification is taken from the override's Level
                            // when that element exists there, and otherwise from the abstract
                            // level, property by property.
                            var paragraphInLevel = (null != overrideLevel && null != overrideLevel.ParagraphStyleIdInLevel) ? overrideLevel.ParagraphStyleIdInLevel : level.ParagraphStyleIdInLevel;
                            if (null != paragraphInLevel && null != paragraphInLevel.Val)
                            {
                                if (paragraphInLevel.Val.HasValue)
                                {
                                    levelStyleIdName = paragraphInLevel.Val.Value;
                                }
                            }

                            var leveLParagraphProperties = null != overrideLevel && null != overrideLevel.PreviousParagraphProperties ? overrideLevel.PreviousParagraphProperties : level.PreviousParagraphProperties;
                            if (null != leveLParagraphProperties)
                            {
                                // The paragraph properties are folded into the result before the
                                // run properties in this chain of DGD.Q calls.
                                result = DGD.Q(result, LXC.AI(leveLParagraphProperties, hintingSize), hintingSize);
                            }

                            var leveLRuneProperties = null != overrideLevel && null != overrideLevel.NumberingSymbolRunProperties ? overrideLevel.NumberingSymbolRunProperties : level.NumberingSymbolRunProperties;
                            if (leveLRuneProperties != null)
                            {
                                result = DGD.Q(result, MKD.AI(leveLRuneProperties, hintingSize), hintingSize);
                            }

                            // remove negative firstline for paragraph
                            var firstlineOffset = 0.0;
                            MWC indentation = null;
                            if (result.Y<MWC>(LXC.SC, ref indentation))
                            {
                                if (indentation.FirstLine != null)
                                {
                                    if (indentation.FirstLine.Value < 0)
                                    {
                                        firstlineOffset = -indentation.FirstLine.Value;
                                        indentation.FirstLine = null;
                                    }
                                }
                            }

                            var numberingFormat = null != overrideLevel && null != overrideLevel.NumberingFormat ? overrideLevel.NumberingFormat : level.NumberingFormat;
                            var levelText = null != overrideLevel && null != overrideLevel.LevelText ? overrideLevel.LevelText : level.LevelText;
                            var leveLJustification = null != overrideLevel && null != overrideLevel.LevelJustification ? overrideLevel.LevelJustification : level.LevelJustification;

                            // Format, text or justification may be null here when neither the
                            // override nor the abstract level defines it.
                            result.Setters.Add(BHD.F(ListNode.B, new SRC(numberingFormat, levelText, leveLJustification, firstlineOffset)));
                            // Without a style id on the level, the Id keeps whatever the DGD
                            // constructor gave it.
                            if (levelStyleIdName != null)
                            {
                                result.Id = levelStyleIdName;
                            }

                            // Links the overlay back to this MYC, including the level index it
                            // settled on.
                            result.NumberingStyle = this;
                            return result;
                        }
                    }
                }
            }

            // Reached when no level has the current index, or when no level's style matched the
            // paragraph's Id.
            return null;
        }

        /// <summary>
        /// Builds the level overlay, strips the paragraph's negative first line when the overlay
        /// already carries that hanging amount as a marker offset, and only then passes both to
        /// DGD.Q. When NumberingStyle returns null the strip step returns at once and DGD.Q
        /// receives null.
        /// </summary>
        public DGD NumberingStyleWithSelectedFix(DGD paragraph, WordCore hintingSize)
        {
            DGD numberingStyle = this.NumberingStyle(paragraph, hintingSize);

            MYC.RemoveFirstLineIfShiftedOnLeftForSelectedText(paragraph, numberingStyle);

            return DGD.Q(paragraph, numberingStyle, hintingSize);
        }

        /// <summary>
        /// Returns a new MYC over the same instance and abstract elements, leaving this one
        /// unchanged. The value is not checked against the existing levels.
        /// </summary>
        public MYC ChangeLevelIndex(int value)
        {
            MYC chart = new MYC(this.numberingInstance, this.abstractNum);
            chart.CurrentLevelIndex = value;

            // Finds the lowest level index: levels 0 to 8 give 0. With no indexed Level the result
            // stays int.MaxValue.
            int minLevel = int.MaxValue;
            foreach (OpenXmlElement element in chart.abstractNum.Elements())
            {
                Level level = element as Level;
                if (null != level)
                {
                    if (null != level.LevelIndex)
                    {
                        if (level.LevelIndex.HasValue)
                        {
                            if (level.LevelIndex.Value < minLevel)
                            {
                                minLevel = level.LevelIndex.Value;
                            }
                        }
                    }
                }
            }

            chart.FirstLevelIndex = minLevel;
            return chart;
        }
    }
}
