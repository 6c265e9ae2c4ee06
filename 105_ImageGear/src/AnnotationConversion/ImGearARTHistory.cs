/*
 * Records reversible edits to an annotation page as history actions: a property change on a named
 * group or on the page itself, a new z-order for the marks, and the addition or replacement of a
 * mark's selection points. Each class keeps just enough state to reverse or reapply its edit. That
 * state is set by the parameterized constructor or restored by Deserialize, and CreateEmpty hands
 * the base class a blank instance of the right type. Serialize and Deserialize pair each class
 * with its own XML shape through XmlSerializer, so the two must write and read the same fields.
 * Undo and Redo find their target on the page by group name, property name or mark id, then apply
 * the change through reflection, returning false when the target or member is missing.
 */
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.XML;
using System;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;

namespace AnnotationConversion
{
    // --------------------------- GROUP OPERATIONS ------------------------------------
    #region Group Operations
    // --------------------------- ImGearARTHistoryChangeGroupAction -------------------------------
    internal class GroupChangeAction : HistoryAction
    {
        #region Variables

        /// <summary>
        /// The group is kept by name, not by reference, so Undo and Redo look it up on the page at
        /// every call.
        /// </summary>
        private string groupName;
        /// <summary>
        /// Public property name on ImGearARTGroup, resolved with reflection at Undo and Redo time;
        /// "Name" also selects which value is used as the lookup key.
        /// </summary>
        private string propertyName;
        /// <summary>
        /// Boxed property values before and after the change, assigned as they are by Undo and
        /// Redo.
        /// </summary>
        private object oldValue;
        private object newValue;

        #endregion Variables

        #region Constructors

        //-----------------------------------------------------------------------------
        internal GroupChangeAction()
        {
        }

        //-----------------------------------------------------------------------------
        internal GroupChangeAction(string recordGUID, ImGearARTGroup Group, string PropName, object oldValue, object newValue)
        {
            RecordGUID = recordGUID;
            this.groupName = Group.Name;
            this.propertyName = PropName;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        #endregion Constructors

        //-----------------------------------------------------------------------------
        protected override HistoryAction CreateEmpty()
        {
            // Gives the base class a blank action of this same type, with every field unset.
            return new GroupChangeAction();
        }

        //-----------------------------------------------------------------------------
        internal override void Serialize(System.IO.Stream OutStream)
        {
            ImGearARTHistoryChangeGroupActionXML xmlAction = new ImGearARTHistoryChangeGroupActionXML();

            xmlAction.GroupName = this.groupName;
            xmlAction.PropertyName = this.propertyName;
            xmlAction.RecordGUID = RecordGUID;

            xmlAction.NewValue = new ImGearARTPropertyXML();
            // An enum is written as its number: unboxing with (int) succeeds only when the enum's
            // underlying type is int, and any other underlying type throws InvalidCastException.
            // Other values go through the base class's ConvertToXml.
            xmlAction.NewValue.Item = this.newValue is Enum ? (object)(int)this.newValue : ConvertToXml(this.newValue);

            xmlAction.OldValue = new ImGearARTPropertyXML();
            xmlAction.OldValue.Item = this.oldValue is Enum ? (object)(int)this.oldValue : ConvertToXml(this.oldValue);

            // A new XmlSerializer writes the whole action as one XML document; Deserialize reads
            // the same type back, so a field added here must be read there as well.
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangeGroupActionXML));
            serializer.Serialize(OutStream, xmlAction);
        }

