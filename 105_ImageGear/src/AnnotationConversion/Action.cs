namespace AnnotationConversion
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Xml.Serialization;
    using ImageGear;
    using ImageGear.ART;
    using ImageGear.Core;
    using ImageGear.ART.XML;

    /// <summary>
    /// Base class for some actions.
    /// </summary>
    abstract class HistoryAction
    {
        long m_pos = 0;
        long m_length = 0;
        string m_recordGUID = null;

        /// <summary>
        /// Virtual constructor. Part of "Virtual construction" idiom
        /// </summary>
        abstract protected HistoryAction CreateEmpty();
        
        /// <summary>
        /// Serializes object to stream
        /// </summary>
        abstract internal void Serialize(Stream s);
        
        /// <summary>
        /// Deserializes object from stream
        /// </summary>
        abstract internal void Deserialize(Stream s);
        
        /// <summary>
        /// Perform undo command on page
        /// </summary>
        abstract internal bool Undo(ImGearARTPage page);
        
        /// <summary>
        /// Perform redo command on page
        /// </summary>
        abstract internal bool Redo(ImGearARTPage page);
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        protected HistoryAction() {}
        
        /// <summary>
        /// Returns objects position in stream.
        /// </summary>
        internal long StreamPosition
        {
            get
            {
                return m_pos;
            }
            set
            {
                m_pos = value;
            }
        }

        /// <summary>
        /// Returns objects length in stream.
        /// </summary>
        internal long StreamLength
        {
            get
            {
                return m_length;
            }
            set
            {
                m_length = value;
            }
        }

        /// <summary>
        /// Returns globaly unique action id.
        /// </summary>
        internal string RecordGUID
        {
            get
            {
                return m_recordGUID;
            }
            set
            {
                m_recordGUID = value;
            }
        }
        
        /// <summary>
        /// "Virtual construction" implementation
        /// </summary>
        internal HistoryAction Create(string guid, long pos, long length)
        {
            HistoryAction instance = CreateEmpty();
            instance.RecordGUID = guid;
            instance.StreamPosition = pos;
            instance.StreamLength = length;
            return instance;
        }

        /// <summary>
        /// Converts serializable value to .NET value.
        /// </summary>
        protected object ConvertToXmlCompatible(object obj)
        {
            if (obj is ImGearARTXMLpoint) return ArtPageConverter.PointFromXml((ImGearARTXMLpoint)obj);
            if (obj is ImGearARTXMLpin) return ArtPageConverter.PinFromXml((ImGearARTXMLpin)obj);
            if (obj is ImGearARTXMLline) return ArtPageConverter.BorderFromXml((ImGearARTXMLline)obj);
            if (obj is ImGearARTXMLrect) return ArtPageConverter.RectangleFromXml((ImGearARTXMLrect)obj);
            if (obj is ImGearARTXMLcallout) return ArtPageConverter.CalloutFromXml((ImGearARTXMLcallout)obj);
            if (obj is ImGearARTXMLrgb) return ArtPageConverter.RgbQuadFromXml((ImGearARTXMLrgb)obj);
            if (obj is ImGearARTXMLthickness) return new ImGearARTThickness(((ImGearARTXMLthickness)obj).Left, ((ImGearARTXMLthickness)obj).Top, ((ImGearARTXMLthickness)obj).Right, ((ImGearARTXMLthickness)obj).Bottom);
            if (obj is ImGearARTXMLresolution) return ArtPageConverter.ResolutionFromXml((ImGearARTXMLresolution)obj);
            return obj;
        }

        /// <summary>
        /// Converts .NET value to serializable value.
        /// </summary>
        protected object ConvertToXml(object obj)
        {
            if (obj is IImGearPoint) return ArtPageConverter.XmlPointFromPoint((IImGearPoint)obj);
            if (obj is ImGearARTPin) return ArtPageConverter.CreateXmlPinAligned((int)((ImGearARTPin)obj).Alignment, ((ImGearARTPin)obj).Color);
            if (obj is ImGearARTBorder) return ArtPageConverter.XmlLineFromBorder((ImGearARTBorder)obj);
            if (obj is IImGearRectangle) return ArtPageConverter.XmlRectFromRectangle((IImGearRectangle)obj);
            if (obj is ImGearARTCallout) return ArtPageConverter.CreateXmlCallout((int)((ImGearARTCallout)obj).Type, ((ImGearARTCallout)obj).X, ((ImGearARTCallout)obj).Y);
            if (obj is IImGearRGBQuad) return ArtPageConverter.XmlRgbFromQuad((IImGearRGBQuad)obj);
            if (obj is ImGearARTThickness)
            {
                ImGearARTThickness thickness = (ImGearARTThickness)obj;
                ImGearARTXMLthickness val = new ImGearARTXMLthickness();
                val.Left = thickness.Left;
                val.Top = thickness.Top;
                val.Right = thickness.Right;
                val.Bottom = thickness.Bottom;
                return val;
            }
            if (obj is ImGearResolution) return ArtPageConverter.XmlResolutionFromResolution((ImGearResolution)obj);
            return obj;
        }
    }

    /// <summary>
    /// Add operation class.
    /// </summary>
    class AddMarkAction : HistoryAction
    {
        int m_markid;
        string m_groupname;
        MarkEntry m_markObject;

        /// <summary>
        /// Default constructor. For internal needs
        /// </summary>
        internal AddMarkAction() {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guid">RecordGUID value.</param>
        /// <param name="mark">Mark object.</param>
        /// <param name="group">Groupname value.</param>
        internal AddMarkAction(string guid, MarkEntry mark, string group)
        {
            RecordGUID = guid;
            m_markid = mark.Id;
            m_groupname = group;
            m_markObject = mark;
        }

        /// <summary>
        /// Virtual constructor for "virtual construction idiom".
        /// </summary>
        protected override HistoryAction CreateEmpty()
        {
            return new AddMarkAction();
        }

        /// <summary>
        /// Serialize data to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Serialize(Stream stream)
        {
            //  Serialize
            ImGearARTHistoryAddMarkActionXML item = new ImGearARTHistoryAddMarkActionXML();

            item.MarkID = m_markid;
            item.GroupName = m_groupname;
            item.RecordGUID = this.RecordGUID;
            item.MarkObj = ArtPageConverter.MarkObjectXmlFromEntry(m_markObject);

            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryAddMarkActionXML));
            ser.Serialize(stream, item);
        }

        /// <summary>
        /// Deserialize data from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Deserialize(Stream stream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryAddMarkActionXML));

            ImGearARTHistoryAddMarkActionXML item = (ImGearARTHistoryAddMarkActionXML)ser.Deserialize(stream);
            m_markid = item.MarkID;
            m_groupname = item.GroupName;
            RecordGUID = item.RecordGUID;
            m_markObject = new ArtPageConverter().MarkFromXml(item.MarkObj);
        }

        /// <summary>
        /// Undo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Undo(ImGearARTPage page)
        {
            page.MarkRemove(m_markObject.Id);
            return true;
        }

        /// <summary>
        /// Redo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Redo(ImGearARTPage page)
        {
            // In stream mode m_markObject was just rebuilt from XML, so it can be added directly.
            if (page.History.Stream != null)
            {
                int id = page.AddToGroupByName(m_markObject, m_groupname);
            }
            else
            {
                // In memory the stored snapshot is cloned again, so repeated undo/redo cycles
                // never hand the same object to the page twice.
                page.AddToGroupByName(new MarkEntry((ImGearARTMark)m_markObject.Mark.Clone(), m_markObject.CoordinatesType, m_markObject.Id), m_groupname);
            }
            return true;
        }
    }

    /// <summary>
    /// Remove operation class.
    /// </summary>
    class RemoveMarkAction : HistoryAction
    {
        int m_markid;
        string m_groupname;
        MarkEntry m_markObject;

        /// <summary>
        /// Default constructor. For internal needs
        /// </summary>
        internal RemoveMarkAction() {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guid">RecordGUID value.</param>
        /// <param name="mark">Mark object.</param>
        /// <param name="group">Groupname value.</param>
        internal RemoveMarkAction(string guid, MarkEntry mark, string group)
        {
            RecordGUID = guid;
            m_markid = mark.Id;
            m_groupname = group;
            m_markObject = mark;
        }

        /// <summary>
        /// Virtual constructor for "virtual construction idiom".
        /// </summary>
        protected override HistoryAction CreateEmpty()
        {
            return new RemoveMarkAction();
        }

        /// <summary>
        /// Serialize data to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Serialize(Stream stream)
        {
            //  Serialize
            ImGearARTHistoryRemoveMarkActionXML item = new ImGearARTHistoryRemoveMarkActionXML();

            item.MarkID = m_markid;
            item.GroupName = m_groupname;
            item.RecordGUID = this.RecordGUID;
            item.MarkObj = ArtPageConverter.MarkObjectXmlFromEntry(m_markObject);

            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryRemoveMarkActionXML));
            ser.Serialize(stream, item);
        }

        /// <summary>
        /// Deserialize data from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Deserialize(Stream stream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryRemoveMarkActionXML));

            ImGearARTHistoryRemoveMarkActionXML item = (ImGearARTHistoryRemoveMarkActionXML)ser.Deserialize(stream);
            m_markid = item.MarkID;
            m_groupname = item.GroupName;
            RecordGUID = item.RecordGUID;
            m_markObject = new ArtPageConverter().MarkFromXml(item.MarkObj);
        }

        /// <summary>
        /// Undo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Undo(ImGearARTPage page)
        {
            // Same cloning rule as AddMarkAction.Redo: a stream-loaded entry is used directly, and
            // an in-memory snapshot is cloned.
            if (page.History.Stream != null)
            {
                int id = page.AddToGroupByName(m_markObject, m_groupname);
            }
            else
            {
                page.AddToGroupByName(new MarkEntry((ImGearARTMark)m_markObject.Mark.Clone(), m_markObject.CoordinatesType, m_markObject.Id), m_groupname);
            }
            return true;
        }

        /// <summary>
        /// Redo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Redo(ImGearARTPage page)
        {
            page.MarkRemove(m_markObject.Id);
            return true;
        }
    }

    /// <summary>
    /// Mark property change operation class.
    /// </summary>
    class ChangeMarkAction : HistoryAction
    {
        /// <summary>
        /// Default constructor. For internal needs.
        /// </summary>
        internal ChangeMarkAction() {}

        int m_markid;
        string m_propertyName; 
        object m_value;
        object m_newvalue;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="guid">RecordGUID value.</param>
        /// <param name="mark">Mark object.</param>
        /// <param name="name">Mark property name.</param>
        /// <param name="value">Previous property value.</param>
        /// <param name="newValue">Tracked property value.</param>
        internal ChangeMarkAction(string guid, ImGearARTMark mark, string name, object value, object newValue)
        {
            RecordGUID = guid;
            m_markid = mark.Id;
            m_propertyName = name;
            m_value = value;
            m_newvalue = newValue;
        }

        /// <summary>
        /// Virtual constructor for "virtual construction idiom".
        /// </summary>
        protected override HistoryAction CreateEmpty()
        {
            return new ChangeMarkAction();
        }

        /// <summary>
        /// Serialize data to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Serialize(Stream stream)
        {
            //  Serialize
            ImGearARTHistoryChangeMarkActionXML item = new ImGearARTHistoryChangeMarkActionXML();

            item.MarkID = m_markid;
            item.RecordGUID = this.RecordGUID;
            item.PropertyName = m_propertyName;
            item.NewValue = new ImGearARTPropertyXML();
            item.OldValue = new ImGearARTPropertyXML();
            // This property is saved through the mark's own string serialization. Deserialize must
            // test the same name to read it back as a string.
            if (m_propertyName == StringTable.GetString(1))
            {
                item.NewValue.Item = ImGearARTMark.SerializeObject(m_newvalue);
                item.OldValue.Item = ImGearARTMark.SerializeObject(m_value);
            }
            else
            {
                // Enum values are stored as their int value. They come back from XML as plain
                // ints, and SetValue then receives an int instead of the enum.
                item.NewValue.Item = m_newvalue is Enum ? (int)m_newvalue : ConvertToXml(m_newvalue);
                item.OldValue.Item = m_value is Enum ? (int)m_value : ConvertToXml(m_value);
            }

            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryChangeMarkActionXML));
            ser.Serialize(stream, item);
        }

        /// <summary>
        /// Deserialize data from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Deserialize(Stream stream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryChangeMarkActionXML));

            ImGearARTHistoryChangeMarkActionXML item = (ImGearARTHistoryChangeMarkActionXML)ser.Deserialize(stream);
            m_markid = item.MarkID;
            RecordGUID = item.RecordGUID;
            m_propertyName = item.PropertyName;
            if (m_propertyName == StringTable.GetString(1))
            {
                m_newvalue = ImGearARTMark.DeserializeObject((string)item.NewValue.Item);
                m_value = ImGearARTMark.DeserializeObject((string)item.OldValue.Item);
            }
            else
            {
                m_newvalue = ConvertToXmlCompatible(item.NewValue.Item);
                m_value = ConvertToXmlCompatible(item.OldValue.Item);
            }
        }

        /// <summary>
        /// Undo the last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Undo(ImGearARTPage page)
        {
            // A missing mark makes the action return false. The history index still moves, because
            // Undo and Redo ignore the result.
            ImGearARTMark mark = page.MarkGet(m_markid);
            if (mark == null)
                return false;

            // Custom marks take the value as a string through a one-entry user-data dictionary. A
            // null value becomes an empty string.
            if (mark is ImGearARTCustomMark)
            {
                mark.userDataAttributes = new Dictionary<string, string>();
                mark.userDataAttributes.Add(m_propertyName, m_value != null ? m_value.ToString() : "");
                ((ImGearARTCustomMark)mark).LoadPropertiesFromUserData();
            }
            else
            {
                //Property name may be a dotted path, e.g. 'Background.Style'
                object ob = mark;
                Type type = mark.GetType();
                // For example, 'Background.Style' reads Background from the mark and then sets
                // Style on that object. Any unknown name returns false and leaves the mark
                // unchanged.
                string[] names = m_propertyName.Split('.');

                for (int i = 0; i < names.Length; i++)
                {
                    //obtain current property
                    System.Reflection.PropertyInfo prop = type.GetProperty(names[i]);
                    if (prop == null)
                        return false;
                    //'go deep' if it is not the last item in array
                    if (i < names.Length - 1)
                    {
                        ob = prop.GetValue(ob, null);
                        type = prop.PropertyType;
                        continue;
                    }
                    // Only the last path segment is assigned. Earlier segments are only read.
                    prop.SetValue(ob, m_value, null);
                }                
            }

            return true;
        }

        /// <summary>
        /// Redo the last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Redo(ImGearARTPage page)
        {
            ImGearARTMark mark = page.MarkGet(m_markid);
            if (mark == null)
                return false;

            if (mark is ImGearARTCustomMark)
            {
                mark.userDataAttributes = new Dictionary<string, string>();
                mark.userDataAttributes.Add(m_propertyName, m_newvalue != null ? m_newvalue.ToString() : "");
                ((ImGearARTCustomMark)mark).LoadPropertiesFromUserData();
            }
            else
            {
                //Property name may be a dotted path, e.g. 'Background.Style'
                object ob = mark;
                Type type = mark.GetType();
                string[] names = m_propertyName.Split('.');

                for (int i = 0; i < names.Length; i++)
                {
                    //obtain current property
                    System.Reflection.PropertyInfo prop = type.GetProperty(names[i]);
                    if (prop == null)
                        return false;
                    //'go deep' if it is not the last item in array
                    if (i < names.Length - 1)
                    {
                        ob = prop.GetValue(ob, null);
                        type = prop.PropertyType;
                        continue;
                    }
                    prop.SetValue(ob, m_newvalue, null);
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Move operation class.
    /// </summary>
    class MoveMarkAction : HistoryAction
    {
        int m_id;
        int m_deltaX;
        int m_deltaY;

        /// <summary>
        /// Default constructor. For internal needs.
        /// </summary>
        internal MoveMarkAction() {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guid">RecordGUID value.</param>
        /// <param name="mark">Tracked mark.</param>
        /// <param name="deltaX">The mark offset in x axe.</param>
        /// <param name="deltaY">The mark offset in y axe.</param>
        internal MoveMarkAction(string guid, ImGearARTMark mark, int deltaX, int deltaY)
        {
            RecordGUID = guid;
            m_id = mark.Id;
            m_deltaX = deltaX;
            m_deltaY = deltaY;
        }

        /// <summary>
        /// Virtual constructor for "virtual construction idiom".
        /// </summary>
        protected override HistoryAction CreateEmpty()
        {
            return new MoveMarkAction();
        }

        /// <summary>
        /// Serialize data to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Serialize(Stream stream)
        {
            //  Serialize
            ImGearARTHistoryMoveMarkActionXML item = new ImGearARTHistoryMoveMarkActionXML();

            item.MarkID = m_id;
            item.OffsetX = m_deltaX;
            item.OffsetY = m_deltaY;
            item.RecordGUID = this.RecordGUID;

            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryMoveMarkActionXML));
            ser.Serialize(stream, item);
        }

        /// <summary>
        /// Deserialize data from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Deserialize(Stream stream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryMoveMarkActionXML));

            ImGearARTHistoryMoveMarkActionXML item = (ImGearARTHistoryMoveMarkActionXML)ser.Deserialize(stream);
            m_id = item.MarkID;
            m_deltaX = item.OffsetX;
            m_deltaY = item.OffsetY;
            RecordGUID = item.RecordGUID;
        }

        /// <summary>
        /// Undo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Undo(ImGearARTPage page)
        {
            ImGearARTMark mark = page.MarkGet(m_id);
            if (mark == null)
                return false;

            // Undo applies the recorded offset in the opposite direction, so the deltas must be
            // those of the original move.
            mark.Move(-m_deltaX, -m_deltaY);
            return true;
        }

        /// <summary>
        /// Redo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Redo(ImGearARTPage page)
        {
            ImGearARTMark mark = page.MarkGet(m_id);
            if (mark == null)
                return false;

            mark.Move(m_deltaX, m_deltaY);
            return true;
        }
    }

    /// <summary>
    /// Rotate operation class.
    /// </summary>
    class RotateMarkAction : HistoryAction
    {
        int m_id;
        ImGearPoint m_center;
        ImGearRotationValues m_value;

        /// <summary>
        /// Default constructor. For internal needs.
        /// </summary>
        internal RotateMarkAction() {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guid">RecordGUID value.</param>
        /// <param name="mark">Tracked mark.</param>
        /// <param name="center">The rotation center.</param>
        /// <param name="value">The rotation angle.</param>
        internal RotateMarkAction(string guid, ImGearARTMark mark, ImGearPoint center, ImGearRotationValues value)
        {
            RecordGUID = guid;
            m_id = mark.Id;
            m_center = center;
            m_value = value;
        }

        /// <summary>
        /// Virtual constructor for "virtual construction idiom".
        /// </summary>
        protected override HistoryAction CreateEmpty()
        {
            return new RotateMarkAction();
        }

        /// <summary>
        /// Serialize data to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Serialize(Stream stream)
        {
            //  Serialize
            ImGearARTHistoryRotateMarkActionXML item = new ImGearARTHistoryRotateMarkActionXML();

            item.MarkID = m_id;
            item.RecordGUID = this.RecordGUID;
            item.Center = ArtPageConverter.XmlPointFromPoint(m_center);
            item.RotationAngle = (int)m_value;

            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryRotateMarkActionXML));
            ser.Serialize(stream, item);
        }

        /// <summary>
        /// Deserialize data from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Deserialize(Stream stream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryRotateMarkActionXML));

            ImGearARTHistoryRotateMarkActionXML item = (ImGearARTHistoryRotateMarkActionXML)ser.Deserialize(stream);
            m_id = item.MarkID;
            RecordGUID = item.RecordGUID;
            m_center = ArtPageConverter.PointFromXml(item.Center);
            m_value = (ImGearRotationValues)item.RotationAngle;
        }

        /// <summary>
        /// Undo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Undo(ImGearARTPage page)
        {
            ImGearARTMark mark = page.MarkGet(m_id);
            if (mark == null)
                return false;

            // Each rotation is undone by the complementary one: 90 by 270, 180 by 180, and 270 by
            // 90. Any other value leaves the mark unchanged but still returns true.
            switch(m_value)
            {
                case ImGearRotationValues.VALUE_90: mark.Rotate(m_center, ImGearRotationValues.VALUE_270); break;
                case ImGearRotationValues.VALUE_180: mark.Rotate(m_center, ImGearRotationValues.VALUE_180); break;
                case ImGearRotationValues.VALUE_270: mark.Rotate(m_center, ImGearRotationValues.VALUE_90); break;
            }
            return true;
        }

        /// <summary>
        /// Redo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Redo(ImGearARTPage page)
        {
            ImGearARTMark mark = page.MarkGet(m_id);
            if (mark == null)
                return false;

            mark.Rotate(m_center, m_value);
            return true;
        }
    }

    /// <summary>
    /// Flip operation class.
    /// </summary>
    class FlipMarkAction : HistoryAction
    {
        int m_id;
        ImGearPoint m_center;
        ImGearFlipModes m_value;

        /// <summary>
        /// Default constructor. For internal needs.
        /// </summary>
        internal FlipMarkAction() {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guid">RecordGUID value.</param>
        /// <param name="mark">Tracked mark.</param>
        /// <param name="center">The flipping center.</param>
        /// <param name="value">The flip mode.</param>
        internal FlipMarkAction(string guid, ImGearARTMark mark, ImGearPoint center, ImGearFlipModes value)
        {
            RecordGUID = guid;
            m_id = mark.Id;
            m_center = center;
            m_value = value;
        }

        /// <summary>
        /// Virtual constructor for "virtual construction idiom".
        /// </summary>
        protected override HistoryAction CreateEmpty()
        {
            return new FlipMarkAction();
        }

        /// <summary>
        /// Serialize data to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Serialize(Stream stream)
        {
            //  Serialize
            ImGearARTHistoryFlipMarkActionXML item = new ImGearARTHistoryFlipMarkActionXML();

            item.MarkID = m_id;
            item.RecordGUID = this.RecordGUID;
            item.Center = ArtPageConverter.XmlPointFromPoint(m_center);
            item.FlipMode = (int)m_value;

            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryFlipMarkActionXML));
            ser.Serialize(stream, item);
        }

        /// <summary>
        /// Deserialize data from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Deserialize(Stream stream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistoryFlipMarkActionXML));

            ImGearARTHistoryFlipMarkActionXML item = (ImGearARTHistoryFlipMarkActionXML)ser.Deserialize(stream);
            m_id = item.MarkID;
            RecordGUID = item.RecordGUID;
            m_center = ArtPageConverter.PointFromXml(item.Center);
            m_value = (ImGearFlipModes)item.FlipMode;
        }

        /// <summary>
        /// Undo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Undo(ImGearARTPage page)
        {
            ImGearARTMark mark = page.MarkGet(m_id);
            if (mark == null)
                return false;

            // Undo repeats the same flip about the same center, relying on a flip being its own
            // inverse.
            mark.Flip(m_center, m_value);
            return true;
        }

        /// <summary>
        /// Redo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Redo(ImGearARTPage page)
        {
            ImGearARTMark mark = page.MarkGet(m_id);
            if (mark == null)
                return false;

            mark.Flip(m_center, m_value);
            return true;
        }
    }

    /// <summary>
    /// Marks selection change operation class.
    /// </summary>
    class SelectMarkAction : HistoryAction
    {
        int m_id;
        bool m_bSelect;

        /// <summary>
        /// Default constructor. For internal needs.
        /// </summary>
        internal SelectMarkAction() {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guid">RecordGUID value.</param>
        /// <param name="mark">Mark object.</param>
        internal SelectMarkAction(string guid, MarkEntry mark)
        {
            RecordGUID = guid;
            m_id = mark.Id;
            // Records the selection state after the change. Undo sets the opposite state, so this
            // works only for a real toggle.
            m_bSelect = mark.Selected;
        }

        /// <summary>
        /// Virtual constructor for "virtual construction idiom".
        /// </summary>
        protected override HistoryAction CreateEmpty()
        {
            return new SelectMarkAction();
        }

        /// <summary>
        /// Serialize data to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Serialize(Stream stream)
        {
            //  Serialize
            ImGearARTHistorySelectMarkActionXML item = new ImGearARTHistorySelectMarkActionXML();

            item.MarkID = m_id;
            item.IsSelected = m_bSelect;
            item.RecordGUID = this.RecordGUID;

            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistorySelectMarkActionXML));
            ser.Serialize(stream, item);
        }

        /// <summary>
        /// Deserialize data from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        internal override void Deserialize(Stream stream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ImGearARTHistorySelectMarkActionXML));

            ImGearARTHistorySelectMarkActionXML item = (ImGearARTHistorySelectMarkActionXML)ser.Deserialize(stream);
            m_id = item.MarkID;
            m_bSelect = item.IsSelected;
            RecordGUID = item.RecordGUID;
        }

        /// <summary>
        /// Undo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Undo(ImGearARTPage page)
        {
            MarkEntry mark = page.FindEntryById(m_id);
            if (mark == null)
                return false;
            
            // Restores the state before the change as the opposite of the recorded state.
            mark.Selected = !m_bSelect;
            return true;
        }

        /// <summary>
        /// Redo last command.
        /// </summary>
        /// <param name="page">Page.</param>
        internal override bool Redo(ImGearARTPage page)
        {
            MarkEntry mark = page.FindEntryById(m_id);
            if (mark == null)
                return false;

            mark.Selected = m_bSelect;
            return true;
        }
    }
}
