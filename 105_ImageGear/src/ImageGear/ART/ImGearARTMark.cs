/*
 * Defines the abstract base for every annotation mark on a page. It holds the mark's id, parent
 * group, access controller, user data and string attribute dictionary, and it raises change, move,
 * rotate, flip and scale events that derived marks trigger through the protected On... helpers.
 * Loading uses the static Create overloads, which map each XML record class to its concrete mark,
 * and saving uses SaveData and SaveAttributes. Clone writes the mark out with the page serializer,
 * reads it back and rewraps the copy through ConvertToType. Several getters and setters call
 * CheckAccess first, so an attached access controller can refuse a read or an edit by throwing.
 * Drawing and hit testing come in a ViewState/Graphics form and a MarkBase/UnitConverter form, and
 * static helpers for quarter-turn rotation, flipping, scaling and orientation serve the derived
 * marks.
 */
namespace ImageGear.ART
{
    using ImageGear.ART.XML;
    using ImageGear.Core;
    using ImageGear.Display;
    using AnnotationConversion;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Soap;
    using System.Text;

    /// <summary>
    /// This is an abstract class that represents an ART mark.
    /// ART marks can be used to add annotations to an image. ART supports
    /// a variety of marks, including line, ellipse, polygon, rectangle, image, and text
    /// marks.
    /// </summary>
    public abstract class ImGearARTMark : ImGearARTSelection, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Size in screen pixels of a selection handle square. DrawSelection uses HandleSize as the
        /// width and HandleSpan as the height, and centres the square on the point by subtracting
        /// half of each, which is 2 pixels.
        /// </summary>
        internal const int HandleSize = 4;
        internal const int HandleSpan = 4;

        /// <summary>
        /// Stays -1 until the internal Id setter assigns a value, so -1 marks a mark that has not
        /// yet been given an id.
        /// </summary>
        int id = -1;

        /// <summary>
        /// Null means no access control: CheckAccess returns at once without asking anything, so
        /// every read and edit is allowed.
        /// </summary>
        ImGearARTAccessController accessController;

        /// <summary>
        /// The undo history helpers reach the page history through this group. When it is null, or
        /// the group has no page, those helpers do nothing and return false.
        /// </summary>
        ImGearARTGroup parentGroup;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Unlike PropertyChanged, this event carries the old and new values, and it also fires for
        /// dotted property names that PropertyChanged skips.
        /// </summary>
        protected internal event ARTPropertyChangedEventHandler ARTPropertyChanged;
        public event ImGearARTMarkMoveEventHandler MarkMoved;
        public event ImGearARTMarkRotateEventHandler MarkRotated;
        public event ImGearARTMarkFlipEventHandler MarkFlipped;
        public event ImGearARTMarkScaleEventHandler MarkScaled;

        /// <summary>
        /// Copied from the global ImGearART setting when the mark is constructed, so changing the
        /// global setting later does not affect marks that already exist.
        /// </summary>
        bool isLegacyAppearanceModeEnabled = ImGearART.IsLegacyAppearanceModeEnabled;

        /// <summary>
        /// Free-form string pairs that SaveAttributes writes to the XML record and LoadAttributes
        /// reads back. UserDataAttributes hands out this same dictionary instance.
        /// </summary>
        internal Dictionary<String, String> userDataAttributes = new Dictionary<String, String>();
        /// <summary>
        /// Created on first access by the Statistics getter and reused after that.
        /// </summary>
        internal ImGearARTMarkStatistics statistics;
        internal Object userDataValue;
        /// <summary>
        /// fillColor and outlineColor paint the selection handles and the checkerboard selection
        /// frame in DrawSelection.
        /// </summary>
        internal Color fillColor = Color.White;
        internal Color outlineColor = Color.Blue;

        ImGearARTSecureObjectData secureObjectData;

        /// <summary>
        /// Parameterless constructor for derived marks that set up their type themselves. It runs
        /// the library licence check before anything else.
        /// </summary>
        internal ImGearARTMark()
        {
            ImGearART.CheckLicense();
        }

        /// <summary>
        /// Initializes the mark with the given type.
        /// </summary>
        internal ImGearARTMark(ImGearARTMarkType type)
        {
            // InitializeType is abstract, so this runs the derived override before the derived
            // constructor body has run. An override must not depend on anything that body sets.
            InitializeType(type);
        }

        internal abstract void Refresh();

        internal abstract void Attach(LoadEventsHolder holder);

        public abstract ImGearARTMarkType Type
        {
            get;
        }

        public abstract void Move(int offsetX, int offsetY);

        public abstract bool Visible
        {
            get;
            set;
        }

        public abstract ImGearRectangle Bounds
        {
            get;
        }

        internal abstract Object GetStorageValue();

        /// <summary>
        /// Besides the typed constructor, ConvertToType calls this on the source mark when turning
        /// it into an ARROW.
        /// </summary>
        internal abstract void InitializeType(ImGearARTMarkType type);

        /// <summary>
        /// Core renderer. Draw(ViewState) passes it the handler's Graphics, and HitTestByRendering
        /// passes it an off-screen bitmap's Graphics.
        /// </summary>
        internal abstract void Draw(ViewState state, Graphics g);

        /// <summary>
        /// Raises only the standard PropertyChanged event, without old or new values.
        /// ARTPropertyChanged is not raised by this overload.
        /// </summary>
        protected void OnPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// PropertyChanged fires only for simple names, while ARTPropertyChanged fires for every
        /// name with both values. For example, "A" reaches both events, and "A.B" reaches only
        /// ARTPropertyChanged.
        /// </summary>
        protected void OnPropertyChanged(String name, Object oldValue, Object newValue)
        {
            if (PropertyChanged != null)
            {
                if (name.IndexOf('.') == -1)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }

            if (ARTPropertyChanged != null)
            {
                ARTPropertyChanged(this, new ImGearARTPropertyChangedEventArgs(name, oldValue, newValue));
            }
        }

        /// <summary>
        /// These raisers are for derived marks that change geometry. Each does nothing when no
        /// handler is attached.
        /// </summary>
        protected void OnMarkMoved(int offsetX, int offsetY)
        {
            if (MarkMoved != null)
            {
                MarkMoved(this, new ImGearARTMarkMoveEventArgs(offsetX, offsetY));
            }
        }

        protected void OnMarkRotated(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            if (MarkRotated != null)
            {
                MarkRotated(this, new ImGearARTMarkRotateEventArgs(center, rotationAngle));
            }
        }

        protected void OnMarkFlipped(ImGearPoint center, ImGearFlipModes flipMode)
        {
            if (MarkFlipped != null)
            {
                MarkFlipped(this, new ImGearARTMarkFlipEventArgs(center, flipMode));
            }
        }

        protected void OnMarkScaled(double scaleX, double scaleY)
        {
            if (MarkScaled != null)
            {
                MarkScaled(this, new ImGearARTMarkScaleEventArgs(scaleX, scaleY));
            }
        }

