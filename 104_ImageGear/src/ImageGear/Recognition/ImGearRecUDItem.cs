using System;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Encapsulates an item from a user dictionary or XML dictionary.
    /// </summary>
    public sealed class ImGearRecUDItem
    {
        /// <summary>
        /// Creates a new instance of <see cref="ImGearRecUDItem"/> class.
        /// </summary>
        /// <param name="sectionName">Specifies the name of the dictionary section in question. Not <see langword="null"/>.</param>
        /// <param name="itemText">Specifies the item name in the list of strings in question. Not <see langword="null"/>.</param>
        public ImGearRecUDItem(String sectionName, String itemText)
        {
            SectionName = sectionName;
            ItemText = itemText;
        }
        /// <summary>
        /// Creates a new instance of <see cref="ImGearRecUDItem"/> class.
        /// </summary>
        /// <param name="sectionName">Specifies the name of the dictionary section in question. Not <see langword="null"/>.</param>
        /// <param name="itemText">Specifies the item name in the list of strings in question. Not <see langword="null"/>.</param>
        /// <param name="isRegularExpression">If set, the <paramref name="itemText"/> is treated as a
        /// regular expression.</param>
        public ImGearRecUDItem(String sectionName, String itemText, bool isRegularExpression)
        {
            SectionName = sectionName;
            ItemText = itemText;
            // IsRegExp is false unless this overload sets it, and the dictionary passes it to the
            // engine as 1 or 0.
            IsRegExp = isRegularExpression;
        }
        /// <summary>
        /// Identifies the item of the item <see cref="SectionName"/> dictionary field.
        /// </summary>
        /// <seealso cref="SectionName"/>
        public String ItemText
        {
            get
            {
                return itemText;
            }
            set
            {
                itemText = value;
            }
        }
        private String itemText;
        /// <summary>
        /// Defines the name of the section item the item <see cref="ItemText"/> dictionary item goes to.
        /// </summary>
        /// <seealso cref="ItemText"/>
        public String SectionName
        {
            get
            {
                return sectionName;
            }
            set
            {
                sectionName = value;
            }
        }
        private String sectionName;
        /// <summary>
        /// Specifies whether or not the current item is taken as the Perl5 Regular Expression.
        /// </summary>
        public bool IsRegExp
        {
            get
            {
                return isRegExp;
            }
            set
            {
                isRegExp = value;
            }
        }
        private bool isRegExp;
    }
}
