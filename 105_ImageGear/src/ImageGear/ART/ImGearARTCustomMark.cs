using System;
using System.Text;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART;
using ImageGear.ART.XML;
using System.Collections.Generic;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// The ImGearARTCustomMark class forms the basis for all custom marks.
    /// </summary>
    /// <remarks>
    /// <para>
    /// All custom mark types must derive from this class.  The ImGearARTCustomMark class
    /// provides the interface that allows a new mark type to hook into the 
    /// ART engine and will persist through save/load cycles.  
    /// </para>
    /// </remarks>
    public abstract class ImGearARTCustomMark : ImGearARTMark
    {
        #region Public

        /// <summary>
        /// <para>
        /// This property defines the the string "key" for the custom mark.
        /// e.g. "csMarkName". 
        /// </para>
        /// </summary>
        public abstract string UserType { get; }

        /// <summary>
        /// <para>For more details, see 
        /// <see cref="ImGearARTMark.Bounds"/>.
        /// </para>
        /// </summary>
        public abstract override ImGearRectangle Bounds
        {
            get;
        }
        #endregion

        #region Protected

        /// <summary>
        /// When the mark has changed and the page is about to be saved or swapped
        /// out, this method is called to store any information into the custom
        /// user data.
        /// </summary>
        protected abstract void SavePropertiesToUserData();

        #endregion

        /// <summary>
        /// Replaced whole when the mark is created from loaded XML.
        /// </summary>
        private ImGearARTCustomMarkXML xmlClass = ArtPageConverter.CreateXmlCustomMark();

        /// <summary>
        /// <para>
        /// Constructs a new ImGearARTCustomMark with a custom UserData value
        /// that gets deserialized on Save/Load Operations.
        /// </para>
        /// </summary>
        /// <param name="userDataAttributes">
        /// An arbitrary dictionary of key/value pairs that can be used to seed
        /// UserDataAttributes. This value may be null/Nothing.
        /// </param>
        public ImGearARTCustomMark(IDictionary<string, string> userDataAttributes)
            : base(ImGearARTMarkType.CUSTOM)
        {
            // A null dictionary leaves the attributes empty; when a key repeats, the later value
            // wins.
            if (userDataAttributes != null)
            {
                foreach (KeyValuePair<string, string> kvp in userDataAttributes)
                {
                    UserDataAttributes[kvp.Key] = kvp.Value;
                }
            }
        }
        internal ImGearARTCustomMark(ImGearARTCustomMarkXML xml) :
            base(ImGearARTMarkType.CUSTOM)
        {
            this.xmlClass = xml;
        }

        /// <summary>
        /// <para>
        /// Gets or sets the Visibility of the custom mark.
        /// </para>
        /// </summary>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return this.xmlClass.Mark.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                // Unlike the other marks, this raises the change event even when the value is
                // unchanged.
                bool old = this.Visible;

                this.xmlClass.Mark.Visible = value;

                OnPropertyChanged(StringTable.GetString(114), old, value);
            }
        }

        /// <summary>
        /// <para>For more details, see 
        /// <see cref="ImGearARTMark.Type"/>.</para>
        /// </summary>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTMarkType)this.xmlClass.Mark.Type;
            }
        }

        /// <summary>
        /// <para>For more details, see 
        /// <see cref="ImGearARTMark.SelectionType"/>.</para>
        /// </summary>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ImGearARTSelectionType.Rectangle;
            }
        }

        /// <summary>
        /// You cannot use the Move method with a Custom Mark.  You should instead
        /// set the Bounds property with a new ImGearRectangle describing the new
        /// bounding rectangle of the Mark.
        /// </summary>
        /// <exception cref="NotImplementedException">Always thrown.</exception>
        public override void Move(int offsetX, int offsetY)
        {
            // Custom marks are repositioned through Bounds instead.
            throw new NotImplementedException(StringTable.GetString(3908));
        }

        internal override void Refresh()
        {
            if (xmlClass != null)
            {
                if (xmlClass.Mark != null)
                {
                    // The subclass writes its properties to the user data before it is serialized.
                    SavePropertiesToUserData();
                    xmlClass.Mark.UserData = SerializeUserData();
                    xmlClass.UserType = UserType;
                    this.SaveAttributes(xmlClass.Mark);
                }
            }
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            userDataValue = null;
            if (xmlClass != null)
            {
                if (xmlClass.Mark != null && xmlClass.Mark.UserData != null)
                {
                    if (xmlClass.Mark.UserData.Length > 0)
                    {
                        SetUserDataText(xmlClass.Mark.UserData);
                        this.LoadAttributes(xmlClass.Mark);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the underlying XML data type for this mark.
        /// </summary>
        /// <returns>The underlying XML data type.</returns>
        internal ImGearARTCustomMarkXML GetXmlCustomMark()
        {
            return xmlClass;
        }
        internal override object GetStorageValue()
        {
            return this.GetXmlCustomMark();
        }

        internal override void Draw(ViewState args, System.Drawing.Graphics graphics)
        {
        }

        /// <summary>
        /// Drawing is handed to custom draw callbacks; the Graphics overload above draws nothing.
        /// </summary>
        internal override void Draw(MarkVisitor visitor, MarkBase markBase, UnitConverter converter)
        {
            if (visitor != null)
                visitor.Visit(this, markBase, converter);
        }

        internal override ImGearARTMarkHitTest HitTestByRendering(ImGearPoint pt, ViewState args, bool backupHitAreaOffset)
        {
            // A user type with no registered controller can never be hit.
            ImGearARTCustomDrawingController controller = ImGearARTCustomDrawingController.GetCustomController(this.UserType);
            if (controller != null)
                return controller.InvokeHitTest(this, args, pt, backupHitAreaOffset);
            else
                return ImGearARTMarkHitTest.OUTSIDE;
        }

        internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint pt, MarkBase markBase, UnitConverter converter, bool backupHitAreaOffset)
        {
            // With no page defaults set, every point counts as outside.
            if (ImGearARTPage.Defaults != null)
                return ImGearARTPage.Defaults.HitTest(this, pt, markBase, converter, backupHitAreaOffset);
            else
                return ImGearARTMarkHitTest.OUTSIDE;
        }
        internal override void InitializeType(ImGearARTMarkType type)
        {
            this.xmlClass.Mark.Type = (int)type;
        }
        /// <summary>
        /// Use this method when you are initializing the mark.  It will be called automatically
        /// when a Save/Load cycle has started.  It is your responsibility to call this method 
        /// if you are importing the mark from an ART file.
        /// </summary>
        protected internal virtual void LoadPropertiesFromUserData() { }
    }
}
