/*
 * Pairs a Word numbering instance with its abstract numbering definition and tracks which level
 * applies. A new object starts with CurrentLevelIndex at -1 and FirstLevelIndex at 0.
 * CopyWithNewLevelIndex returns a fresh object with the chosen level and with the lowest level
 * index found in the abstract definition, and it leaves the source unchanged. GetCurrentLevel and
 * GetCurrentLevelOverride search the abstract definition and the instance for an entry whose index
 * equals CurrentLevelIndex. CompareNumberInfo chooses between two infos. UnifyHangingItems may
 * clear a negative first-line indent based on a reference element.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office.Internal
{
    internal class NumberingInfo
    {
        private NumberingInstance numberingInstance;
        private AbstractNum abstractNum;
        private int currentLevelIndex;
        private int firstLevelIndex;

        public NumberingInfo(NumberingInstance numberingInstance, AbstractNum abstractNum)
        {
            this.numberingInstance = numberingInstance;
            this.abstractNum = abstractNum;
            // With -1, the level lookups match only an element whose index is -1.
            this.CurrentLevelIndex = -1;
            this.FirstLevelIndex = 0;
        }

        /// <summary>
        /// Represents number of "physical" or "real", list applied
        /// </summary>
        public int CurrentLevelIndex
        {
            get { return currentLevelIndex; }
            private set { currentLevelIndex = value; }
        }

        /// <summary>
        /// Zero based index of the first "physical" list
        /// in abstract numbering definition
        /// </summary>
        public int FirstLevelIndex
        {
            get { return firstLevelIndex; }
            private set { firstLevelIndex = value; }
        }

        /// <summary>
        /// Number-ID identifying an instance of numbering definition
        /// </summary>
        public int GetNumberingInstanceId
        {
            get { return numberingInstance.NumberID.Value; }
        }

        /// <summary>
        /// Level props for the current level index
        /// </summary>
        public Level GetCurrentLevel
        {
            get
            {
                // Returns the first Level, in document order, whose index equals
                // CurrentLevelIndex. Levels without an index are skipped, and null is returned
                // when nothing matches.
                foreach (OpenXmlElement element in this.abstractNum.Elements())
                {
                    Level level = element as Level;
                    if (level != null &&
                        level.LevelIndex != null && level.LevelIndex.HasValue &&
                        level.LevelIndex.Value == this.CurrentLevelIndex)
                        return level;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns actual level props from within Numbering Instance Definition
        /// </summary>
        public Level GetCurrentLevelOverride
        {
            get
            {
                // Only the instance's direct children are scanned. The first override with a
                // matching index wins, and its Level can itself be null.
                foreach (OpenXmlElement element in this.numberingInstance)
                {
                    var lvlOverride = element as LevelOverride;

                    if (lvlOverride == null || lvlOverride.LevelIndex == null) continue;

                    if (lvlOverride.LevelIndex.Value == this.CurrentLevelIndex)
                    {
                        return lvlOverride.Level;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Compare two number info lists
        /// </summary>
        /// <param name="elementA">First number to compare</param>
        /// <param name="elementB">Second number to compare</param>
        /// <returns>The second element when the abstract numberings differ, otherwise the element with the greater level index</returns>
        public static NumberingInfo CompareNumberInfo(NumberingInfo elementA, NumberingInfo elementB)
        {
            // If both are null, the result is null.
            if (elementA == null) return elementB;
            if (elementB == null) return elementA;

            // When the abstract definitions differ, B is returned whatever the levels are.
            if (elementA.abstractNum.AbstractNumberId.Value != elementB.abstractNum.AbstractNumberId.Value)
            {
                return elementB;
            }
            else
            {
                // A tie goes to A. For example, A at level 1 and B at level 1 gives A, while B at
                // level 2 gives B.
                return (elementB.CurrentLevelIndex > elementA.CurrentLevelIndex ? elementB : elementA);
            }
        }

        /// <summary>
        /// unify hanging items
        /// </summary>
        public static void UnifyHangingItems(LpcElement pToEdit, LpcElement pReferenceElement)
        {
            // Both elements are needed, otherwise nothing changes.
            if (pToEdit != null && pReferenceElement != null)
            {
                XfdElement pIndentLH = pToEdit.GetLocalHandler(XfdString.kIndHndlr);

                if (pIndentLH != null)
                {
                    IndPHElement indPh = pIndentLH.Value as IndPHElement;
                    if (indPh.FirstLine != null)
                    {
                        // Only a negative first-line value is acted on. Zero, positive or unset
                        // values are left alone.
                        if (indPh.FirstLine < 0.0)
                        {
                            XfdElement pIndentGH = pReferenceElement.GetLocalHandler(XfdString.kIndHndlr);
                            if (pIndentGH != null)
                            {
                                IndPHElement indPhGh = pIndentGH.Value as IndPHElement;
                                // The hanging-indent handler is checked only when the reference
                                // has no first-line value of its own.
                                if (indPhGh.FirstLine == null)
                                {
                                    pIndentGH = pReferenceElement.GetLocalHandler(UtsEnum.kHangingIndent);
                                    if (pIndentGH != null)
                                    {
                                        // For example, if pToEdit has FirstLine -18, the
                                        // reference's FirstLine is null and the offset is 18, then
                                        // FirstLine becomes null. With offset 0 it stays -18.
                                        if (((BoolnProps)pIndentGH.Value).Offset != 0)
                                        {
                                            indPh.FirstLine = null;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Initializes "physical" level index
        /// </summary>
        /// <param name="listIndex">"Physical" list index</param>
        /// <returns>New instance of a class with updated CurrentLevelIndex property</returns>
        public NumberingInfo CopyWithNewLevelIndex(int listIndex)
        {
            // A new object is built, so the source keeps its own level index.
            NumberingInfo toSet = new NumberingInfo(numberingInstance, abstractNum);
            toSet.CurrentLevelIndex = listIndex;

            // Starts at int.MaxValue. If no Level carries an index, FirstLevelIndex ends up as
            // int.MaxValue.
            int minLevelIndex = int.MaxValue;
            foreach (OpenXmlElement element in toSet.abstractNum.Elements())
            {
                Level level = element as Level;
                if (level != null)
                {
                    if (level.LevelIndex != null && level.LevelIndex.HasValue)
                    {
                        if (level.LevelIndex.Value < minLevelIndex)
                            minLevelIndex = level.LevelIndex.Value;
                    }
                }
            }

            // This is the lowest index found. For example, levels 0 to 8 give 0, and levels 2 and
            // 3 give 2.
            toSet.FirstLevelIndex = minLevelIndex;

            return toSet;
        }
    }
}
