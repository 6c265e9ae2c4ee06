/*
 * Defines plain data holders: a named range with a label, start index and length; a render slot
 * giving a page index, row, column, layer and handle; and a group of four slots that all start
 * null.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Soap;

namespace AnnotationConversion
{
    class NamedRange
    {
        private string privateName;
        private string privateLabel;
        private int privateIndex;
        private int privateLength;
        
        public NamedRange(string name, string label, int index, int length)
        {
            privateLabel = label;
            privateName = name;
            privateIndex = index;
            privateLength = length;
        }

        public int Index { get { return privateIndex; } }
        public int Length { get { return privateLength; } }
        public string Label { get { return privateLabel; } }
        public string Name { get { return privateName; } }

        public override string ToString()
        {
            // The name and label are joined with two StringTable entries, one between them and one
            // after the label, so the exact text depends on that table.
            return privateName + StringTable.GetString(1468) + privateLabel + StringTable.GetString(1473);
        }
    }

	class RenderSlot
	{

		public int PageIndex;
		public int Row;
		public int Column;
		public int Layer;
		public long Handle;

		public RenderSlot()
		{
			PageIndex = 0;
			Row = 0;
			Column = 0;
			Layer = 0;
			// Handle starts at -1 while the position fields start at 0, so a handle of 0 does not
			// mean the slot is unset.
			Handle = -1;
		}
	}

	class RenderSlotGroup
	{

		public RenderSlot Primary;
		public RenderSlot Secondary;
		public RenderSlot Tertiary;
		public RenderSlot Quaternary;

		/// <summary>
		/// Each slot starts null, so callers must assign a RenderSlot before reading its fields.
		/// </summary>
		public RenderSlotGroup()
		{
			Primary = null;
			Secondary = null;
			Tertiary = null;
			Quaternary = null;
		}

	}
}
