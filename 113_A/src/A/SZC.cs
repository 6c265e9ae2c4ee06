using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Media.TextFormatting;
namespace A {
	/// <summary>
	/// Represents a set of characters that is a substring of charecters from
    /// some other charecters set.
    /// </summary>
    internal class SZC: CQC, EQC {
        MKD owner;

		/// <summary>
		/// Represents a set of simple text characters that share the same properties.
		/// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "By design overriden method cannot be called in the constructor.")]
        public SZC(JSD element, MKD parent)
            : base(element) {//>>
            // The text is copied from the parent when the block is built. Later changes to the
            // parent's text do not reach this element.
            BindingElement.InnerText = parent.Text;
            BG<string>("Text", "w:t");

            // Building the block has side effects on the parent: its element gains this element as
            // a child, and its content list gains this block.
            owner = parent;
            parent.BindingElement.AppendChild(BindingElement);
            parent.Content.Add(this);
        }//>> end-of constructor

        #region implicit EQC members
        public int UE {//>>
            // The last-character offset always comes from the owner, not from this block's own
            // text.
            get { return owner.UE; }
        }//>> end-of EQC.LastCharOffset

        public int JK {//>>
            // The length of this block's own element text, taken on each read.
            get { return BindingElement.InnerText.Length; }
        }//>> end-of EQC.InitialOffset
        #endregion implicit EQC members

        #region overriden CQC members
        /// <summary>
		/// Slices <see cref="SZC"/> at the desired position.
		/// </summary>
		/// <param name="position">Position where <see cref="SZC"/> should be sliced.</param>
		/// <returns>		
		/// Second part of the <see cref="QYC"/>. If <see cref="SZC"/> should not be sliced,
		/// method returns <see langword="null"/>.
		/// </returns>
        public override CQC GE(OIE position) {
            // This block is never sliced: the result is always null, whatever the position.
            return null;
        }//>> end-of SliceAt
        #endregion overriden CQC members

        #region implicit QYC members
        public TextRun VE() {//>>
            // The run always covers the owner's whole text from offset 0 and uses the owner's
            // style.
            return new RTC(owner.Text, 0, owner.Text.Length, new SpecificTextProperties(owner.Style), owner);
        }//>> end-of CreateTextRun
        #endregion implicit QYC members

        /// <summary>
		/// Returns a string that represents current instance.
		/// </summary>
		/// <returns>A string that represents current instance.</returns>
        public override string ToString() {//>Text
            IFormatProvider ci = CultureInfo.InvariantCulture;
            // F2 prints two decimals with '.', e.g. 12.5 becomes "12.50".
            string template = "ContentBlock at ({0:F2}, {1:F2}) of size {2:F2}x{3:F2}. Text: '{4}'.";

            return string.Format(ci, template, EE, FE, BoundingBox.Width,
                                 BoundingBox.Height, BindingElement.InnerText);
        }//<<Text
    }//~class SimpleTextContentBlock
}