        //-----------------------------------------------------------------------------
        internal override void Deserialize(System.IO.Stream InStream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangeGroupActionXML));
            ImGearARTHistoryChangeGroupActionXML xmlAction = (ImGearARTHistoryChangeGroupActionXML)serializer.Deserialize(InStream);

            this.groupName = xmlAction.GroupName;
            RecordGUID = xmlAction.RecordGUID;
            this.propertyName = xmlAction.PropertyName;
            
            // ConvertToXmlCompatible from the base class turns the raw XML item back into the
            // value Undo and Redo assign through reflection.
            this.newValue = ConvertToXmlCompatible(xmlAction.NewValue.Item);
            this.oldValue = ConvertToXmlCompatible(xmlAction.OldValue.Item);
        }

        //-----------------------------------------------------------------------------
        internal override bool Undo(ImGearARTPage Page)
        {
            // A rename changes the key the group is filed under. After the change the group
            // carries newValue as its name, so Undo searches by newValue and then restores
            // oldValue; any other property uses the stored groupName. Example: renaming A to B
            // stores old A and new B, and Undo finds group B and sets Name back to A.
            ImGearARTGroup Group = this.propertyName != "Name" ? Page.GroupArray[groupName] : Page.GroupArray[(string)this.newValue];

            // With no group under that key, Undo reports failure and changes nothing.
            if (null == Group)
            {
                return false;
            }

            // GetProperty finds public properties by exact name; a name with no match yields null,
            // and the method returns false before any write.
            System.Reflection.PropertyInfo Prop = typeof(ImGearARTGroup).GetProperty(this.propertyName);

            if (null == Prop)
            {
                return false;
            }

            // SetValue throws ArgumentException when oldValue can't be assigned to the property's
            // type; nothing here catches it.
            Prop.SetValue(Group, this.oldValue, null);

            return true;
        }

        //-----------------------------------------------------------------------------
        internal override bool Redo(ImGearARTPage Page)
        {
            // Mirror of Undo: before a rename is reapplied the group still carries oldValue as its
            // name, so that is the lookup key, and newValue is then written.
            ImGearARTGroup Group = this.propertyName != "Name" ? Page.GroupArray[groupName] : Page.GroupArray[(string)this.oldValue];

            if (null == Group)
            {
                return false;
            }

            PropertyInfo Prop = typeof(ImGearARTGroup).GetProperty(this.propertyName);
            if (null == Prop)
            {
                return false;
            }

            Prop.SetValue(Group, this.newValue, null);

            return true;
        }
    }
    #endregion Group Operations

    // --------------------------- PAGE OPERATIONS ------------------------------------
    #region Page Operations

    // --------------------------- ImGearARTHistoryChangePageAction -------------------------------
    internal class PageChangeAction : HistoryAction
    {
        #region Variables             
        /// <summary>
        /// No page identity is kept; Undo and Redo act on whichever page they are handed.
        /// </summary>
        private string propertyName;
        private object oldValue;
        private object newValue;
        #endregion Variables

        #region Constructors

        //-----------------------------------------------------------------------------
        internal PageChangeAction()
        {
        }

        //-----------------------------------------------------------------------------
        internal PageChangeAction(string recordGUID, ImGearARTPage Page, string PropName,  object oldValue, object newValue)
        {
            RecordGUID = recordGUID;
            this.propertyName = PropName;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        #endregion Constructors

        //-----------------------------------------------------------------------------
        protected override HistoryAction CreateEmpty()
        {
            return new PageChangeAction();
        }


        //-----------------------------------------------------------------------------
        internal override void Serialize(System.IO.Stream OutStream)
        {
            ImGearARTHistoryChangePageActionXML xmlAction = new ImGearARTHistoryChangePageActionXML();

            xmlAction.RecordGUID = RecordGUID;
            xmlAction.PropertyName = this.propertyName;

            xmlAction.NewValue = new ImGearARTPropertyXML();
            xmlAction.OldValue = new ImGearARTPropertyXML();

            // The property name chooses how each value is encoded, and Deserialize switches on the
            // same names, so a case added here needs a matching case there.
            switch (this.propertyName)
            {
                case "Orientation":
                case "InitialOrientation":
                    {
                        // Orientation values are written as the int of their Value mode, and a
                        // value of another type throws InvalidCastException at the cast to
                        // IImGearOrientation.
                        xmlAction.NewValue.Item = (int)((IImGearOrientation)this.newValue).Value;
                        xmlAction.OldValue.Item = (int)((IImGearOrientation)this.oldValue).Value;
                    }
                    break;
                case "Rotation":
                    {
                        // Rotation values must be ImGearRasterPage objects; ArtPageConverter turns
                        // each into Base64 text so it fits in the XML item.
                        xmlAction.NewValue.Item = ArtPageConverter.PageIconToBase64((ImGearRasterPage)this.newValue);
                        xmlAction.OldValue.Item = ArtPageConverter.PageIconToBase64((ImGearRasterPage)this.oldValue);
                    }
                    break;
                default:
                    {
                        // Every other property follows the group rule: enums as their int,
                        // everything else through ConvertToXml.
                        xmlAction.NewValue.Item = this.newValue is Enum ? (object)(int)this.newValue : ConvertToXml(this.newValue);
                        xmlAction.OldValue.Item = this.oldValue is Enum ? (object)(int)this.oldValue : ConvertToXml(this.oldValue);
                    }
                    break;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePageActionXML));
            serializer.Serialize(OutStream, xmlAction);
        }

        //-----------------------------------------------------------------------------
        internal override void Deserialize(System.IO.Stream InStream)
        {
            // Reads back the same XML type Serialize wrote, then decodes the values by the same
            // property-name switch.
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePageActionXML));
            ImGearARTHistoryChangePageActionXML xmlAction = (ImGearARTHistoryChangePageActionXML)serializer.Deserialize(InStream);

            RecordGUID = xmlAction.RecordGUID;
            this.propertyName = xmlAction.PropertyName;

            switch (this.propertyName)
            {
                case "Orientation":
                case "InitialOrientation":
                    {
                        // The stored int is cast back to ImGearOrientationModes and wrapped, so
                        // after loading, Undo and Redo assign an OrientationWrapper rather than
                        // the object captured at construction.
                        this.newValue = new OrientationWrapper((ImGearOrientationModes)xmlAction.NewValue.Item);
                        this.oldValue = new OrientationWrapper((ImGearOrientationModes)xmlAction.OldValue.Item);
                    }
                    break;
                case "Rotation":
                    {
                        // PageIconFromBase64 rebuilds the page object from the text
                        // PageIconToBase64 produced.
                        this.newValue = ArtPageConverter.PageIconFromBase64((string)xmlAction.NewValue.Item);
                        this.oldValue = ArtPageConverter.PageIconFromBase64((string)xmlAction.OldValue.Item);
                    }
                    break;
                default:
                    {
                        this.newValue = ConvertToXmlCompatible(xmlAction.NewValue.Item);
                        this.oldValue = ConvertToXmlCompatible(xmlAction.OldValue.Item);
                    }
                    break;
            }
        }

        //-----------------------------------------------------------------------------
        internal override bool Undo(ImGearARTPage Page)
        { 
            // The page property is resolved by name on each call; an unknown name returns false
            // before anything is set.
            PropertyInfo Prop = typeof(ImGearARTPage).GetProperty(this.propertyName);
            if (null == Prop)
            {
                return false;
            }

            Prop.SetValue(Page, this.oldValue, null);
            
            return true;
        }

        //-----------------------------------------------------------------------------
        internal override bool Redo(ImGearARTPage Page)
        {           
            // Same lookup as Undo, then newValue is assigned.
            PropertyInfo Prop = typeof(ImGearARTPage).GetProperty(this.propertyName);
            if (null == Prop)
            {
                return false;
            }

            Prop.SetValue(Page, this.newValue, null);
            return true;
        }
    }
    #endregion Page Operations

    // --------------------------- ZORDER OPERATIONS ------------------------------------
    #region ZOrder Operations
    // --------------------------- ImGearARTHistoryChangeZOrder -------------------------------
    internal class ZOrderChangeAction : HistoryAction
    {
        #region Variables

        /// <summary>
        /// Z-order snapshots are strings passed unchanged to marks.ApplyOrder; this class never
        /// parses them.
        /// </summary>
        private string newZOrder;
        private string oldZOrder;
        #endregion Variables

        #region Constructors

        //-----------------------------------------------------------------------------
        internal ZOrderChangeAction()
        {
        }

        //-----------------------------------------------------------------------------
        internal ZOrderChangeAction(string RecordGuid, string NewZOrder, string OldZOrder)
        {
            RecordGUID = RecordGuid;
            this.newZOrder = NewZOrder;
            this.oldZOrder = OldZOrder;
        }

        #endregion Constructors

        //-----------------------------------------------------------------------------
        protected override HistoryAction CreateEmpty()
        {
            return new ZOrderChangeAction();
        }

        //-----------------------------------------------------------------------------
        internal override void Serialize(System.IO.Stream OutStream)
        {
            ImGearARTHistoryChangeZOrderActionXML xmlAction = new ImGearARTHistoryChangeZOrderActionXML();

            xmlAction.NewZOrder = this.newZOrder;
            xmlAction.OldZOrder = this.oldZOrder;
            xmlAction.RecordGUID = RecordGUID;

            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangeZOrderActionXML));
            serializer.Serialize(OutStream, xmlAction);
        }

        //-----------------------------------------------------------------------------
        internal override void Deserialize(System.IO.Stream InStream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangeZOrderActionXML));
            ImGearARTHistoryChangeZOrderActionXML xmlAction = (ImGearARTHistoryChangeZOrderActionXML)serializer.Deserialize(InStream);

            RecordGUID = xmlAction.RecordGUID;
            this.newZOrder = xmlAction.NewZOrder;
            this.oldZOrder = xmlAction.OldZOrder;
        }

        //-----------------------------------------------------------------------------
        internal override bool Undo(ImGearARTPage Page)
        {
            // If old zorder is empty then there was no change
            if (this.oldZOrder == string.Empty)
            {
                // Returns false without touching the page.
                return false;
            }

            // The whole saved string goes to the page's mark collection, which does the
            // reordering.
            Page.marks.ApplyOrder(this.oldZOrder);
            return true;
        }

        //-----------------------------------------------------------------------------
        internal override bool Redo(ImGearARTPage Page)
        {
            // If new zorder is empty then there was no change
            if (this.newZOrder == string.Empty)
            {
                return false;
            }

            Page.marks.ApplyOrder(this.newZOrder); // We are re-doing the mark zorder
            return true;
        }
    }

    #endregion ZOrder Operations

    // --------------------------- POINT OPERATIONS ------------------------------------
    #region Point Operations
    
    // --------------------------- ImGearARTHistoryChangePoint -------------------------------
    internal class AddPointAction : HistoryAction
    {
        #region Variables

        /// <summary>
        /// The mark is kept by its Id and fetched with MarkGet on each Undo and Redo.
        /// </summary>
        private int markId;
        private ImGearPoint newPoint;

        #endregion Variables

        #region Constructors

        //-----------------------------------------------------------------------------
        internal AddPointAction()
        {
        }

        //-----------------------------------------------------------------------------
        internal AddPointAction(string recordGUID, ImGearARTMark Mark, ImGearPoint NewValue)
        {
            RecordGUID = recordGUID;
            markId = Mark.Id;
            this.newPoint = NewValue;
        }

        #endregion Constructors

        //-----------------------------------------------------------------------------
        protected override HistoryAction CreateEmpty()
        {
            return new AddPointAction();
        }

        //-----------------------------------------------------------------------------
        internal override void Serialize(System.IO.Stream OutStream)
        {
            ImGearARTHistoryChangePointsActionXML xmlAction = new ImGearARTHistoryChangePointsActionXML();

            xmlAction.MarkID = markId;
            xmlAction.RecordGUID = RecordGUID;          
            // Uses the points XML shape shared with the replace actions: only NewPoints is filled,
            // with one entry, and Index and OldPoints stay unset.
            xmlAction.NewPoints = new ImGearARTXMLpoint[] { ArtPageConverter.XmlPointFromPoint((IImGearPoint)this.newPoint) };

            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePointsActionXML));
            serializer.Serialize(OutStream, xmlAction);
        }

        //-----------------------------------------------------------------------------
        internal override void Deserialize(System.IO.Stream InStream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePointsActionXML));
            ImGearARTHistoryChangePointsActionXML xmlAction = (ImGearARTHistoryChangePointsActionXML)serializer.Deserialize(InStream);

            markId = xmlAction.MarkID;
            RecordGUID = xmlAction.RecordGUID;           
            // Only the first point is read, matching the one-element array Serialize writes; an
            // empty NewPoints array throws IndexOutOfRangeException.
            this.newPoint = ArtPageConverter.PointFromXml(xmlAction.NewPoints[0]);
        }

        //-----------------------------------------------------------------------------
        internal override bool Undo(ImGearARTPage Page)
        {
            ImGearARTMark Mark = Page.MarkGet(markId);
            
            if (null == Mark)
            {
                return false;
            }

            // Point edits go through public methods found by name with reflection; GetMethod
            // throws AmbiguousMatchException if the name is overloaded.
            MethodInfo method = Mark.GetType().GetMethod("EraseSelectionPoint");
            if (null == method)
            {
                return false;
            }

            // Undo takes the added point to be the last one and erases a single point at Count -
            // 1; with five points, index 4 is removed. The returned object is not used.
            object result = method.Invoke(Mark, new object[] { (object)(Mark.SelectionPoints.Count - 1), (object)(1) });

            return true;
        }

        //-----------------------------------------------------------------------------
        internal override bool Redo(ImGearARTPage Page)
        {
            ImGearARTMark Mark = Page.MarkGet(markId);

            if (null == Mark)
            {
                return false;
            }

            MethodInfo method = Mark.GetType().GetMethod("AddSelectionPoint");
            if (null == method)
            {
                return false;
            }

            // Appends the stored point to the end of the mark's selection points, which is the
            // slot Undo later erases.
            method.Invoke(Mark, new object[] { (object)(newPoint) });
            return true;
        }
    }

    // --------------------------- ImGearARTHistoryChangePoints -------------------------------
    internal class ReplacePointsAction : HistoryAction
    {
        #region variables

        /// <summary>
        /// Position in the mark's selection points where the old points go back in.
        /// </summary>
        private int markId;
        private int index;
        /// <summary>
        /// Only the points that Redo's erase removes are kept; the points after them are read from
        /// the mark during Undo.
        /// </summary>
        private ImGearPoint[] oldPoints;

        #endregion variables

        #region Constructors

        //-----------------------------------------------------------------------------
        internal ReplacePointsAction()
        {
        }

        //-----------------------------------------------------------------------------
        internal ReplacePointsAction(string recordGUID, ImGearARTMark Mark, int Index, ImGearPoint[] OldPoints)
        {
            RecordGUID = recordGUID;
            this.markId = Mark.Id;
            this.index = Index;
            this.oldPoints = OldPoints;
        }

        #endregion Constructors

        //-----------------------------------------------------------------------------
        protected override HistoryAction CreateEmpty()
        {
            return new ReplacePointsAction();
        }

        //-----------------------------------------------------------------------------
        internal override void Serialize(System.IO.Stream OutStream)
        {
            ImGearARTHistoryChangePointsActionXML xmlAction = new ImGearARTHistoryChangePointsActionXML();

            xmlAction.MarkID = this.markId;
            xmlAction.RecordGUID = RecordGUID;
            xmlAction.Index = this.index;
           
            // The arrays are converted point by point in order, so positions in XML match
            // positions in oldPoints.
            xmlAction.OldPoints = new ImGearARTXMLpoint[this.oldPoints.Length];
            for (int count = 0; count < this.oldPoints.Length; count++)
            {
                xmlAction.OldPoints[count] = ArtPageConverter.XmlPointFromPoint((IImGearPoint)this.oldPoints[count]);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePointsActionXML));
            serializer.Serialize(OutStream, xmlAction);
        }

        //-----------------------------------------------------------------------------
        internal override void Deserialize(System.IO.Stream InStream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePointsActionXML));
            ImGearARTHistoryChangePointsActionXML xmlAction = (ImGearARTHistoryChangePointsActionXML)serializer.Deserialize(InStream);

            this.markId = xmlAction.MarkID;
            RecordGUID = xmlAction.RecordGUID;
            this.index = xmlAction.Index;

            // The array is sized from the XML, so the count written by Serialize is restored
            // exactly.
            this.oldPoints = new ImGearPoint[xmlAction.OldPoints.Length];
            for (int count = 0; count < this.oldPoints.Length; count++)
            {
                this.oldPoints[count] = ArtPageConverter.PointFromXml(xmlAction.OldPoints[count]);
            }
        }

        //-----------------------------------------------------------------------------
        internal override bool Undo(ImGearARTPage Page)
        {
            ImGearARTMark Mark = Page.MarkGet(markId);

            if (null == Mark)
            {
                return false;
            }

            // Undo inserts oldPoints back at index by rebuilding the tail of the list. Example:
            // points P0..P4 (end 5), index 2, old points O0 and O1; the new array holds 5 - 2 + 2
            // = 5 entries: O0, O1, P2, P3, P4.
            int end = Mark.SelectionPoints.Count;
            ImGearPoint[] NewOldPoints = new ImGearPoint[end - index + this.oldPoints.Length];

            MethodInfo method = Mark.GetType().GetMethod("GetSelectionPoint");
            if (null == method)
            {
                return false;
            }

            // Every current point is copied into the array before SetSelectionPoint starts
            // overwriting; otherwise the writes would clobber points not yet copied.
            for (int count = 0; count < NewOldPoints.Length; count++)
            {
                // Entries past oldPoints.Length are read from the mark at count - oldPoints.Length
                // + index; in the example count 2 reads P2 and count 4 reads P4.
                NewOldPoints[count] = count < this.oldPoints.Length ? this.oldPoints[count] : (ImGearPoint)method.Invoke(Mark, new object[] { (object)(count - this.oldPoints.Length + index) });
            }

            method = Mark.GetType().GetMethod("SetSelectionPoint");
            if (null == method)
            {
                return false;
            }

            // The existing slots index to end - 1 are overwritten in place; in the example slots
            // 2, 3 and 4 become O0, O1 and P2.
            for (int count = 0; count < (end - index); count++)
            {
                method.Invoke(Mark, new object[] { (object)(count + index), (object)(NewOldPoints[count]) });
            }

            method = Mark.GetType().GetMethod("AddSelectionPoint");
            if (null == method)
            {
                return false;
            }

            // The last oldPoints.Length entries are appended, so the mark grows by that count; in
            // the example P3 and P4 are added, giving P0, P1, O0, O1, P2, P3, P4.
            for (int count = (end - index); count < NewOldPoints.Length; count++)
            {
                object retCode = method.Invoke(Mark, new object[] { (object)(NewOldPoints[count]) });
            }
            
            return true;
        }

        //-----------------------------------------------------------------------------
        internal override bool Redo(ImGearARTPage Page)
        {
            ImGearARTMark Mark = Page.MarkGet(markId);

            if (null == Mark)
            {
                return false;
            }

            MethodInfo method = Mark.GetType().GetMethod("EraseSelectionPoint");

            if (null == method)
            {
                return false;
            }

            // Erases oldPoints.Length points starting at index, the block Undo inserted, so the
            // list returns to what it was before Undo.
            method.Invoke(Mark, new object[] {(object)(index), (object) (this.oldPoints.Length)});
            return true;
        }
    }

    // --------------------------- ImGearARTHistoryChangeSelectionPoint -------------------------------
    internal class ReplaceSinglePointAction : HistoryAction
    {
        #region Variables

        /// <summary>
        /// The mark is kept by Id and looked up on each call, like the other point actions.
        /// </summary>
        private int markId;
        private int index;
        private ImGearPoint oldPoint;
        private ImGearPoint newPoint;

        #endregion Variables

        #region Constructors

        //-----------------------------------------------------------------------------
        internal ReplaceSinglePointAction()
        {
        }

        //-----------------------------------------------------------------------------
        internal ReplaceSinglePointAction(string recordGUID, ImGearARTMark Mark, int Index, ImGearPoint OldValue, ImGearPoint NewValue)
        {            
            RecordGUID = recordGUID;
            this.markId = Mark.Id;
            this.index = Index;
            this.oldPoint = OldValue;
            this.newPoint = NewValue;
        }

        #endregion Constructors

        //-----------------------------------------------------------------------------
        protected override HistoryAction CreateEmpty()
        {
            return new ReplaceSinglePointAction();
        }

        //-----------------------------------------------------------------------------
        internal override void Serialize(System.IO.Stream OutStream)
        {
            ImGearARTHistoryChangePointsActionXML xmlAction = new ImGearARTHistoryChangePointsActionXML();

            xmlAction.MarkID = markId;
            xmlAction.RecordGUID = RecordGUID;
            xmlAction.Index = this.index;
            // Both points go in one-element arrays of the shared points XML type, with Index
            // saying which selection point they replace.
            xmlAction.OldPoints = new ImGearARTXMLpoint[] { ArtPageConverter.XmlPointFromPoint((IImGearPoint)this.oldPoint) };
            xmlAction.NewPoints = new ImGearARTXMLpoint[] { ArtPageConverter.XmlPointFromPoint((IImGearPoint)this.newPoint) };
           
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePointsActionXML));
            serializer.Serialize(OutStream, xmlAction);
        }

        //-----------------------------------------------------------------------------
        internal override void Deserialize(System.IO.Stream InStream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTHistoryChangePointsActionXML));
            ImGearARTHistoryChangePointsActionXML xmlAction = (ImGearARTHistoryChangePointsActionXML)serializer.Deserialize(InStream);

            markId = xmlAction.MarkID;
            RecordGUID = xmlAction.RecordGUID;
            this.index = xmlAction.Index;
            // Reads only the first entry of each array; an empty array throws
            // IndexOutOfRangeException.
            this.oldPoint = ArtPageConverter.PointFromXml(xmlAction.OldPoints[0]);
            this.newPoint = ArtPageConverter.PointFromXml(xmlAction.NewPoints[0]);
        }

        //-----------------------------------------------------------------------------
        internal override bool Undo(ImGearARTPage Page)
        {
            ImGearARTMark Mark = Page.MarkGet(markId);
            
            if (null == Mark)
            {
                return false;
            }

            MethodInfo method = Mark.GetType().GetMethod("SetSelectionPoint");
            if (null == method)
            {
                return false;
            }

            // Writes oldPoint back at the recorded index; the point count stays the same, unlike
            // the add and replace actions.
            method.Invoke(Mark, new object[] { index, (object)(this.oldPoint) });
            return true;
        }

        //-----------------------------------------------------------------------------
        internal override bool Redo(ImGearARTPage Page)
        {
            ImGearARTMark Mark = Page.MarkGet(markId);

            if (null == Mark)
            {
                return false;
            }

            MethodInfo method = Mark.GetType().GetMethod("SetSelectionPoint");
            if (null == method)
            {
                return false;
            }

            // Same call with newPoint; the return value is not used.
            object retCode = method.Invoke(Mark, new object[] { index, (object)(this.newPoint) });
            return true;
        }
    }

    #endregion Point Operations
}