        /// <summary>
        /// Gets the ID of the mark.</summary>
        public int Id
        {
            get
            {
                return this.id;
            }
            internal set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Sets or returns the user data associated with the mark.
        /// UserData can be any type.</summary>
        public virtual Object UserData
        {
            // Reading user data needs the View right and writing it needs the Edit right. A denied
            // check throws before anything changes.
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return this.userDataValue;
            }
            set
            {
                // This is a reference comparison on object. Assigning the same instance again does
                // nothing: no access check and no event. Two distinct but equal objects, such as
                // two boxed 5s, still count as a change.
                if (this.userDataValue != value)
                {
                    CheckAccess(ImGearARTAccessRights.Edit);
                    // The old value is read through the getter, so a View check also runs before
                    // the edit.
                    Object oldValue = UserData;
                    this.userDataValue = value;
                    // Raised after the field is updated, so handlers that read UserData see the
                    // new value. The old value travels in the ARTPropertyChanged arguments.
                    OnPropertyChanged(StringTable.GetString(1), oldValue, value);
                }
            }
        }

        public IDictionary<String, String> UserDataAttributes
        {
            // Returns the live dictionary, not a copy. Only View is checked here; additions or
            // removals made through the returned dictionary are not checked again.
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return this.userDataAttributes;
            }
        }

        /// <summary>
        /// Needs the View right. Returns an empty string when there is no user data or when it
        /// cannot be serialized.
        /// </summary>
        internal String SerializeUserData()
        {
            CheckAccess(ImGearARTAccessRights.View);

            return SerializeObject(this.userDataValue);
        }

        /// <summary>
        /// Turns an object into SOAP XML text. It returns String.Empty for null, for a type without
        /// [Serializable], for a type the runtime reports as not serializable, and after a
        /// SerializationException, which is reported as a warning.
        /// </summary>
        internal static String SerializeObject(Object userData)
        {
            String str = String.Empty;
            if (userData != null)
            {
                MemoryStream ms = new MemoryStream();
                // Non-serializable objects are skipped here quietly, with no warning, before the
                // formatter is tried.
                if (!Attribute.IsDefined(userData.GetType(), typeof(SerializableAttribute)))
                {
                    return str;
                }
                if (!userData.GetType().IsSerializable)
                {
                    return str;
                }
                try
                {
                    SoapFormatter suf = new SoapFormatter();
                    suf.Serialize(ms, userData);
                    ms.Seek(0, SeekOrigin.Begin);
                    byte[] temp = ms.ToArray();
                    UTF8Encoding encoding = new UTF8Encoding();
                    // Decodes the SOAP bytes as UTF-8 so the result can be stored as text.
                    // DeserializeObject re-encodes with UTF-8 to reverse this step.
                    str = new string(encoding.GetChars(temp, 0, temp.GetLength(0)));
                    // Removes any trailing NUL characters from the decoded text.
                    str = str.TrimEnd(new char[] { '\x0000' });
                }
                catch (SerializationException)
                {
                    // Only SerializationException is caught. Any other exception from the
                    // formatter propagates to the caller.
                    ImGearWarning.Warn(ImGearErrorCodes.SERIALIZE_FAILED, StringTable.GetString(18));
                }
                finally
                {
                    ms.Close();
                }
            }

            return str;
        }

        /// <summary>
        /// Needs the Edit right. It replaces the user data directly with DeserializeObject's
        /// result, so null or empty text clears the user data. Unlike the UserData setter, it
        /// raises no change event.
        /// </summary>
        internal void SetUserDataText(String userDataStr)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            this.userDataValue = DeserializeObject(userDataStr);
        }

        /// <summary>
        /// Inverse of SerializeObject. Null or empty text returns null without any warning.
        /// </summary>
        internal static Object DeserializeObject(String userDataStr)
        {
            Object obj = null;
            if (userDataStr != null)
            {
                if (userDataStr.Length > 0)
                {
                    MemoryStream ms = new MemoryStream();

                    UTF8Encoding encoding = new UTF8Encoding();
                    Byte[] byteArray = encoding.GetBytes(userDataStr);
                    ms.Write(byteArray, 0, byteArray.GetLength(0));

                    ms.Seek(0, SeekOrigin.Begin);
                    try
                    {
                        SoapFormatter guf = new SoapFormatter();
                        obj = guf.Deserialize(ms);
                    }
                    catch (SerializationException)
                    {
                        ImGearWarning.Warn(ImGearErrorCodes.DESERIALIZE_FAILED, StringTable.GetString(71));
                    }
                    catch (Exception)
                    {
                        obj = userDataStr;
                    }
                    finally
                    {
                        ms.Close();
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Replaces the current dictionary with a new one built from the record, so attributes not
        /// present in the record are dropped, not merged.
        /// </summary>
        internal void LoadAttributes(ImGearARTMarkXML mark)
        {
            userDataAttributes = GetUserDataAttributes(mark);
        }

        /// <summary>
        /// A null attribute array gives an empty dictionary. Dictionary.Add throws
        /// ArgumentException on a repeated key or a null key, so a record with a duplicated key
        /// fails to load.
        /// </summary>
        static Dictionary<String, String> GetUserDataAttributes(ImGearARTMarkXML mark)
        {
            Dictionary<String, String> attrs = new Dictionary<String, String>();

            if (mark.UserDataAttributes != null)
            {
                for (Int32 i = 0; i < mark.UserDataAttributes.Length; i++)
                {
                    attrs.Add(mark.UserDataAttributes[i].Key, mark.UserDataAttributes[i].Value);
                }
            }

            return attrs;
        }

        internal void SaveAttributes(ImGearARTMarkXML mark)
        {
            // Always assigns a freshly sized array, overwriting whatever the record held. An empty
            // dictionary gives an empty array, not null, and items follow the dictionary's
            // enumeration order.
            mark.UserDataAttributes = new ImGearARTUserDataDictionaryItemXML[userDataAttributes.Count];
            Int32 i = 0;
            foreach (KeyValuePair<String, String> pair in userDataAttributes)
            {
                mark.UserDataAttributes[i] = new ImGearARTUserDataDictionaryItemXML();
                mark.UserDataAttributes[i].Key = pair.Key;
                mark.UserDataAttributes[i].Value = pair.Value;
                i++;
            }
        }

        internal Boolean CanUndo()
        {
            // Without a group on a page there is no history to consult, so the answer is false.
            if (ParentGroup == null || ParentGroup.ParentPage == null)
            {
                return false;
            }
            return ParentGroup.ParentPage.History.SuspendRecording();
        }

        internal Boolean CanRedo()
        {
            if (ParentGroup == null || ParentGroup.ParentPage == null)
            {
                return false;
            }
            return ParentGroup.ParentPage.History.ResumeRecording();
        }

        internal Boolean TryBeginGroupingHistory()
        {
            // Opens a group only if none is open yet, and reports whether it did. A caller that
            // gets false did not open the group, and it should not call TryEndGroupingHistory,
            // because that method ends any open group and would close the outer caller's group
            // early.
            Boolean grouping = ParentGroup != null && ParentGroup.ParentPage != null && !ParentGroup.ParentPage.History.IsGroupingHistoryOn;
            if (grouping)
            {
                ParentGroup.ParentPage.History.BeginGroupingHistory();
            }

            return grouping;
        }

        internal Boolean TryEndGroupingHistory()
        {
            // Ends whatever group is open, no matter who opened it. Returns false when no group is
            // open or the mark is not on a page.
            Boolean grouping = ParentGroup != null && ParentGroup.ParentPage != null && ParentGroup.ParentPage.History.IsGroupingHistoryOn;
            if (grouping)
            {
                ParentGroup.ParentPage.History.EndGroupingHistory();
            }

            return grouping;
        }

        /// <summary>
        /// Returns the ImGearARTGroup that the mark is associated with.</summary>
        public ImGearARTGroup ParentGroup
        {
            get
            {
                return parentGroup;
            }
            internal set
            {
                parentGroup = value;
            }
        }

        /// <summary>
        /// Reflects the global setting as it was when this mark was constructed.
        /// </summary>
        internal bool IsLegacyAppearanceModeEnabled
        {
            get
            {
                return this.isLegacyAppearanceModeEnabled;
            }
        }

        /// <summary>
        /// The location is kept. Width and height are each multiplied by DpiX/96 and then grown by
        /// one pixel. For example, 100x50 at DpiX 144 gives a factor of 1.5, so 150x75, then
        /// 151x76.
        /// </summary>
        internal static RectangleF InflateForDpi(System.Drawing.RectangleF rect, Graphics g)
        {
            RectangleF r = rect;

            float scaleX = g.DpiX / 96;
            r.Width *= scaleX;
            r.Height *= scaleX;
            r.Width += 1;
            r.Height += 1;
            return r;
        }

        /// <summary>
        /// Rotates a mark around a specified point for a specified angle.</summary>
        /// <param name="center">Center of rotation.</param>
        /// <param name="rotationAngle">Angle to rotate.</param>
        public virtual void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
        }

        /// <summary>
        /// Flips a mark vertically or horizontally
        /// with respect to the specified center of reflection.</summary>
        /// <param name="center">Center of reflection.</param>
        /// <param name="flipMode">Type of ImGearFlipModes.</param>
        public virtual void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
        }

        /// <summary>
        /// Scales a mark with a given x and y magnification.</summary>
        /// <param name="scaleX">Horizontal magnification.</param>
        /// <param name="scaleY">Vertical magnification.</param>
        public virtual void Scale(Double scaleX, Double scaleY)
        {
        }

        /// <summary>
        /// Gets a collection of the points that form a hit-tested area.
        /// </summary>
        public override ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return null;
            }
        }

        /// <summary>
        /// The base version ignores the display and returns Bounds. An override can return a larger
        /// area when it draws outside its bounds.
        /// </summary>
        public virtual ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            return Bounds;
        }

        /// <summary>
        /// The factory overloads are chosen by the compile-time type of the XML record, so a caller
        /// must hold the record typed as its concrete XML class to get the matching mark.
        /// </summary>
        internal static ImGearARTMark Create(ImGearARTRectangleXML mark)
        {
            return new ImGearARTRectangle(mark);
        }

        internal static ImGearARTMark Create(ImGearARTEllipseXML mark)
        {
            return new ImGearARTEllipse(mark);
        }

        internal static ImGearARTMark Create(ImGearARTLineXML mark)
        {
            return new ImGearARTLine(mark);
        }

        internal static ImGearARTMark Create(ImGearARTPolylineXML mark)
        {
            return new ImGearARTPolyline(mark);
        }

        internal static ImGearARTMark Create(ImGearARTPolygonXML mark)
        {
            return new ImGearARTPolygon(mark);
        }

        internal static ImGearARTMark Create(ImGearARTTextXML mark)
        {
            return new ImGearARTText(mark);
        }

        internal static ImGearARTMark Create(ImGearARTRichTextXML mark)
        {
            return new ImGearARTRichText(mark);
        }

        internal static ImGearARTMark Create(ImGearARTImageXML mark)
        {
            return new ImGearARTImage(mark);
        }

        internal static ImGearARTMark Create(ImGearARTAudioXML mark)
        {
            return new ImGearARTAudio(mark);
        }

        internal static ImGearARTMark Create(ImGearARTButtonXML mark)
        {
            return new ImGearARTButton(mark);
        }

        internal static ImGearARTMark Create(ImGearARTEncryptionXML mark)
        {
            return new ImGearARTEncryption(mark);
        }

        internal static ImGearARTMark Create(ImGearARTHotSpotXML mark)
        {
            return new ImGearARTHotSpot(mark);
        }

        internal static ImGearARTMark Create(ImGearARTRulerXML mark)
        {
            return new ImGearARTRuler(mark);
        }

        internal static ImGearARTMark Create(ImGearARTPolyRulerXML mark)
        {
            return new ImGearARTPolyRuler(mark);
        }

        internal static ImGearARTMark Create(ImGearARTProtractorXML mark)
        {
            return new ImGearARTProtractor(mark);
        }

        internal static ImGearARTMark Create(ImGearARTPointXML mark)
        {
            return new ImGearARTPoint(mark);
        }

        internal static ImGearARTMark Create(ImGearARTCurveXML mark)
        {
            return new ImGearARTCurve(mark);
        }

        /// <summary>
        /// Custom marks are looked up by their stored user type in the custom-mark registry. If
        /// nothing is registered, null is returned and no mark is created. The registered type
        /// needs a public constructor that takes the attribute dictionary, since
        /// Activator.CreateInstance passes it as the only argument.
        /// </summary>
        internal static ImGearARTMark Create(ImGearARTCustomMarkXML mark)
        {
            // Attributes are read from the inner mark record first, so the new instance receives
            // them through its constructor.
            var attrs = GetUserDataAttributes(mark.Mark);
            var customType = mark.UserType;
            var markType = ImGearARTCustomController.GetCustomMark(customType);
            if (markType != null)
            {
                // The new mark takes the loaded mark data too (visibility, user data), which
                // Attach reads back.
                ImGearARTCustomMark custom = (ImGearARTCustomMark)Activator.CreateInstance(markType, new object[] { attrs });
                custom.GetXmlCustomMark().Mark = mark.Mark;
                return custom;
            }
            return null;
        }

        internal static ImGearARTMark Create(ImGearARTPopupTextXML mark)
        {
            return new ImGearARTPopupText(mark);
        }

        /// <summary>
        /// The base version writes only the numeric mark type. Overrides add their own fields.
        /// </summary>
        internal virtual void SaveData(MarkData markXML)
        {
            markXML.Type = (int)Type;
        }

        /// <summary>
        /// Creates a fresh record. Because SaveData(MarkData) is virtual, the derived override
        /// fills it in after the type is set here.
        /// </summary>
        internal virtual MarkData SaveData()
        {
            MarkData markXML = new MarkData();
            markXML.Type = (int)Type;
            SaveData(markXML);
            return markXML;
        }

        /// <summary>
        /// Returns the kind of the mark.</summary>
        /// <returns>Mark kind.</returns>
        internal MarkKind GetMarkKind()
        {
            MarkKind markType = MarkKind.None;
            switch (Type)
            {
                case ImGearARTMarkType.LINE:
                case ImGearARTMarkType.ARROW:
                    markType = MarkKind.Line;
                    break;
                case ImGearARTMarkType.FREEHAND_LINE:
                case ImGearARTMarkType.POLYLINE:
                    markType = MarkKind.Freeline;
                    break;
                case ImGearARTMarkType.RECTANGLE:
                case ImGearARTMarkType.HOLLOW_RECTANGLE:
                case ImGearARTMarkType.FILLED_RECTANGLE:
                case ImGearARTMarkType.REDACTION:
                case ImGearARTMarkType.HIGHLIGHTER:
                    markType = MarkKind.Rectangle;
                    break;
                case ImGearARTMarkType.ELLIPSE:
                case ImGearARTMarkType.HOLLOW_ELLIPSE:
                case ImGearARTMarkType.FILLED_ELLIPSE:
                    markType = MarkKind.Ellipse;
                    break;
                case ImGearARTMarkType.POLYGON:
                case ImGearARTMarkType.HOLLOW_POLYGON:
                case ImGearARTMarkType.FILLED_POLYGON:
                    markType = MarkKind.Polygon;
                    break;
                case ImGearARTMarkType.TEXT:
                case ImGearARTMarkType.TYPED_TEXT:
                case ImGearARTMarkType.TEXT_FROM_FILE:
                case ImGearARTMarkType.TEXT_STAMP:
                case ImGearARTMarkType.ATTACH_A_NOTE:
                case ImGearARTMarkType.PIN_UP_TEXT:
                case ImGearARTMarkType.CALLOUT:
                    markType = MarkKind.Text;
                    break;
                case ImGearARTMarkType.RICH_TEXT:
                    markType = MarkKind.RichText;
                    break;
                case ImGearARTMarkType.IMAGE:
                case ImGearARTMarkType.IMAGE_EMBEDDED:
                case ImGearARTMarkType.IMAGE_REFERENCE:
                    markType = MarkKind.Image;
                    break;
                case ImGearARTMarkType.AUDIO:
                    markType = MarkKind.Audio;
                    break;
                case ImGearARTMarkType.BUTTON:
                    markType = MarkKind.Button;
                    break;
                case ImGearARTMarkType.ENCRYPTION:
                    markType = MarkKind.Encryption;
                    break;
                case ImGearARTMarkType.HOTSPOT:
                    markType = MarkKind.HotSpot;
                    break;
                case ImGearARTMarkType.RULER:
                    markType = MarkKind.Ruler;
                    break;
                case ImGearARTMarkType.PROTRACTOR:
                    markType = MarkKind.Protractor;
                    break;
                case ImGearARTMarkType.POLYRULER:
                    markType = MarkKind.PolyRuler;
                    break;
                case ImGearARTMarkType.POINT:
                    markType = MarkKind.Point;
                    break;
                case ImGearARTMarkType.CURVE:
                    markType = MarkKind.Curve;
                    break;
                case ImGearARTMarkType.CUSTOM:
                    markType = MarkKind.Custom;
                    break;
                case ImGearARTMarkType.POPUPTEXT:
                    markType = MarkKind.PopupText;
                    break;
            }
            return markType;
        }

        /// <summary>
        /// Provides statistics of a mark.</summary>
        public virtual ImGearARTMarkStatistics Statistics
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                if (statistics == null)
                {
                    statistics = new ImGearARTMarkStatistics(this);
                }
                return statistics;
            }
        }

        /// <summary>
        /// Returns the bounding rectangle used for hit testing.</summary>
        public virtual ImGearRectangle HitTestBounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return Bounds;
            }
        }

        /// <summary>
        /// Draws the mark using the graphics of the given view state.</summary>
        /// <param name="state">The view state.</param>
        internal void Draw(ViewState state)
        {
            // Draws on the Graphics supplied by the view handler and does not dispose it here.
            Graphics g = state.Handler.GetGraphics();
            Draw(state, g);
        }

        internal virtual void Draw(MarkVisitor visitor, MarkBase markBase, UnitConverter converter)
        {
        }

        internal virtual void Draw(MarkBase markBase, UnitConverter converter)
        {
            // Uses the page's shared default visitor for drawing.
            Draw(ImGearARTPage.Defaults, markBase, converter);
        }

        internal virtual void DrawSelection(MarkBase markBase, UnitConverter converter, double scale, bool mouseDownOnSelectedMark)
        {
            MarkVisitor visitor = ImGearARTPage.Defaults;
            // No selection is drawn when no default visitor is set.
            if (visitor != null)
            {
                visitor.DrawMarkHitTestBounds(this, markBase, converter, scale, mouseDownOnSelectedMark);
            }
        }

        internal virtual ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint point, MarkBase markBase, UnitConverter converter, Boolean mouseDownOnSelectedMark)
        {
            // The point is converted to logical coordinates and truncated toward zero, so a render
            // point (10.9, 4.2) is tested as (10, 4).
            IImGearDoublePoint renderPoint = converter.ToLogical((IImGearDoublePoint)point);
            ImGearPoint p = new ImGearPoint((int)(renderPoint.X), (int)(renderPoint.Y));
            // A point inside Bounds is always a hit. Outside Bounds, only a selected mark with the
            // mouse down on it gets a second test, which uses the visitor's HitTest on the
            // unconverted point.
            if (Bounds.Contains(p))
            {
                return ImGearARTMarkHitTest.ONMARK;
            }
            else if (!mouseDownOnSelectedMark)
            {
                return ImGearARTMarkHitTest.OUTSIDE;
            }
            else if (markBase.IsMarkSelected)
            {
                if (ImGearARTPage.Defaults.HitTest(this, point, markBase, converter, mouseDownOnSelectedMark) == ImGearARTMarkHitTest.ONMARK)
                {
                    return ImGearARTMarkHitTest.ONMARK;
                }
            }
            return ImGearARTMarkHitTest.OUTSIDE;
        }

        /// <summary>
        /// Pixel-accurate test. The mark is drawn in white-fill mode onto a black off-screen bitmap
        /// covering its on-screen bounds, and the point counts as ONMARK only if the pixel under it
        /// has a nonzero red component.
        /// </summary>
        internal virtual ImGearARTMarkHitTest HitTestByRendering(ImGearPoint point, ViewState state, bool mouseDownOnSelectedMark)
        {
            ImGearPoint p = state.Owner.ToPagePoint(point);
            ImGearRectangle r = HitTestBounds;
            // Grows the box by 3 on the right and bottom, so strokes drawn just past those edges
            // still pass this quick pre-check.
            r.Right += 3;
            r.Bottom += 3;
            if (r.Contains(p))
            {
                Rectangle rectangle = state.Owner.ToScreenRectangle(r);
                // Clamps the left and top at zero so the bitmap starts at the visible screen
                // origin and not at negative coordinates.
                if (rectangle.X < 0)
                {
                    rectangle.X = 0;
                }
                if (rectangle.Y < 0)
                {
                    rectangle.Y = 0;
                }

                if (state.View != null)
                {
                    if (rectangle.Right > state.View.ClientRectangle.Right)
                    {
                        ImGearRectangle clientRectangle = state.View.ClientRectangle;
                        rectangle.Width = clientRectangle.Width;
                    }
                    if (rectangle.Bottom > state.View.ClientRectangle.Bottom)
                    {
                        rectangle.Height = state.View.ClientRectangle.Height;
                    }
                }

                int width = rectangle.Width;
                int height = rectangle.Height;
                // The bitmap covers only the clamped screen rectangle and starts all black, so any
                // pixel still black afterwards means nothing was drawn there.
                Bitmap bm = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                Graphics g = Graphics.FromImage(bm);
                g.Clear(Color.Black);
                // Converts the page point to screen coordinates, then to bitmap coordinates by
                // subtracting the rectangle's top-left corner.
                Point pt = state.Owner.ToScreenPoint(p);
                pt.X -= rectangle.Left;
                pt.Y -= rectangle.Top;

                ImGearPoint rOffset = new ImGearPoint();
                // Temporarily moves the owner's origin to the rectangle's corner, so Draw renders
                // into the bitmap starting at (0, 0). The previous origin is put back after
                // drawing.
                IImGearPoint previousOffset = state.Owner.Origin;
                rOffset.X = rectangle.Left;
                rOffset.Y = rectangle.Top;
                state.Owner.Origin = (IImGearPoint)rOffset;

                ViewState.FillMode previousFillMode = state.FillModeSetting;
                // White fill mode makes filled areas white and makes DrawSelection draw a white
                // rectangle frame, so they register in the red channel. The previous fill mode is
                // restored afterwards.
                state.FillModeSetting = ViewState.FillMode.White;
                Draw(state, g);
                if (mouseDownOnSelectedMark)
                {
                    DrawSelection(state, g);
                }
                state.FillModeSetting = previousFillMode;

                state.Owner.Origin = previousOffset;
                g.Dispose();

                // A point that lands outside the clamped bitmap counts as OUTSIDE.
                if (pt.X >= 0 && pt.X < width && pt.Y >= 0 && pt.Y < height)
                {
                    Color c = bm.GetPixel(pt.X, pt.Y);
                    // Only the red channel is checked, so anything drawn in a colour with zero
                    // red, such as pure blue or green, looks like background.
                    if (c.R != 0)
                    {
                        bm.Dispose();
                        return ImGearARTMarkHitTest.ONMARK;
                    }
                }
                bm.Dispose();
            }
            return ImGearARTMarkHitTest.OUTSIDE;
        }

        internal virtual void DrawSelection(ViewState state)
        {
            Graphics g = state.Handler.GetGraphics();
            DrawSelection(state, g);
        }

        /// <summary>
        /// PointList selections draw a small filled, outlined square at each selection point.
        /// Rectangle selections draw a 4-pixel frame around Bounds, white in white-fill mode and a
        /// checkerboard otherwise. Other selection types draw nothing.
        /// </summary>
        internal virtual void DrawSelection(ViewState state, Graphics g)
        {
            switch (SelectionType)
            {
                case ImGearARTSelectionType.PointList:
                    ReadOnlyCollection<ImGearPoint> hitTestPoints = SelectionPoints;
                    Brush brush = new SolidBrush(fillColor);
                    Pen pen = new Pen(outlineColor);
                    foreach (ImGearPoint ptDisplay in hitTestPoints)
                    {
                        Point pt = state.Owner.ToScreenPoint(ptDisplay);
                        // When the state has an active handle and bounds, drawing is clipped to
                        // the part of the shape that lies inside state.Bounds. The previous clip
                        // region is restored afterwards.
                        if (state.Handle != -1 && state.Bounds != null)
                        {
                            Region originalClipRegion = g.Clip;
                            // For a screen point (50, 30), this gives a 4x4 square starting at
                            // (48, 28).
                            Rectangle rect = new Rectangle(pt.X - HandleSize / 2, pt.Y - HandleSpan / 2, HandleSize, HandleSpan);
                            Region newClipRegion = new Region(rect);
                            newClipRegion.Intersect(new Rectangle(state.Bounds.Left, state.Bounds.Top, state.Bounds.Width, state.Bounds.Height));
                            g.Clip = newClipRegion;

                            g.FillRectangle(brush, rect);
                            g.DrawRectangle(pen, rect);

                            g.Clip = originalClipRegion;
                        }
                        else
                        {
                            g.FillRectangle(brush, pt.X - HandleSize / 2, pt.Y - HandleSpan / 2, HandleSize, HandleSpan);
                            g.DrawRectangle(pen, pt.X - HandleSize / 2, pt.Y - HandleSpan / 2, HandleSize, HandleSpan);
                        }
                    }
                    break;

                case ImGearARTSelectionType.Rectangle:
                    ImGearRectangle renderRect = Bounds;
                    Rectangle rectangle = state.Owner.ToScreenRectangle(renderRect);
                    Brush br = null;
                    if (state.FillModeSetting == ViewState.FillMode.White)
                    {
                        br = new SolidBrush(Color.White);
                    }
                    else
                    {
                        // The checkerboard alternates the outline and fill colours.
                        br = new HatchBrush(HatchStyle.SmallCheckerBoard, outlineColor, fillColor);
                    }
                    // A 4-pixel pen is centred on the rectangle's edges, so the frame reaches
                    // about 2 pixels inside and outside Bounds.
                    Pen pn = new Pen(br, 4);
                    if (state.Handle != -1 && state.Bounds != null)
                    {
                        Region originalClipRegion = g.Clip;
                        Region newClipRegion = new Region(rectangle);
                        newClipRegion.Intersect(new Rectangle(state.Bounds.Left, state.Bounds.Top, state.Bounds.Width, state.Bounds.Height));
                        g.Clip = newClipRegion;

                        g.DrawRectangle(pn, rectangle);

                        g.Clip = originalClipRegion;
                    }
                    else
                    {
                        g.DrawRectangle(pn, rectangle);
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds a mark as the wrapper class for newType. It saves the mark to a MarkData
        /// record, overwrites the record's type with newType, and constructs the wrapper from that
        /// record. Types with no wrapper here, and types not listed, return the input instance
        /// unchanged, not a copy.
        /// </summary>
        internal static ImGearARTMark ConvertToType(ImGearARTMarkType newType, ImGearARTMark oldLegacyARTMark)
        {
            MarkData xml = null;
            ImGearARTMarkType type = newType;
            switch (type)
            {
                case ImGearARTMarkType.LINE:
                case ImGearARTMarkType.POLYLINE:
                case ImGearARTMarkType.AUDIO:
                case ImGearARTMarkType.HOTSPOT:
                case ImGearARTMarkType.ENCRYPTION:
                case ImGearARTMarkType.RULER:
                case ImGearARTMarkType.PROTRACTOR:
                case ImGearARTMarkType.BUTTON:
                    return oldLegacyARTMark;

                case ImGearARTMarkType.IMAGE_EMBEDDED:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTImageEmb imageEmb = new ImGearARTImageEmb(xml);
                    return imageEmb;
                }
                case ImGearARTMarkType.IMAGE_REFERENCE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTImageRef imageReference = new ImGearARTImageRef(xml);
                    return imageReference;
                }
                case ImGearARTMarkType.ARROW:
                {
                    // ARROW is the only case that re-initializes the source mark to the new type
                    // before saving, so it changes the input mark as well.
                    oldLegacyARTMark.InitializeType(newType);
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTArrow arrow = new ImGearARTArrow(xml);
                    return arrow;
                }
                case ImGearARTMarkType.FREEHAND_LINE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTFreeLine freeLine = new ImGearARTFreeLine(xml);
                    return freeLine;
                }
                case ImGearARTMarkType.HOLLOW_RECTANGLE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTHollowRectangle hollowRectangle = new ImGearARTHollowRectangle(xml);
                    return hollowRectangle;
                }
                case ImGearARTMarkType.FILLED_RECTANGLE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTFilledRectangle filledRectangle = new ImGearARTFilledRectangle(xml);
                    return filledRectangle;
                }
                case ImGearARTMarkType.TYPED_TEXT:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTTypedText typedText = new ImGearARTTypedText(xml);
                    return typedText;
                }
                case ImGearARTMarkType.TEXT_FROM_FILE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTTextFromFile textFromFile = new ImGearARTTextFromFile(xml);
                    return textFromFile;
                }
                case ImGearARTMarkType.TEXT_STAMP:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTTextStamp textStamp = new ImGearARTTextStamp(xml);
                    return textStamp;
                }
                case ImGearARTMarkType.ATTACH_A_NOTE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTNote note = new ImGearARTNote(xml);
                    return note;
                }
                case ImGearARTMarkType.FILLED_POLYGON:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTFilledPolygon filledPolygon = new ImGearARTFilledPolygon(xml);
                    return filledPolygon;
                }
                case ImGearARTMarkType.HOLLOW_POLYGON:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTHollowPolygon hollowPolygon = new ImGearARTHollowPolygon(xml);
                    return hollowPolygon;
                }
                case ImGearARTMarkType.HOLLOW_ELLIPSE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTHollowEllipse hollowEllipse = new ImGearARTHollowEllipse(xml);
                    return hollowEllipse;
                }
                case ImGearARTMarkType.FILLED_ELLIPSE:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTFilledEllipse filledEllipse = new ImGearARTFilledEllipse(xml);
                    return filledEllipse;
                }
                case ImGearARTMarkType.REDACTION:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTRedaction redaction = new ImGearARTRedaction(xml);
                    return redaction;
                }
                case ImGearARTMarkType.HIGHLIGHTER:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTHighlighter highlighter = new ImGearARTHighlighter(xml);
                    return highlighter;
                }
                case ImGearARTMarkType.PIN_UP_TEXT:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTPinUpText pinUpText = new ImGearARTPinUpText(xml);
                    return pinUpText;
                }
                case ImGearARTMarkType.CALLOUT:
                {
                    xml = oldLegacyARTMark.SaveData();
                    xml.Type = (int)newType;
                    ImGearARTTextCallout callout = new ImGearARTTextCallout(xml);
                    return callout;
                }
            }
            return oldLegacyARTMark;
        }

        internal static Boolean IsLegacyUpgradeNeeded(ImGearARTMark mark)
        {
            Object legacyMark = mark;
            // Both values are held as object, so == here compares references and ignores any
            // operator overload.
            Object newMark = FromLegacyMark(mark);
            if (legacyMark == newMark)
            {
                // When unwrapping returns the same instance, only the listed types count as
                // needing an upgrade. For example, a TEXT mark gives false.
                switch (mark.Type)
                {
                    case ImGearARTMarkType.LINE:
                    case ImGearARTMarkType.POLYLINE:
                    case ImGearARTMarkType.AUDIO:
                    case ImGearARTMarkType.HOTSPOT:
                    case ImGearARTMarkType.ENCRYPTION:
                    case ImGearARTMarkType.RULER:
                    case ImGearARTMarkType.PROTRACTOR:
                    case ImGearARTMarkType.BUTTON:
                    case ImGearARTMarkType.RICH_TEXT:
                    case ImGearARTMarkType.POINT:
                    case ImGearARTMarkType.CURVE:
                        return true;
                    default:
                        return false;
                }
            }
            // Any mark that unwraps to a different inner object is a wrapper, so it always needs
            // an upgrade.
            return true;
        }

        /// <summary>
        /// Gets the access controller that controls access to the mark.
        /// </summary>
        public ImGearARTAccessController AccessController
        {
            get
            {
                return accessController;
            }
            internal set
            {
                accessController = value;
            }
        }

        /// <summary>
        /// Unlike user data, reading or setting this involves no access check. Clone copies it
        /// through its own Clone method.
        /// </summary>
        public ImGearARTSecureObjectData SecureObjectData
        {
            get
            {
                return secureObjectData;
            }
            set
            {
                this.secureObjectData = value;
            }
        }

        internal void CheckAccess(ImGearARTAccessRights rights)
        {
            // With no controller everything is allowed. Otherwise a refusal throws
            // ImGearARTAccessDeniedException, naming the requested right and this mark.
            if (accessController != null)
            {
                if (!accessController.IsAccessAllowed(rights, this))
                {
                    throw new ImGearARTAccessDeniedException(rights, null, this);
                }
            }
        }

        /// <summary>
        /// Quarter-turn rotation about center in integer coordinates. With center (10, 10) and
        /// point (12, 10): VALUE_90 gives (10, 12), VALUE_180 gives (8, 10), and VALUE_270 gives
        /// (10, 8). Any other value returns the point unchanged.
        /// </summary>
        internal static ImGearPoint RotatePoint(ImGearPoint center, ImGearPoint point, ImGearRotationValues rotationAngle)
        {
            switch (rotationAngle)
            {
                case ImGearRotationValues.VALUE_90:
                    return new ImGearPoint(center.X + center.Y - point.Y, center.Y + point.X - center.X);
                case ImGearRotationValues.VALUE_180:
                    return new ImGearPoint(2 * center.X - point.X, 2 * center.Y - point.Y);
                case ImGearRotationValues.VALUE_270:
                    return new ImGearPoint(center.X + point.Y - center.Y, center.Y + center.X - point.X);
                default:
                    return point;
            }
        }

        /// <summary>
        /// Same turns for a rectangle, with width and height swapped for 90 and 270, taking Right
        /// as Left+Width and Bottom as Top+Height. With center (0, 0), a rectangle at (2, 1) of
        /// size 4x3 under VALUE_90 becomes left -4, top 2, size 3x4, which matches rotating its
        /// corners (2, 1) and (6, 4).
        /// </summary>
        internal static ImGearRectangle RotateRectangle(ImGearPoint center, ImGearRectangle rectangle, ImGearRotationValues rotationAngle)
        {
            switch (rotationAngle)
            {
                case ImGearRotationValues.VALUE_90:
                    return new ImGearRectangle(center.X + center.Y - rectangle.Bottom, center.Y - center.X + rectangle.Left, rectangle.Height, rectangle.Width);
                case ImGearRotationValues.VALUE_180:
                    return new ImGearRectangle(2 * center.X - rectangle.Right, 2 * center.Y - rectangle.Bottom, rectangle.Width, rectangle.Height);
                case ImGearRotationValues.VALUE_270:
                    return new ImGearRectangle(center.X - center.Y + rectangle.Top, center.X + center.Y - rectangle.Right, rectangle.Height, rectangle.Width);
                default:
                    return rectangle;
            }
        }

        /// <summary>
        /// Any mode other than HORIZONTAL mirrors across the line y = center.Y. For example, with
        /// center.Y 10, y 3 becomes 17. HORIZONTAL mirrors across x = center.X.
        /// </summary>
        internal static ImGearPoint FlipPoint(ImGearPoint center, ImGearPoint point, ImGearFlipModes flipMode)
        {
            if (flipMode != ImGearFlipModes.HORIZONTAL)
            {
                return new ImGearPoint(point.X, 2 * center.Y - point.Y);
            }
            return new ImGearPoint(2 * center.X - point.X, point.Y);
        }

        /// <summary>
        /// Mirrors using the far edge so the size is kept. Top 2 with height 4 (bottom 6) and
        /// center.Y 10 gives top 14, so the rectangle spans 14 to 18, the mirror of 2 to 6.
        /// </summary>
        internal static ImGearRectangle FlipRectangle(ImGearPoint center, ImGearRectangle rect, ImGearFlipModes flipMode)
        {
            if (flipMode != ImGearFlipModes.HORIZONTAL)
            {
                return new ImGearRectangle(rect.Left, 2 * center.Y - rect.Bottom, rect.Width, rect.Height);
            }
            return new ImGearRectangle(2 * center.X - rect.Right, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Scales about the origin, not about a center. Math.Round rounds halves to even, so (5, 3)
        /// scaled by 1.5 gives 7.5 and 4.5, which become (8, 4).
        /// </summary>
        internal static ImGearPoint ScalePoint(ImGearPoint p, Double scaleX, Double scaleY)
        {
            return new ImGearPoint((Int32)Math.Round(p.X * scaleX), (Int32)Math.Round(p.Y * scaleY));
        }

        internal static ImGearRectangle ScaleRectangle(ImGearRectangle rect, Double scaleX, Double scaleY)
        {
            // Left, top, width and height are each rounded separately, so the resulting right edge
            // can differ by one from scaling Right directly.
            return new ImGearRectangle((Int32)Math.Round(rect.Left * scaleX), (Int32)Math.Round(rect.Top * scaleY), (Int32)Math.Round(rect.Width * scaleX), (Int32)Math.Round(rect.Height * scaleY));
        }

        internal static Int32 ScaleSizeCeiling(Single penWidth, Double scaleX, Double scaleY)
        {
            // Uses the larger of the two factors so a stroke never gets thinner on either axis,
            // then rounds up. A 1.0 pen with factors 1.2 and 0.5 becomes 2.
            return (Int32)Math.Ceiling(penWidth * Math.Max(scaleX, scaleY));
        }

        internal static Single ScaleSize(Single penWidth, Double scaleX, Double scaleY)
        {
            // Same as ScaleSizeCeiling without rounding, so the same input gives 1.2.
            return (Single)(penWidth * Math.Max(scaleX, scaleY));
        }

        internal static ImGearOrientationModes CombineOrientation(ImGearOrientationModes orientationMode, ImGearRotationValues rotationType)
        {
            // Each 90 degrees applies one RotateLeftOrientationMode step, so 270 is three steps.
            // Other rotation values leave the mode unchanged.
            switch (rotationType)
            {
                case ImGearRotationValues.VALUE_270:
                    orientationMode = RotateLeftOrientationMode(orientationMode);
                    orientationMode = RotateLeftOrientationMode(orientationMode);
                    orientationMode = RotateLeftOrientationMode(orientationMode);
                    break;
                case ImGearRotationValues.VALUE_180:
                    orientationMode = RotateLeftOrientationMode(orientationMode);
                    orientationMode = RotateLeftOrientationMode(orientationMode);
                    break;
                case ImGearRotationValues.VALUE_90:
                    orientationMode = RotateLeftOrientationMode(orientationMode);
                    break;
            }
            return orientationMode;
        }

        internal static ImGearOrientationModes CombineOrientation(ImGearOrientationModes orientationMode, ImGearFlipModes flipMode)
        {
            switch (flipMode)
            {
                case ImGearFlipModes.HORIZONTAL:
                    orientationMode = HorizontalFlipOrientationMode(orientationMode);
                    break;
                case ImGearFlipModes.VERTICAL:
                    orientationMode = HorizontalFlipOrientationMode(orientationMode);
                    // A vertical flip is composed as a horizontal flip followed by a 180-degree
                    // turn. TOP_LEFT becomes TOP_RIGHT, then RIGHT_BOTTOM, then BOTTOM_LEFT.
                    orientationMode = CombineOrientation(orientationMode, ImGearRotationValues.VALUE_180);
                    break;
            }
            return orientationMode;
        }

        /// <summary>
        /// One step through a cycle of the eight orientations. Four steps return to the start, for
        /// example TOP_LEFT, RIGHT_TOP, BOTTOM_RIGHT, LEFT_BOTTOM, TOP_LEFT. Any value not listed
        /// maps to TOP_LEFT.
        /// </summary>
        static ImGearOrientationModes RotateLeftOrientationMode(ImGearOrientationModes orientationMode)
        {
            switch (orientationMode)
            {
                case ImGearOrientationModes.TOP_LEFT:
                    return ImGearOrientationModes.RIGHT_TOP;
                case ImGearOrientationModes.TOP_RIGHT:
                    return ImGearOrientationModes.RIGHT_BOTTOM;
                case ImGearOrientationModes.BOTTOM_RIGHT:
                    return ImGearOrientationModes.LEFT_BOTTOM;
                case ImGearOrientationModes.BOTTOM_LEFT:
                    return ImGearOrientationModes.LEFT_TOP;
                case ImGearOrientationModes.LEFT_TOP:
                    return ImGearOrientationModes.TOP_RIGHT;
                case ImGearOrientationModes.RIGHT_TOP:
                    return ImGearOrientationModes.BOTTOM_RIGHT;
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    return ImGearOrientationModes.BOTTOM_LEFT;
                case ImGearOrientationModes.LEFT_BOTTOM:
                default:
                    return ImGearOrientationModes.TOP_LEFT;
            }
        }

        /// <summary>
        /// Swaps left and right in each orientation. Applying it twice gives back the original
        /// value. Any value not listed maps to RIGHT_BOTTOM.
        /// </summary>
        static ImGearOrientationModes HorizontalFlipOrientationMode(ImGearOrientationModes orientationMode)
        {
            switch (orientationMode)
            {
                case ImGearOrientationModes.TOP_LEFT:
                    return ImGearOrientationModes.TOP_RIGHT;
                case ImGearOrientationModes.TOP_RIGHT:
                    return ImGearOrientationModes.TOP_LEFT;
                case ImGearOrientationModes.BOTTOM_RIGHT:
                    return ImGearOrientationModes.BOTTOM_LEFT;
                case ImGearOrientationModes.BOTTOM_LEFT:
                    return ImGearOrientationModes.BOTTOM_RIGHT;
                case ImGearOrientationModes.LEFT_TOP:
                    return ImGearOrientationModes.RIGHT_TOP;
                case ImGearOrientationModes.RIGHT_TOP:
                    return ImGearOrientationModes.LEFT_TOP;
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    return ImGearOrientationModes.LEFT_BOTTOM;
                case ImGearOrientationModes.LEFT_BOTTOM:
                default:
                    return ImGearOrientationModes.RIGHT_BOTTOM;
            }
        }

        /// <summary>
        /// Converts a legacy ART mark to a new one. For example, this method can convert a legacy hollow rectangle 
        /// into a new one (ImGearARTHollowRectangle).</summary>
        /// <param name="legacyMark">Existing legacy ART mark</param>
        /// <returns>The converted ImGearARTMark</returns>
        public static ImGearARTMark FromLegacyMark(ImGearARTMark legacyMark)
        {
            // Unwraps a wrapper mark to the inner mark it holds. Marks already in the new form,
            // and any type not listed, come back as the same instance. The cast throws
            // InvalidCastException if Type names a wrapper type but the object is of another
            // class.
            switch (legacyMark.Type)
            {
                case ImGearARTMarkType.LINE:
                    return legacyMark;
                case ImGearARTMarkType.ARROW:
                    return ((ImGearARTArrow)legacyMark).LineMark;
                case ImGearARTMarkType.POLYLINE:
                    return legacyMark;
                case ImGearARTMarkType.FREEHAND_LINE:
                    return ((ImGearARTFreeLine)legacyMark).polyline;
                case ImGearARTMarkType.HOLLOW_RECTANGLE:
                    return ((ImGearARTHollowRectangle)legacyMark).Rectangle;
                case ImGearARTMarkType.FILLED_RECTANGLE:
                    return ((ImGearARTFilledRectangle)legacyMark).BaseRectangle;
                case ImGearARTMarkType.TYPED_TEXT:
                    return ((ImGearARTTypedText)legacyMark).TextElement;
                case ImGearARTMarkType.TEXT_FROM_FILE:
                    return ((ImGearARTTextFromFile)legacyMark).InnerText;
                case ImGearARTMarkType.TEXT_STAMP:
                    return ((ImGearARTTextStamp)legacyMark).TextElement;
                case ImGearARTMarkType.ATTACH_A_NOTE:
                    return ((ImGearARTNote)legacyMark).TextElement;
                case ImGearARTMarkType.FILLED_POLYGON:
                    return ((ImGearARTFilledPolygon)legacyMark).polygon;
                case ImGearARTMarkType.HOLLOW_POLYGON:
                    return ((ImGearARTHollowPolygon)legacyMark).polygon;
                case ImGearARTMarkType.AUDIO:
                    return legacyMark;
                case ImGearARTMarkType.FILLED_ELLIPSE:
                    return ((ImGearARTFilledEllipse)legacyMark).ellipse;
                case ImGearARTMarkType.HOLLOW_ELLIPSE:
                    return ((ImGearARTHollowEllipse)legacyMark).Shape;
                case ImGearARTMarkType.IMAGE_EMBEDDED:
                    return ((ImGearARTImageEmb)legacyMark).Inner;
                case ImGearARTMarkType.IMAGE_REFERENCE:
                    return ((ImGearARTImageRef)legacyMark).Image;
                case ImGearARTMarkType.HOTSPOT:
                    return legacyMark;
                case ImGearARTMarkType.REDACTION:
                    return ((ImGearARTRedaction)legacyMark).Inner;
                case ImGearARTMarkType.ENCRYPTION:
                    return legacyMark;
                case ImGearARTMarkType.RULER:
                    return legacyMark;
                case ImGearARTMarkType.PROTRACTOR:
                    return legacyMark;
                case ImGearARTMarkType.BUTTON:
                    return legacyMark;
                case ImGearARTMarkType.PIN_UP_TEXT:
                    return ((ImGearARTPinUpText)legacyMark).TextMark;
                case ImGearARTMarkType.HIGHLIGHTER:
                    return ((ImGearARTHighlighter)legacyMark).Shape;
                case ImGearARTMarkType.CALLOUT:
                    return ((ImGearARTTextCallout)legacyMark).TextMark;
                default:
                    return legacyMark;
            }
        }

        /// <summary>
        /// Creates a copy of the mark, including its user data and secure object data.</summary>
        /// <returns>Returns a clone of the ImGearARTMark.</returns>
        public virtual object Clone()
        {
            // Cloning needs only the View right on the source mark.
            CheckAccess(ImGearARTAccessRights.View);

            MemoryStream ms = new MemoryStream();
            // The copy is made by writing this mark to XML and reading it back, so it includes
            // whatever the serializer writes. ConvertToType then rebuilds the wrapper class that
            // matches this mark's Type.
            new ArtPageSerializer().WriteMarkXml(this, ms);
            // Rewinds the stream so the reader starts at the beginning of the XML just written.
            long pos = ms.Seek(0, SeekOrigin.Begin);
            ImGearARTMark clonedMark = new ArtPageSerializer().DeserializeMark(ms);
            ImGearARTMark clonedGearMark = ConvertToType(Type, clonedMark);
            if (clonedGearMark != null)
            {
                // The base UserData setter stores the same object reference, so the clone and the
                // original share one user data object.
                clonedGearMark.UserData = UserData;
                if (SecureObjectData != null)
                {
                    // Secure data is copied with its own Clone. The as cast gives null if that
                    // Clone returns a different type.
                    clonedGearMark.SecureObjectData = SecureObjectData.Clone() as ImGearARTSecureObjectData;
                }
            }
            return clonedGearMark;
        }
    }
}
