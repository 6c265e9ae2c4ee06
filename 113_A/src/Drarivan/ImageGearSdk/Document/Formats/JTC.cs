/*
 * Pairs a Wordprocessing numbering instance with its abstract numbering definition and a selected
 * level index, so the level definition and any override for that level can be looked up together.
 * Objects start with no level selected. ForLevel makes a copy bound to one level and records the
 * lowest level index the abstract definition declares. The two static Cleanup methods decide which
 * of two such objects supplies indents, and whether an inherited negative first-line indent is
 * dropped for a paragraph.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace Drarivan.ImageGearSdk.Document.Formats
{
    // A merged NumberingLevel (List level with number instance NumberingInstance) within hierarchy.
    internal class JTC
    {
        private Wordprocessing.NumberingInstance numberingInstance;
        private Wordprocessing.AbstractNum abstractNum;

        public JTC(Wordprocessing.NumberingInstance numberingInstance, Wordprocessing.AbstractNum abstractNum)
        {
            this.numberingInstance = numberingInstance;
            this.abstractNum = abstractNum;

            // A CurrentLevelIndex of -1 marks an object not yet bound by ForLevel.
            CurrentLevelIndex = -1;
            FirstLevelIndex = 0;
        }

        public int CurrentLevelIndex { get; private set; }

        public int FirstLevelIndex { get; private set; }

        public int ListID
        {
            get { return numberingInstance.NumberID.Value; }
        }

        public Wordprocessing.Level Level
        {
            get
            {
                // Returns the first Level of the abstract definition whose index equals
                // CurrentLevelIndex, ignoring levels without an index; the result is null when
                // none matches.
                foreach (OpenXmlElement child in abstractNum.Elements())
                {
                    if (child is Wordprocessing.Level level)
                    {
                        if (level.LevelIndex != null && level.LevelIndex.HasValue)
                        {
                            if (level.LevelIndex.Value == CurrentLevelIndex)
                            {
                                return level;
                            }
                        }
                    }
                }

                return null;
            }
        }

        public Wordprocessing.Level LevelOverride
        {
            get
            {
                // Searches the instance's own children, not the abstract definition, and returns
                // the Level inside the first matching LevelOverride. That Level is null when the
                // override has no Level child.
                foreach (OpenXmlElement child in numberingInstance)
                {
                    if (child is Wordprocessing.LevelOverride levelOverride)
                    {
                        if (levelOverride.LevelIndex != null)
                        {
                            if (levelOverride.LevelIndex.Value == CurrentLevelIndex)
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
        /// From whole the hireyrchy sequence of NumberingLevels it takes only two with the highest indices on different levels. 
        /// </summary>
        /// <returns>JTC with highest CurrentLevelIndex</returns>
        public static JTC Cleanup(JTC ctHigher, JTC ctLower)
        {
            // If one side is missing the other is returned; when both are null the result is null.
            if (ctHigher == null)
            {
                return ctLower;
            }

            if (ctLower == null)
            {
                return ctHigher;
            }

            // the indent values from lower level may be used only when lists are identical
            if (ctHigher.abstractNum.AbstractNumberId.Value != ctLower.abstractNum.AbstractNumberId.Value)
            {
                return ctLower;
            }

            // notice that docx rendering engines use indent values from "higher" lists even if they are of lower level        
            if (ctLower.CurrentLevelIndex > ctHigher.CurrentLevelIndex)
            {
                // For example, with the same abstract list, higher at level 1 and lower at level
                // 2, the lower one is returned; when the levels are equal, the higher one wins.
                return ctLower;
            }

            // this is with level == lower number 
            return ctHigher;
        }

        /// <summary>
        /// Defines if to treat inherited indent as 0 or pass thru inherited value.
        /// </summary>
        public static void Cleanup(YXC hire, YXC pp)
        {
            // Nothing changes unless both formatting sets are present.
            if (hire == null
                || pp == null)
            {
                return;
            }

            // hire's JUC is modified in place, so the change is seen by every holder of that value
            // object.
            FormattingSetter hireInd = hire.Y(XHD.BC);
            if (hireInd != null && ((JUC)hireInd.Value).FirstLine != null)
            {
                // Only a negative FirstLine on hire can be cleared, and only when pp has an indent
                // setting without FirstLine and a QID.B setting whose Offset is non-zero.
                if (((JUC)hireInd.Value).FirstLine.Value < 0)
                {
                    FormattingSetter ppInd = pp.Y(XHD.BC);
                    if (ppInd != null)
                    {
                        JUC ci = ppInd.Value as JUC;
                        if (ci.FirstLine == null)
                        {
                            ppInd = pp.Y(QID.B);
                            if (ppInd != null)
                            {
                                if (((LUC)ppInd.Value).Offset != 0) // non-zero legacy indent 
                                {
                                    ((JUC)hireInd.Value).FirstLine = null; // forget first line for this para
                                }
                            }
                        }
                    }
                }
            }
        }

        public JTC ForLevel(int levelIndex)
        {
            // The new object shares the same instance and definition, and the receiver keeps its
            // own level index.
            JTC ct = new JTC(numberingInstance, abstractNum);
            ct.CurrentLevelIndex = levelIndex;

            // int.MaxValue remains when no Level in the definition has an index. For example,
            // levels 0 through 8 give a FirstLevelIndex of 0 whatever levelIndex is.
            int firstLevelIndex = int.MaxValue;
            foreach (OpenXmlElement child in ct.abstractNum.Elements())
            {
                if (child is Wordprocessing.Level level)
                {
                    if (level.LevelIndex != null)
                    {
                        if (level.LevelIndex.HasValue)
                        {
                            if (level.LevelIndex.Value < firstLevelIndex)
                            {
                                firstLevelIndex = level.LevelIndex.Value;
                            }
                        }
                    }
                }
            }

            ct.FirstLevelIndex = firstLevelIndex;

            return ct;
        }
    }
}
