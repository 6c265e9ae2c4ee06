using System;
using ImageGear.Display;
using ImageGear.Core;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using D = System.Drawing;
using System.IO;
using AnnotationConversion;

namespace ImageGear.ART
{
   /// <summary>
   /// Contains annotation marks.
   /// </summary>
   /// <remarks>
   /// <para>An annotation page is a container for containing annotation marks. The marks stored in this container 
   /// can be drawn over images using ImGearPageDisplay.</para>
   /// <para>Annotation page contains one or more numbered instances of ImGearARTMark. The marks are stored in 
   /// consecutive order in the annotation page, so the first mark has index zero and the last has index 
   /// (Count-1).</para>
   /// <para>The annotation page also has some other properties such as Title, Subject and Author which are not 
   /// used by the ImGearARTPage class directly.</para>
   /// <note type="note">The Subject, Author and Title properties are not used by ImGear library directly and are 
   /// provided for user's convenience only.</note>
   /// <para>This class inherits from the ImGearAnnotationPage class, and therefore shares its properties and 
   /// methods.</para>
   /// </remarks>
   public class ImGearARTPage : ImGearAnnotationPage, IImGearARTMarkIDEnumerable, IEnumerable
   {
      private const ImGearErrorCodes MarkAlreadyAddedError = (ImGearErrorCodes)6;
      private const ImGearErrorCodes ClipboardError = (ImGearErrorCodes)35;

      internal ImGearARTGroupArray GroupArray;
      bool m_markChanged = false;
      string m_author = null;
      string m_comments = null;
      string m_subject = null;
      string m_title = null;
      Dictionary<string, string> m_userData = new Dictionary<string,string>();
      ImGearRasterPage m_page = null;
      ImGearARTAccessController m_accessController = null;
      ImGearARTAspectKind m_aspectKind = ImGearARTAspectKind.Absolute;
      ImGearARTHistory m_history;
      IImGearResolution m_resolution;
      private ImGearARTSecureObjectData m_artSecureObjectData;

      internal static MarkVisitor Defaults;

      /// <summary>
      /// The creator of annotation controllers that a page display registers (the WPF
      /// presentation display's); this part does not know the display's types.
      /// </summary>
      internal static object ARTControllerCreator;

      /// <summary>
      /// Drawing order list. Index zero is drawn first and so sits at the bottom, and the last
      /// entry is drawn last and sits on top. Hit testing walks it in reverse so that the topmost
      /// mark wins.
      /// </summary>
      internal MarkEntryList marks = new MarkEntryList();
      /// <summary>
      /// Last ID handed out by NextMarkId. It starts at -1 so that the first ID issued on an empty
      /// page is 0. StartIndex reads and writes this same field.
      /// </summary>
      private int m_currentMinId = -1;

      private BoundsWrapper m_bounds;
      private OrientationWrapper m_orientation;

      /// <summary>
      /// Returns the page to an empty state: no groups, no drawing order, top-left orientation, no
      /// bounds. History, access controller, metadata and the ID counter are left as they are, so
      /// IDs keep climbing after RemoveMarks.
      /// </summary>
      internal void ResetState() 
      {
         GroupArray = new ImGearARTGroupArray(this);
         marks = new MarkEntryList();
         m_orientation = new OrientationWrapper(ImGearOrientationModes.TOP_LEFT);
         m_bounds = null;
         m_markChanged = false;
      }

      /// <summary>
      /// Initializes a new instance of the ImGearARTPage class.
      /// </summary>
      public ImGearARTPage()
      {
         ResetState();
         m_history = new ImGearARTHistory(this);
      }

      /// <summary>
      /// Applies encryption marks to a passed in image.
      /// </summary>
      public void ApplyToImage(ImGearPage image)
      {
         CheckViewAccess();
         if (image == null)
            return;
         // Encryption marks whose bounds intersect one already applied are skipped, so each image
         // area is encrypted at most once. In drawing order the lowest mark wins. For example,
         // with A at the bottom and B above it overlapping A, only A is applied.
         ArrayList appliedManagers = new ArrayList();

         foreach (ImGearARTMark mark in this)
         {
            if (mark.Type == ImGearARTMarkType.ENCRYPTION)
            {
               ImGearARTEncryption encryptMark = (ImGearARTEncryption)mark; 
               bool shouldApply = true;
               foreach (object o in appliedManagers)
               {
                  ImGearARTEncryption managerItem = (ImGearARTEncryption)o; 
                  if (managerItem.Bounds.IntersectsWith(encryptMark.Bounds))
                  {
                     shouldApply = false;
                     break;
                  }
               }
               if (shouldApply)
               {
                  encryptMark.Encrypt(image);
                  appliedManagers.Add(encryptMark);
               }
            }
         }
      }

      /// <summary>
      /// Adds a passed in mark to a group using the passed in group name.
      /// </summary>
      /// <returns>The mark ID.</returns>
      internal int AddToGroupByName(MarkEntry pmcBlock, string groupName)
      {
         // The entry goes into the named group and is appended to the drawing order, so a newly
         // added mark always lands on top.
         ImGearARTGroup group = GroupArray.GetGroup(groupName);
         group.AddEntry(pmcBlock);
         marks.Add(pmcBlock);
         return pmcBlock.Id;
      }

      int AddToGroupByIndex(MarkEntry pmcBlock, int groupIndex)
      {
         // groupIndex is not range checked here; an out-of-range index fails in the group array
         // indexer. The return values of both Add calls are not used.
         ImGearARTGroup group = GroupArray[groupIndex];
         int index = group.AddEntry(pmcBlock);
         int ret = marks.Add(pmcBlock);
         return pmcBlock.Id;
      }

      /// <summary>
      /// Each subscription here must be matched by an identical one in UnsubscribeMarkEvents.
      /// Removal works only because the delegates target the same instance method on the same page,
      /// so the two switch statements must list the same mark types.
      /// </summary>
      internal void SubscribeMarkEvents(MarkEntry pmcBlock)
      {
         pmcBlock.Mark.PropertyChanged += new PropertyChangedEventHandler(MarkPropertyChangedHandler);
         pmcBlock.Mark.ARTPropertyChanged += new ARTPropertyChangedEventHandler(PropertyChangedHandler);
         pmcBlock.Mark.MarkMoved += new ImGearARTMarkMoveEventHandler(MarkMovedHandler);
         pmcBlock.Mark.MarkRotated += new ImGearARTMarkRotateEventHandler(MarkRotatedHandler);
         pmcBlock.Mark.MarkFlipped += new ImGearARTMarkFlipEventHandler(MarkFlippedHandler);
         switch(pmcBlock.Mark.Type)
         {
            case ImGearARTMarkType.FREEHAND_LINE:
               ((ImGearARTFreeLine)pmcBlock.Mark).PointAdded += new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTFreeLine)pmcBlock.Mark).PointChanged += new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTFreeLine)pmcBlock.Mark).PointsRemoved += new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.FILLED_POLYGON:
               ((ImGearARTFilledPolygon)pmcBlock.Mark).PointAdded += new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTFilledPolygon)pmcBlock.Mark).PointChanged += new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTFilledPolygon)pmcBlock.Mark).PointsRemoved += new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.HOLLOW_POLYGON:
               ((ImGearARTHollowPolygon)pmcBlock.Mark).PointAdded += new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTHollowPolygon)pmcBlock.Mark).PointChanged += new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTHollowPolygon)pmcBlock.Mark).PointsRemoved += new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.POLYLINE:
               ((ImGearARTPolyline)pmcBlock.Mark).PointAdded += new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTPolyline)pmcBlock.Mark).PointChanged += new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTPolyline)pmcBlock.Mark).PointsRemoved += new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.CURVE:
               ((ImGearARTCurve)pmcBlock.Mark).PointAdded += new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTCurve)pmcBlock.Mark).PointChanged += new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTCurve)pmcBlock.Mark).PointsRemoved += new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.POLYGON:
               ((ImGearARTPolygon)pmcBlock.Mark).PointAdded += new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTPolygon)pmcBlock.Mark).PointChanged += new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTPolygon)pmcBlock.Mark).PointsRemoved += new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.POLYRULER:
               ((ImGearARTPolyRuler)pmcBlock.Mark).PointAdded += new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTPolyRuler)pmcBlock.Mark).PointChanged += new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTPolyRuler)pmcBlock.Mark).PointsRemoved += new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;
         }
      }

      /// <summary>
      /// Delegate removal matches on target and method, so new delegate instances still detach the
      /// handlers attached in SubscribeMarkEvents.
      /// </summary>
      internal void UnsubscribeMarkEvents(MarkEntry pmcBlock)
      {
         pmcBlock.Mark.PropertyChanged -= new PropertyChangedEventHandler(MarkPropertyChangedHandler);
         pmcBlock.Mark.ARTPropertyChanged -= new ARTPropertyChangedEventHandler(PropertyChangedHandler);
         pmcBlock.Mark.MarkMoved -= new ImGearARTMarkMoveEventHandler(MarkMovedHandler);
         pmcBlock.Mark.MarkRotated -= new ImGearARTMarkRotateEventHandler(MarkRotatedHandler);
         pmcBlock.Mark.MarkFlipped -= new ImGearARTMarkFlipEventHandler(MarkFlippedHandler);
         switch(pmcBlock.Mark.Type)
         {
            case ImGearARTMarkType.FREEHAND_LINE:
               ((ImGearARTFreeLine)pmcBlock.Mark).PointAdded -= new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTFreeLine)pmcBlock.Mark).PointChanged -= new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTFreeLine)pmcBlock.Mark).PointsRemoved -= new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.FILLED_POLYGON:
               ((ImGearARTFilledPolygon)pmcBlock.Mark).PointAdded -= new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTFilledPolygon)pmcBlock.Mark).PointChanged -= new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTFilledPolygon)pmcBlock.Mark).PointsRemoved -= new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.HOLLOW_POLYGON:
               ((ImGearARTHollowPolygon)pmcBlock.Mark).PointAdded -= new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTHollowPolygon)pmcBlock.Mark).PointChanged -= new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTHollowPolygon)pmcBlock.Mark).PointsRemoved -= new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.POLYLINE:
               ((ImGearARTPolyline)pmcBlock.Mark).PointAdded -= new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTPolyline)pmcBlock.Mark).PointChanged -= new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTPolyline)pmcBlock.Mark).PointsRemoved -= new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.CURVE:
               ((ImGearARTCurve)pmcBlock.Mark).PointAdded -= new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTCurve)pmcBlock.Mark).PointChanged -= new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTCurve)pmcBlock.Mark).PointsRemoved -= new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.POLYGON:
               ((ImGearARTPolygon)pmcBlock.Mark).PointAdded -= new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTPolygon)pmcBlock.Mark).PointChanged -= new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTPolygon)pmcBlock.Mark).PointsRemoved -= new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;

            case ImGearARTMarkType.POLYRULER:
               ((ImGearARTPolyRuler)pmcBlock.Mark).PointAdded -= new ImGearARTMarkPointEventHandler(MarkPointAddedHandler);
               ((ImGearARTPolyRuler)pmcBlock.Mark).PointChanged -= new ImGearARTMarkPointEventHandler(MarkPointChangedHandler);
               ((ImGearARTPolyRuler)pmcBlock.Mark).PointsRemoved -= new ImGearARTMarkEventHandler(MarkPointsRemovedHandler);
               break;
         }
      }

      /// <summary>
      /// Point handlers raise MarkChanged first and only then record history. The record is pushed
      /// only when the args are the derived type that carries the old value; plain args still raise
      /// the event.
      /// </summary>
      private void MarkPointChangedHandler(object sender, ImGearARTMarkPointEventArgs e)
      {
         if (sender is ImGearARTMark)
         {
            ImGearARTMarkEventArgs ce = new ImGearARTMarkEventArgs(e.Mark);
            OnMarkChanged(ce);

            //if recording history push a record
            PointChangedArgs newArgs = e as PointChangedArgs;
            if (newArgs != null)
            {
               if (History.IsEnabled)
                  History.RecordPointChange(newArgs.Mark, newArgs.Index, newArgs.OldPointValue, newArgs.Point);
            }
         }
      }

      private void MarkPointAddedHandler(object sender, ImGearARTMarkPointEventArgs e)
      {
         if (sender is ImGearARTMark)
         {
            ImGearARTMarkEventArgs ce = new ImGearARTMarkEventArgs(sender as ImGearARTMark);
            OnMarkChanged(ce);

            //if recording history push a record
            if (History.IsEnabled)
               History.RecordPosition(e.Mark, e.Point);
         }
      }

      /// <summary>
      /// Unlike the other point handlers, this one raises MarkChanged without checking the sender
      /// type.
      /// </summary>
      private void MarkPointsRemovedHandler(object sender, ImGearARTMarkEventArgs e)
      {
         OnMarkChanged(e);

         //if recording history push a record
         PointsRemovedArgs newArgs = e as PointsRemovedArgs;
         if (newArgs != null)
         {
            if (History.IsEnabled)
               History.RecordPoints(newArgs.Mark, newArgs.Count, newArgs.Points);
         }
      }

      private void MarkPropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (sender is ImGearARTMark)
         {
            ImGearARTMarkEventArgs ce = new ImGearARTMarkEventArgs(sender as ImGearARTMark);
            OnMarkChanged(ce);
         }
      }

      /// <summary>
      /// The handlers from here down only record history and raise no page event. A property change
      /// still reaches MarkChanged through the separate PropertyChanged subscription.
      /// </summary>
      private void PropertyChangedHandler(object sender, ImGearARTPropertyChangedEventArgs e)
      {
         ImGearARTMark mark = sender as ImGearARTMark;
         if (mark != null)
         {
            if (History.IsEnabled)
               History.RecordPropertyChange(mark, e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
         }
      }

      private void MarkMovedHandler(object sender, ImGearARTMarkMoveEventArgs e)
      {
         ImGearARTMark mark = sender as ImGearARTMark;
         if (mark != null)
         {
            if (History.IsEnabled)
               History.RecordMove(mark, e.OffsetX, e.OffsetY);
         }
      }

      private void MarkRotatedHandler(object sender, ImGearARTMarkRotateEventArgs e)
      {
         ImGearARTMark mark = sender as ImGearARTMark;
         if (mark != null)
         {
            if (History.IsEnabled)
               History.RecordRotate(mark, e.Center, e.RotationAngle);
         }
      }

      private void MarkFlippedHandler(object sender, ImGearARTMarkFlipEventArgs e)
      {
         ImGearARTMark mark = sender as ImGearARTMark;
         if (mark != null)
         {
            if (History.IsEnabled)
               History.RecordFlip(mark, e.Center, e.FlipMode);
         }
      }

      /// <summary>
      /// Moves forward from the last ID until it finds one that no group uses, so IDs are never
      /// reused while a mark holds them. For example, if the counter is 2 and ID 3 is taken, this
      /// returns 4. Each probe scans every group, and that scan throws if the controller denies
      /// view on any mark.
      /// </summary>
      internal int NextMarkId()
      {
         MarkEntry existing;
         do
         {
            m_currentMinId = m_currentMinId + 1;
            existing = FindEntryById(m_currentMinId);
         } 
         while (existing != null);
         return m_currentMinId;
      }

      /// <summary>
      /// Gets or sets the index of the first (bottom most) mark to be displayed.
      /// </summary>
      /// <remarks>
      /// <para>This property returns the index of the first (bottom most) mark to be displayed on an image if a display 
      /// view is active.</para>
      /// </remarks>
      public int StartIndex
      {
         get
         {
            CheckViewAccess();
            return m_currentMinId;
         }

         set
         {
            CheckEditAccess();
            if (m_currentMinId != value)
            {
               // oldStartIndex is read through the getter, so changing this value needs view
               // access as well as edit access.
               int oldStartIndex = StartIndex;
               // This moves the ID counter itself. The next added mark gets the first free ID
               // after this value.
               m_currentMinId = value;
               // record the marks container property
               if (History.IsEnabled)
                  History.RecordPagePropertyChange(this, StringTable.GetString(6924), oldStartIndex, value);

               OnPropertyChanged(StringTable.GetString(6924));
            }
         }
      }

      /// <summary>
      /// Obtains the mark and groupname for the passed in Id.
      /// </summary>
      internal MarkEntry FindEntryWithGroup(int id, ref string groupName)
      {
         // The view check runs only on the matching entry, so denied marks elsewhere do not block
         // the lookup. FindEntryById checks every entry it visits instead.
         foreach (ImGearARTGroup group in GroupArray.groups)
         {
            foreach (MarkEntry mg in group.entries)
            {
               if (mg.Id == id)
               {
                  CheckViewAccess(mg.Mark);
                  groupName = group.Name;
                  return mg;
               }
            }
         }
         return null;
      }
      internal MarkEntry FindEntryById(int id)
      {
         foreach (ImGearARTGroup group in GroupArray.groups)
         {
            foreach (MarkEntry mg in group.entries)
            {
               // The check comes before the ID comparison, so the lookup throws on the first mark
               // that is denied view, even when the wanted mark comes later or is absent.
               CheckViewAccess(mg.Mark);
               if (mg.Id == id)
               {
                  return mg;
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Obtains the mark and groupname for the passed in mark.
      /// </summary>
      internal MarkEntry FindEntryWithGroupByMark(ImGearARTMark mark, ref string groupName)
      {
         foreach (ImGearARTGroup group in GroupArray.groups)
         {
            foreach (MarkEntry mg in group.entries)
            {
               if(mg.Mark == mark)
               {
                  CheckViewAccess(mg.Mark);
                  groupName = group.Name;
                  return mg;
               }
            }
         }
         return null;
      }
      internal MarkEntry FindEntryByMark(ImGearARTMark mark)
      {
         foreach (ImGearARTGroup group in GroupArray.groups)
         {
            foreach (MarkEntry mg in group.entries)
            {
               CheckViewAccess(mg.Mark);
               if(mg.Mark == mark)
               {
                  return mg;
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Burns the ART marks onto the image, where each mark modifies the image by the mark's properties.
      /// </summary>
      /// <param name="image">The ImGearPage to draw the ART marks on.</param>
      /// <param name="dc">The bitmap to burn into; nothing is burned when it is null.</param>
      /// <param name="pageView">The ImGearScrollableView to use when drawing.</param> 
      /// <param name="pageDisplay">The ImGearPageDisplay to use when drawing.</param>
      /// <param name="dst">The drawing context to draw the marks in.</param>
      /// <param name="options">The options to use when burning the marks.</param>
      /// <param name="groupIndices">The indices of the groups to burn, or null for all groups.</param>
      internal void RenderForBurnIn(ImGearPage image, System.Drawing.Bitmap dc, IImGearScrollableView pageView, 
                                ImGearPageDisplay pageDisplay, DrawContext dst, 
                                ImGearARTBurnInOptions options, int[] groupIndices)
      {
         // Burned marks are drawn with no offset, at their image-space position in the target
         // bitmap.
         int destOffsetX = 0; //offset in dest bitmap
         int destOffsetY = 0;

         //get all the groupindices
         if (groupIndices == null)
         {
            // Defaults to every group index, in group order.
            groupIndices = new int[GroupArray.Count];
            for (int i = 0; i < Groups.Count; i++)
               groupIndices[i] = i;
         }

         //some other temporary arrays for storing the burned marks
         ImGearARTMark[] tempArray = new ImGearARTMark[MarkCount]; 
         int tempArraySize = 0;

         if (dc != null)
         {
            ViewTransform dc_coords = new PageCoordinateConverter(
               pageView, pageDisplay, this, dst.GetGraphics(), destOffsetX, destOffsetY);
            ViewState imageCoords = new ViewState(pageView, dst, dc_coords);
            imageCoords.RasterPage = m_page;

            foreach (int i in groupIndices)
            {
               ImGearARTGroup group = Groups[i];
               foreach (MarkEntry pmcBlock in group.entries)
               {
                  //get settings info
                  bool burnVisible = (options & ImGearARTBurnInOptions.VISIBLE) != 0;
                  bool burnSelected = (options & ImGearARTBurnInOptions.SELECTED) != 0;

                  //check group burn conditions
                  if (!burnVisible || pmcBlock.Mark.Visible)
                  {
                     if (!burnSelected || pmcBlock.Selected)
                     {
                        //do the burn in
                        if (pmcBlock.CoordinatesType == ImGearARTCoordinatesType.IMAGE_COORD && image != null)
                        {
                           if (pmcBlock.Mark.Type == ImGearARTMarkType.CUSTOM)
                           {
                              String userDataType = ((ImGearARTCustomMark)pmcBlock.Mark).UserType;
                              ImGearARTCustomDrawingController controller = null;
                              controller = ImGearARTCustomDrawingController.GetCustomController(userDataType);
                              if (controller != null)
                                 controller.InvokeDraw((ImGearARTCustomMark)pmcBlock.Mark, imageCoords, imageCoords.Handler.GetGraphics(), false);
                           }
                           else
                              pmcBlock.Mark.Draw(imageCoords);
                           // Every burned mark is collected, including a custom mark with no
                           // registered controller, so DELETE_MARKS removes those as well.
                           tempArray[tempArraySize++] = pmcBlock.Mark;
                        }
                     }
                  }
               }
            }

            //remove the marks if necessary
            if ((options & ImGearARTBurnInOptions.DELETE_MARKS) != 0)
               for (int i = 0; i < tempArraySize; i++)
                  MarkRemove(tempArray[i]);
         }
      }

      /// <summary>
      /// Draws the ART marks on the device context.
      /// </summary>
      /// <param name="pageView">The ImGearScrollableView to use when drawing.</param> 
      /// <param name="pageDisplay">The ImGearPageDisplay to use when drawing.</param>
      /// <param name="dst">The drawing target to draw the marks on.</param>
      /// <param name="offsetLeft">The offset in the destination rectangle.</param>
      /// <param name="offsetTop">The offset in the destination rectangle.</param>
      /// <param name="width">The width of the destination rectangle.</param>
      /// <param name="height">The height of the destination rectangle.</param>
      /// <param name="drawHidden">Passed on to the drawing state of the marks.</param>
      /// <param name="selection">The current selection.</param>
      /// <param name="selectionIndex">The selection index, or -1 when none.</param>
      internal void RenderMarks(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, IDrawTarget dst, int offsetLeft, int offsetTop, int width, int height, bool drawHidden, System.Object selection, int selectionIndex)
      {
         if (dst is DrawContext)
         {
            DrawContext where = dst as DrawContext;

            // Two transforms are built: one maps image coordinates onto the view, and one passes
            // device coordinates through unchanged. Each mark picks one by its coordinates type.
            ViewTransform dc_coords = new PageCoordinateConverter(pageView, pageDisplay, this, where.GetGraphics(), offsetLeft, offsetTop);
            ViewTransform dc_coords_1 = new IdentityCoordinateConverter(pageView, pageDisplay, where.GetGraphics());

            ViewState coords1 = new ViewState(pageView, where, dc_coords, selectionIndex);
            coords1.IsHighlighted = drawHidden;
            coords1.AspectKind = AspectKind;
            coords1.RasterPage = m_page;
            // pageDisplay is used here before the null check below, so a null display fails at
            // this line.
            coords1.DisplayBackground = pageDisplay.Background.Color;
            if (null != pageDisplay)
               if (null != pageDisplay.Page)
                  if (null != pageDisplay.Page.DIB)
                     coords1.Resolution = new ImGearResolution(pageDisplay.Page.DIB.ImageResolution);
            ViewState coords2 = new ViewState(pageView, where, dc_coords_1, selectionIndex);
            coords2.IsHighlighted = drawHidden;
            coords2.AspectKind = AspectKind;
            coords2.RasterPage = m_page;
            coords2.DisplayBackground = pageDisplay.Background.Color;
            if (null != pageDisplay)
               if (null != pageDisplay.Page)
                  if (null != pageDisplay.Page.DIB)
                     coords2.Resolution = new ImGearResolution(pageDisplay.Page.DIB.ImageResolution);

            // Returns the sorted IDs of marks in hidden groups, or null when no group is hidden.
            // It is sorted so BinarySearch can be used in the loop below.
            List<int> hiddenGroups = GetHiddedGroups(Groups);

            //We need to exclude the display rectangle,
            //while we draw the marks in the image coord space
            Region savedRegion = null;
            D.Rectangle dst_rect = new Rectangle(offsetLeft, offsetTop, width, height);

            // While a selection index is set, the display rectangle is excluded from the clip. The
            // previous clip is restored in finally so that an exception thrown while drawing
            // cannot leave the Graphics clipped.
            if (selectionIndex != -1)  // we need to exclude the display rectangle while draw the selected one
            {
               Graphics graphics = where.GetGraphics();
               savedRegion = graphics.Clip;

               Region region = new Region();
               region.Exclude(dst_rect);
               graphics.Clip = region;
               region.Dispose();
            }

            try
            {
               // draw the marks now
               foreach (MarkEntry pmcBlock in marks)
               {
                  if (AccessController != null)
                  {
                     if (!AccessController.IsAccessAllowed(ImGearARTAccessRights.View, pmcBlock.Mark))
                        continue;
                  }

                  if (hiddenGroups != null && hiddenGroups.Count > 0)
                  {
                     int index = hiddenGroups.BinarySearch(pmcBlock.Id);
                     if (0 <= index)
                     {
                        // A matched ID is removed from the list, since each mark ID occurs once in
                        // the drawing order. This shrinks later searches.
                        hiddenGroups.RemoveAt(index);
                        continue;
                     }
                  }

                  bool markVisible = pmcBlock.Mark.Visible; 
                  if(markVisible)
                  {
                     ViewState dc_coords_next = coords2;
                     if(pmcBlock.CoordinatesType == ImGearARTCoordinatesType.IMAGE_COORD)
                     {
                        // An image-coordinate mark falls back to the device transform when the
                        // display has no page.
                        if(null != pageDisplay.Page)
                           dc_coords_next = coords1;
                     }
                     //check if this mark data type is CUSTOM
                     //use custom drawing call
                     if (pmcBlock.Mark.Type == ImGearARTMarkType.CUSTOM)
                     {
                        String userDataType = ((ImGearARTCustomMark)pmcBlock.Mark).UserType;
                        ImGearARTCustomDrawingController controller = null;
                        controller = ImGearARTCustomDrawingController.GetCustomController(userDataType);
                        if (controller != null)
                              controller.InvokeDraw((ImGearARTCustomMark)pmcBlock.Mark, dc_coords_next, dc_coords_next.Handler.GetGraphics(), pmcBlock.Selected);
                     }
                     else
                     {
                        // The selection handles are drawn right after the mark itself, so they sit
                        // above that mark but below any mark drawn later.
                        pmcBlock.Mark.Draw(dc_coords_next);
                        if (pmcBlock.Selected)
                        {
                           pmcBlock.Mark.DrawSelection(dc_coords_next);
                        }
                     }
                  }
               }
            }
            finally
            {
               if (selectionIndex != -1)
               {
                  // reset the saved region because we are done
                  Graphics graphics = where.GetGraphics();
                  graphics.Clip = savedRegion;
                  savedRegion.Dispose();
               }
            }

         }
      }

      /// <summary>
      /// Partial redraw. The transforms use the old target's Graphics with the origin moved to the
      /// offset, while drawing goes to the new target. The update rectangle is copied and then
      /// offset so the caller's rectangle is left unchanged.
      /// </summary>
      internal void RenderMarksAtPoint(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, IDrawTarget dst, IDrawTarget oldDst, int offsetLeft, int offsetTop, bool drawHidden, System.Object selection, int selectionIndex, IImGearRectangle updateRect)
      {
         if (dst is DrawContext && oldDst is DrawContext)
         {
            // Copied before Offset so that the rectangle the caller passed in is not moved.
            updateRect = new ImGearRectangle(updateRect);
            updateRect.Offset(offsetLeft, offsetTop);

            DrawContext where = dst as DrawContext;
            DrawContext oldWhere = oldDst as DrawContext;

            ViewTransform dc_coords = new PageCoordinateConverter(pageView, pageDisplay, this, oldWhere.GetGraphics(), offsetLeft, offsetTop);
            ViewTransform dc_coords_1 = new IdentityCoordinateConverter(pageView, pageDisplay, oldWhere.GetGraphics());

            dc_coords.Origin = new ImGearPoint(offsetLeft, offsetTop);
            dc_coords_1.Origin = new ImGearPoint(offsetLeft, offsetTop);

            ViewState coords1 = new ViewState(pageView, where, dc_coords, selectionIndex);
            coords1.IsHighlighted = drawHidden;
            coords1.AspectKind = AspectKind;
            coords1.RasterPage = m_page;
            coords1.Bounds = updateRect;
            coords1.DisplayBackground = pageDisplay.Background.Color;
            if (null != pageDisplay)
               if (null != pageDisplay.Page)
                  if (null != pageDisplay.Page.DIB)
                     coords1.Resolution = new ImGearResolution(pageDisplay.Page.DIB.ImageResolution);
            ViewState coords2 = new ViewState(pageView, where, dc_coords_1, selectionIndex);
            coords2.IsHighlighted = drawHidden;
            coords2.AspectKind = AspectKind;
            coords2.RasterPage = m_page;
            coords2.Bounds = updateRect;
            coords2.DisplayBackground = pageDisplay.Background.Color;
            if (null != pageDisplay)
               if (null != pageDisplay.Page)
                  if (null != pageDisplay.Page.DIB)
                     coords2.Resolution = new ImGearResolution(pageDisplay.Page.DIB.ImageResolution);

            List<int> hiddenGroups = GetHiddedGroups(Groups);


            // draw the marks now
            foreach (MarkEntry pmcBlock in marks)
            {
               if (AccessController != null)
               {
                  if (!AccessController.IsAccessAllowed(ImGearARTAccessRights.View, pmcBlock.Mark))
                     continue;
               }
               if (hiddenGroups != null && hiddenGroups.Count > 0)
               {
                  int index = hiddenGroups.BinarySearch(pmcBlock.Id);
                  if (0 <= index)
                  {
                     hiddenGroups.RemoveAt(index);
                     continue;
                  }
               }

               bool markVisible = pmcBlock.Mark.Visible; 
               if(markVisible)
               {
                  ViewState dc_coords_next = coords2;
                  if(pmcBlock.CoordinatesType == ImGearARTCoordinatesType.IMAGE_COORD)
                  {
                     if(null != pageDisplay.Page)
                        dc_coords_next = coords1;
                  }
                  //check if this mark data type is CUSTOM
                  //use custom drawing call
                  if (pmcBlock.Mark.Type == ImGearARTMarkType.CUSTOM)
                  {
                     String userDataType = ((ImGearARTCustomMark)pmcBlock.Mark).UserType;
                     ImGearARTCustomDrawingController controller = null;
                     controller = ImGearARTCustomDrawingController.GetCustomController(userDataType);
                     if (controller != null)
                           controller.InvokeDraw((ImGearARTCustomMark)pmcBlock.Mark, dc_coords_next, dc_coords_next.Handler.GetGraphics(), pmcBlock.Selected);
                  }
                  else
                  {
                     pmcBlock.Mark.Draw(dc_coords_next);
                     if (pmcBlock.Selected)
                     {
                        pmcBlock.Mark.DrawSelection(dc_coords_next);
                     }
                  }
               }
            }

         }
      }

      /// <summary>
      /// IDs of marks in hidden groups, sorted ascending. Returns null when no group is hidden.
      /// </summary>
      List<int> GetHiddedGroups(ImGearARTGroupArray groups)
      {
         List<int> hiddenGroups = null;
         foreach (ImGearARTGroup group in groups)
         {
            if (!group.Visible)
            {
               if (hiddenGroups == null)
                  hiddenGroups = new List<int>();

               for (int j = 0; j < group.Count; j++)
               {
                  MarkEntry pmc = group.GetEntry(j);
                  hiddenGroups.Add(pmc.Id);
               }
            }
         }
         if (hiddenGroups != null && hiddenGroups.Count > 0)
            hiddenGroups.Sort();

         return hiddenGroups;
      }

      /// <summary>
      /// Gets or sets the text specified as the Author for this annotations page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the text specified as the author for this annotations page.</para> 
      /// <note type="note">This property is not used by any other ART classes.</note>
      /// </remarks>
      public string Author
      {
         get 
         { 
            CheckViewAccess();
            return m_author; 
         }
         set 
         {
            CheckEditAccess();
            // The old value is read through the getter, which repeats the view check.
            string oldAuthor = Author;
            m_author = value; 

            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(6945), oldAuthor, value);
         }
      }

      /// <summary>
      /// The NoAccessCheck members skip the access controller but still record history. They use a
      /// different string-table key from the public property for the history record.
      /// </summary>
      internal string AuthorNoAccessCheck
      {
         get { return m_author; }
         set 
         {
            string oldAuthor = m_author;
            m_author = value; 

            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(6958), oldAuthor, value);
         }
      }

      /// <summary>
      /// Gets or sets the text to associate with the comments for this annotation page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the text to associate with the comments for this annotation page.</para>
      /// <note type="note">This property is not used by any other ART classes.</note>
      /// </remarks>
      public string Comments
      {
         get { CheckViewAccess();return m_comments; }
         set 
         {
            CheckEditAccess();
            string oldComments = Comments;
            m_comments = value;

            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(6997), oldComments, value);
         }
      }

      internal string CommentsNoAccessCheck
      {
         get { return m_comments; }
         set 
         {
            string oldComments = m_comments;
            m_comments = value;

            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7014), oldComments, value);
         }
      }

      /// <summary>
      /// Gets or sets the text to associate with the subject for this annotation page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the text to associate with the subject for this annotation page.</para>
      /// <note type="note">This property is not used by any other ART classes.</note>
      /// </remarks>
      public string Subject
      {
         get { CheckViewAccess();return m_subject; }
         set 
         {
            CheckEditAccess();
            string old = Subject;
            m_subject = value;
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7057), old, value);
         }
      }

      internal string SubjectNoAccessCheck
      {
         get { return m_subject; }
         set 
         {
            string old = m_subject;
            m_subject = value;
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7072), old, value);
         }
      }

      /// <summary>
      /// Gets or sets the text assigned, title, for this annotation page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the text assigned, title, for this annotation page.</para>
      ///     <note type="note">This property is not used by any other ART classes.</note>
      /// </remarks>
      public string Title
      {
         get 
         {
            CheckViewAccess();
            return m_title; 
         }
         set 
         { 
            CheckEditAccess();
            string old = Title;
            m_title = value;
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7113), old, value);
         }
      }

      internal string TitleNoAccessCheck
      {
         get { return m_title; }
         set 
         { 
            string old = m_title;
            m_title = value;
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7124), old, value);
         }
      }

      /// <summary>
      /// Gets the group list of an annotations page object. 
      /// </summary>
      /// <remarks>
      /// <para>This property returns the group list when the class is initialized.</para>
      /// </remarks>
      public ImGearARTGroupArray Groups
      {
         get 
         {
            CheckViewAccess();
            return GroupArray;
         }
      }

      /// <summary>
      /// Gets the number of marks in the annotations page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets the number of marks in the annotations page.</para>
      /// </remarks>
      public int MarkCount
      {
         get 
         {
            CheckViewAccess();
            int markCount = 0;
            foreach (ImGearARTGroup group in GroupArray)
               markCount += group.entries.Count;
            return markCount;
         }
      }

      /// <summary>
      /// Gets or sets whether the page supports MarksChanged events or not.  
      /// </summary>
      /// <remarks>
      /// <para>This property indicates whether the page supports MarksChanged events or not. If the MarksChanged 
      /// property is true, then a MarkAdded event will be triggered whenever a new mark is added to the page. If set 
      /// back to false, events will not be triggered when a mark is added. The MarksChanged flag does not affect events 
      /// for the 'MarkModified' or 'MarkSelectionChanged' properties, which are always triggered when they are changed, 
      /// regardless of whether the Marks Changed flag is true or false.</para>
      /// </remarks>
      public bool MarksChanged
      {
         get 
         {
            CheckViewAccess();
            return m_markChanged; 
         }
         set 
         {
            CheckEditAccess();
            m_markChanged = value; 
         }
      }

      internal bool MarksChangedNoAccessCheck
      {
         get
         {
            return m_markChanged;
         }
         set
         {
            m_markChanged = value;
         }
      }

      /// <summary>
      /// Gets or sets the aspect kind to associate with some of the ART marks in the annotations page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the aspect kind to associate with some of the ART marks in the annotations
      /// page.</para> 
      /// <para>If the annotation does not have a PopTextIcon, the popup mark image can be preserved in a raster page 
      /// assigned to the page's PopupTextIcon property.</para>
      /// </remarks>
      public ImGearARTAspectKind AspectKind
      {
         get 
         { 
            CheckViewAccess();
            return m_aspectKind; 
         }
         set 
         {
            CheckEditAccess();
            if (m_aspectKind == value)
               return;

            //must scale all the rulers first because of radius problems
            History.SuspendRecording();
            foreach (MarkEntry pmcBlock in marks)
            {
               ImGearARTMark mark = pmcBlock.Mark;
               ImGearARTRuler ruler = mark as ImGearARTRuler;
               ImGearARTMeasurementUnit uPerPixel;
               ImGearARTPolyRuler polyRuler;
               ImGearARTMeasurementUnit polyUPerPixel;
               if (null != ruler)
               {
                  uPerPixel = ruler.MeasurementUnit;
                  ruler.ApplyMeasurementUnit(uPerPixel, value);
               }
               else if (null != (polyRuler = mark as ImGearARTPolyRuler))
               {
                  polyUPerPixel = polyRuler.MeasurementUnit;
                  polyRuler.ApplyMeasurementUnit(polyUPerPixel, value);
               }
            }

            //record the aspect change
            ImGearARTAspectKind oldAspectKind = AspectKind;
            m_aspectKind = value;
            History.ResumeRecording();

            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7161), oldAspectKind, value);

            OnPropertyChanged(StringTable.GetString(7161));
         }
      }

      internal ImGearARTAspectKind AspectKindNoAccessCheck
      {
         get
         {
            return m_aspectKind;
         }
         set
         {
            ImGearARTAspectKind oldAspectKind = m_aspectKind;
            m_aspectKind = value;

            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7182), oldAspectKind, value);
         }
      }

      /// <summary>
      /// Gets or sets the icon associated with the popup icon.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the raster image associated with popup icon marks. If the value of this 
      /// property is null, PopTextIcon Flags of item marks are ignored.</para>
      /// <para>If the PopTextIcon property is null (Nothing in Visual Basic) and popup marks are drawn without a 
      /// specific icon there is an internal question mark icon drawn instead.</para>
      /// <para>Certain marks, like the popup mark, use a bitmap to do various functions which can rely on this 
      /// property. If there is no page object, the mark's PopTextIconFlag property is false (off). The bitmap is 2 
      /// bits in depth, 0 is unused, 1 is on, 2 is off, 3 is opaqued on, and 4 is opaqued off. A popup mark uses 
      /// this bitmap to show if the popup mark is invisible (1), it is opaqued to be visible (2).</para>
      /// </remarks>
      public ImGearRasterPage PopupTextIcon
      {
         get
         {
            CheckViewAccess();
            return m_page;
         }
         set 
         {
            CheckEditAccess();
            ImGearRasterPage old = PopupTextIcon;
            m_page = value;
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(2227), old, value);

            OnPropertyChanged(StringTable.GetString(2227));
         }
      }

      /// <summary>
      /// Gets the dictionary containing annotation page attributes.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets the dictionary keyed by a string containing a vector of byte unique to the derived 
      /// instance of the ART annotation page, as specified by the developer.</para>
      /// </remarks>
      public IDictionary<string, string> UserDataAttributes
      {
         get 
         {
            CheckViewAccess();
            return m_userData;
         }
      }

      internal IDictionary<string, string> UserDataAttributesNoAccessCheck
      {
         get
         {
            return m_userData;
         }
      }

      /// <summary>
      /// Gets or sets the access controller to associate with this annotation page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the access controller to associate with this annotation page. If set to 
      /// null then this object will not control access to any of its members. If set to a valid reference of its 
      /// instance, all attempts to access protected members of this class will be redirected to the access 
      /// controller.</para>
      /// </remarks>
      public ImGearARTAccessController AccessController
      {
         get
         {
            return m_accessController;
         }
         // No access check applies when replacing the controller. The old controller is detached
         // from this page before the new one is pushed to the group array, every group and every
         // mark, and the page is attached last.
         set
         {
            if (m_accessController != null)
               m_accessController.Page = null;
            m_accessController = value;
            GroupArray.AccessController = value;
            foreach (ImGearARTGroup group in GroupArray.groups)
            {
               group.AccessController = m_accessController;
               foreach (MarkEntry pmcBlock in group.entries)
               {
                  pmcBlock.Mark.AccessController = value;
               }            
            }
            if (m_accessController != null)
               m_accessController.Page = this;
         }
      }

      /// <summary>
      /// Gets or sets the secure attribute used to indicate a password protected ImGearARTPage object.
      /// </summary>
      public ImGearARTSecureObjectData SecureObjectData
      {
         get { return m_artSecureObjectData; }
         set { m_artSecureObjectData = value; }
      }

      /// <summary>
      /// Gets or sets the resolution of an object.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets or sets the resolution of an object ImGearResolution.</para> 
      /// </remarks>
      public IImGearResolution Resolution
      {
         get 
         {
            return m_resolution; 
         }
         set 
         {
            IImGearResolution old = Resolution;
            m_resolution = value; 
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7229), old, value);

            OnPropertyChanged(StringTable.GetString(7229));
         }
      }

      /// <summary>
      /// Gets the history object for annotation page.  
      /// </summary>
      /// <remarks>
      /// <para>This property gets the history object for an annotation page object ImGearARTHistory.</para>
      /// </remarks>
      public ImGearARTHistory History
      {
         get
         {
            return m_history;
         }
      }

      /// <summary>
      /// Adds an annotations mark to a group specified by its name.  
      /// </summary>
      /// <remarks>
      /// <para>This method adds an <paramref name="mark"/> to a group specified by its name. Adding an annotations 
      /// marks automatically assigns it a sequentially assigned identification number.</para>
      /// <para>In the case that there is no <paramref name="groupName"/> assigned, invoke AddMark without passing
      /// <paramref name="groupName"/> and the mark will automatically be added to a group whose name is internally
      /// derived based on the ImGearARTPage class.</para>
      /// </remarks>
      /// <returns>The identification number of the added mark.</returns>
      /// <param name="mark">The ImGearARTMark to add to the page.</param>
      /// <param name="type">ImGearARTCoordinatesType for the added mark. For vector images use
      /// ImGearARTCoordinatesType.IMAGE_COORD.</param>
      /// <param name="groupName">The name of the group this mark is part of.</param>
      public int AddMark(ImGearARTMark mark, ImGearARTCoordinatesType type, String groupName)
      {
         ImGearART.CheckLicense();
         // A mark can belong to only one group. The error message differs by whether that group is
         // attached to a page.
         if(mark.ParentGroup != null)
            ImGearException.ThrowError(MarkAlreadyAddedError, 
               mark.ParentGroup.ParentPage != null ? StringTable.GetString(6788) : StringTable.GetString(6719));

         // A null group name falls back to the overload that uses group index 0.
         if(groupName == null)
            return AddMark(mark, type);
         // The ID is taken before the Create check runs, so a denied add still moves the ID
         // counter forward.
         MarkEntry pmcBlock = new MarkEntry(mark, type, NextMarkId());
         CheckAccess(ImGearARTAccessRights.Create, pmcBlock.Mark);
         pmcBlock.Mark.AccessController = AccessController;
         return AddToGroupByName(pmcBlock, groupName);
      }

      /// <summary>
      /// Adds an annotations mark to a group specified by its index.  
      /// </summary>
      /// <remarks>
      /// <para>This method adds an <paramref name="mark"/> to a group specified by its index. Adding an annotations 
      /// marks automatically assigns it a sequentially assigned identification number.</para>
      /// <para>In the case that there is no 'groupName' assigned, invoke 'AddMark' without passing 'groupName' and the 
      /// mark will automatically be added to a group whose name is internally derived based on the ImGearARTPage class.</para>
      /// </remarks>
      /// <returns>The identification number of the added mark.</returns>
      /// <param name="mark">The ImGearARTMark to add to the page.</param>
      /// <param name="type">ImGearARTCoordinatesType for the added mark. For vector images use
      /// ImGearARTCoordinatesType.IMAGE_COORD.</param>
      /// <param name="groupIndex">The index of the group this mark is part of.</param>
      public int AddMark(ImGearARTMark mark, ImGearARTCoordinatesType type, int groupIndex)
      {
         ImGearART.CheckLicense();
         if (mark.ParentGroup != null)
            ImGearException.ThrowError(MarkAlreadyAddedError, 
               mark.ParentGroup.ParentPage != null ? StringTable.GetString(6788) : StringTable.GetString(6719));
         // Only this overload creates a default group. The by-name overload relies on GetGroup to
         // supply the group.
         if(GroupArray.Count == 0) //if there's no groups create a default group
         {
            ImGearARTGroup defaultGroup = new ImGearARTGroup(StringTable.GetString(2893), null);
            defaultGroup.AccessController = m_accessController;
            GroupArray.Add(defaultGroup);
         }
         MarkEntry pmcBlock = new MarkEntry(mark, type, NextMarkId());
         CheckAccess(ImGearARTAccessRights.Create, pmcBlock.Mark);
         pmcBlock.Mark.AccessController = AccessController;

         return AddToGroupByIndex(pmcBlock, groupIndex);
      }

      /// <summary>
      /// Adds an annotations mark to a page.  
      /// </summary>
      /// <remarks>
      /// <para>This method adds an annotations mark to a page. Adding an annotations marks automatically assigns it 
      /// a sequentially assigned identification number.</para>  
      /// <para>In the case that there is no group name assigned to the added mark, the mark will automatically be 
      /// added to a group whose name is internally derived based on the ImGearARTPage class.</para>
      /// </remarks>
      /// <param name="mark">The ImGearARTMark to add to the page.</param>
      /// <param name="type">ImGearARTCoordinatesType for the added mark. For vector images use
      /// ImGearARTCoordinatesType.IMAGE_COORD.</param>
      /// <returns>The identification number of the added mark.</returns>
      public int AddMark(ImGearARTMark mark, ImGearARTCoordinatesType type)
      {
         ImGearART.CheckLicense();
         // Uses group index 0, which the overload above creates when the page has no groups.
         return AddMark(mark, type, 0);
      }

      /// <summary>
      /// Performs a hit test between an active ImGearPageDisplay mark and a passed in point.  
      /// </summary>
      /// <remarks>
      /// <para>This method is called when the user performs a hit test between an active ImGearPageDisplay mark and 
      /// the passed in point.</para>
      /// <para>Hit testing allows a user to determine if a graphics element is at a specified point. In application, it 
      /// is common to allow users to select an element with a mouse click. For example, users could detect whether 
      /// and which mark, specified by the ID handle, existed directly under a mouse pointer device, or in a specified 
      /// region of a document by finding the point in the document to which the mouse corresponded. It would then be able 
      /// to determine if and which graphic is under that mouse click point using this method.</para>
      /// <para>The points in <paramref name="devicePoint"/> are in device coordinates, and are relative to the upper left 
      /// corner of the page.</para>
      /// </remarks>
      /// <returns>Returns the mark Id found at the given point, or -1 if no marks were found. </returns>
      /// <param name="devicePoint">The point at which to perform the hit test.</param>
      /// <param name="pageView">The view in which the page is currently displayed.</param>
      /// <param name="pageDisplay">The ImGearPageDisplay to use when drawing.</param>
      /// <param name="graphics">The device context to test the point against.</param>
      /// <param name="offsetLeft">The offset left of the page coordinates to test against.</param>
      /// <param name="offsetTop">The offset top of the page coordinates to test against.</param>
      public int HitTest(ImGearPoint devicePoint, 
                         IImGearScrollableView pageView, 
                         ImGearPageDisplay pageDisplay, 
                         System.Drawing.Graphics graphics,
                         int offsetLeft, 
                         int offsetTop)
      {
         DrawContext identityMCT = new DrawContext(graphics, pageView);
         return HitTestInternal(devicePoint, pageView, pageDisplay, identityMCT, offsetLeft, offsetTop);
      }

      internal int HitTestInternal(ImGearPoint devicePoint, 
                           IImGearScrollableView pageView, 
                           ImGearPageDisplay pageDisplay, 
                           DrawContext dst,
                           int offsetLeft, 
                           int offsetTop)
      {
         CheckViewAccess();
         ViewTransform dc_coords = new PageCoordinateConverter(pageView, pageDisplay, this, dst.GetGraphics(), offsetLeft, offsetTop);
         ViewTransform dc_coords_1 = new IdentityCoordinateConverter(pageView, pageDisplay, dst.GetGraphics());

         ViewState coords1 = new ViewState(pageView, dst, dc_coords);
         coords1.RasterPage = m_page;
         ViewState coords2 = new ViewState(pageView, dst, dc_coords_1);
         coords2.RasterPage = m_page;

         List<int> hiddenGroups = GetHiddedGroups(Groups);

         // Walks from top to bottom and returns the first mark that hits, so overlapping marks
         // resolve to the one drawn last.
         for(int i = marks.Count -1; i >= 0; i--)
         {
            MarkEntry pmcBlock = marks[i];

            if (AccessController != null)
            {
               if (!AccessController.IsAccessAllowed(ImGearARTAccessRights.View, pmcBlock.Mark))
                  continue;
            }

            if (hiddenGroups != null && hiddenGroups.Count > 0)
            {
               int index = hiddenGroups.BinarySearch(pmcBlock.Id);
               if (0 <= index)
               {
                  hiddenGroups.RemoveAt(index);
                  continue;
               }
            }

            if (pmcBlock.Mark.Visible)
            {
               ImGearARTMarkHitTest hitTestResult = ImGearARTMarkHitTest.OUTSIDE;
               if(pmcBlock.CoordinatesType == ImGearARTCoordinatesType.IMAGE_COORD)
               {
                  hitTestResult = pmcBlock.Mark.HitTestByRendering(devicePoint, coords1, pmcBlock.Selected);
               }
               else
               {
                  hitTestResult = pmcBlock.Mark.HitTestByRendering(devicePoint, coords2, pmcBlock.Selected);
               }
               // Only a hit on the mark body counts. Any other result, such as a hit on a
               // selection handle, moves on to the mark below.
               if(hitTestResult == ImGearARTMarkHitTest.ONMARK)
                  return pmcBlock.Id;
            }
         }

         // Returned when no mark is hit.
         return -1;
      }


      /// <summary>
      /// Converts the points in an array to a different coordinate space.  
      /// </summary>
      /// <remarks>
      /// <para>This method converts the points in the array <paramref name="points"/> to different coordinate spaces depending on the 
      ///  value of <paramref name="mode"/>.</para>
      /// </remarks>
      /// <param name="pageView">The view in which the page is currently displayed.</param>
      /// <param name="pageDisplay">The ImGearPageDisplay to use when drawing.</param>
      /// <param name="graphics">The device context to test the point against.</param>
      /// <param name="mode">Identifies the coordinate space to convert the point values to.</param>
      /// <param name="points">An array of points (ImGearPoint) that needs to be converted to another coordinate space.</param>
      public void ConvertCoordinates(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, System.Drawing.Graphics graphics,
                                     ImGearCoordConvModes mode, Array points)
      {
         CheckViewAccess();
         PageCoordinateConverter dc_coords = new PageCoordinateConverter(pageView, pageDisplay, this, graphics, 0, 0);
         switch(mode)
         {
            case ImGearCoordConvModes.IMAGE_TO_DEVICE:
               dc_coords.ConvertToDisplay(points);
               break;
            case ImGearCoordConvModes.DEVICE_TO_IMAGE:
               dc_coords.ConvertToPage(points);
               break;
         }
      }


      /// <summary>
      /// Converts the points in an array to a different coordinate space.  
      /// </summary>
      /// <remarks>
      /// <para>This method converts the points in the array <paramref name="points"/> to different coordinate spaces depending on the 
      ///  value of <paramref name="mode"/>.</para>
      /// </remarks>
      /// <param name="pageView">The view in which the page is currently displayed.</param>
      /// <param name="pageDisplay">The ImGearPageDisplay to use when drawing.</param>
      /// <param name="mode">Identifies the coordinate space to convert the point values to.</param>
      /// <param name="points">An array of points (ImGearPoint) that needs to be converted to another coordinate space.</param>
      public void ConvertCoordinates(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay, 
                                     ImGearCoordConvModes mode, Array points)
      {
         CheckViewAccess();

         ImGearPageDisplay pd = null;

         // Only a concrete ImGearPageDisplay is supported. Any other implementation returns
         // silently with the points unchanged.
         if (pageDisplay.InternalUseOnly() is ImGearPageDisplay)
         {
            pd = (ImGearPageDisplay)pageDisplay.InternalUseOnly();
         }
         else
         {
            return;
         }

         UnitConverter dc_coords = new ScaledPageMapper(pageView, pd, this, null, 0, 0, 1d);
         switch(mode)
         {
            case ImGearCoordConvModes.IMAGE_TO_DEVICE:
               // The mode-to-method pairing here is the reverse of the overload above:
               // IMAGE_TO_DEVICE calls ToLogical, and DEVICE_TO_IMAGE calls ToDevice.
               dc_coords.ToLogical(points);
               break;
            case ImGearCoordConvModes.DEVICE_TO_IMAGE:
               dc_coords.ToDevice(points);
               break;
         }
      }

      /// <summary>
      /// Changes the coordinate system for a passed in mark to the mark specified by its identification number.  
      /// </summary>
      /// <remarks>
      /// <para>This method changes the coordinate system for the mark specified by its identification number, 
      /// <paramref name="markId"/>, to the specified coordinate system as defined by the 'ART.CoordinatesType'.</para>
      /// </remarks>
      /// <param name="markId">The ID number of the mark to change the coordinate system for.</param>
      /// <param name="type">The coordinate system to change to, it can be device or image coordinates.</param>
      public void MarkSetCoordType(int markId, ImGearARTCoordinatesType type)
      {
         MarkEntry pmcBlock = FindEntryById(markId);
         if (pmcBlock != null)
         {
            CheckAccess(ImGearARTAccessRights.Edit, pmcBlock.Mark);
            pmcBlock.CoordinatesType = type;
         }
      }


      /// <summary>
      /// Changes the coordinate system for a passed in mark.  
      /// </summary>
      /// <remarks>
      /// <para>This method changes the coordinate system for mark <paramref name="mark"/> specified to the specified coordinate system as defined by the 
      /// 'ART.CoordinatesType'.</para>
      /// </remarks>
      /// <param name="mark">The mark to change the coordinate system for.</param>
      /// <param name="type">The coordinate system to change to, it can be device or image coordinates.</param>
      public void MarkSetCoordType(ImGearARTMark mark, ImGearARTCoordinatesType type)
      {
         CheckAccess(ImGearARTAccessRights.Edit, mark);
         // Changes every entry that holds this mark, with no page-level check.
         foreach(ImGearARTGroup group in this.GroupArray)
         {
            foreach(MarkEntry pmcBlock in group.entries)
               if(pmcBlock.Mark == mark)
                  pmcBlock.CoordinatesType = type;
         }
      }

      /// <summary>
      /// Sets the coordinates type for each mark, either device or image coordinates.  
      /// </summary>
      /// <remarks>
      /// <para>This method sets each mark on an annotations page to a specific coordinate type, meaning that every mark's 
      /// points are set to the specified <paramref name="type"/> coordinate system; either image or device coordinates.</para>
      /// </remarks>
      /// <param name="type">The coordinate system to use for every mark on a page, it can be device or image coordinates.</param>
      public void SetCoordType(ImGearARTCoordinatesType type)
      {
         foreach (ImGearARTGroup group in Groups)
         {
            // Groups and marks the controller denies are skipped silently instead of throwing.
            if (AccessController != null)
            {
               if (!AccessController.IsAccessAllowed(ImGearARTAccessRights.View, group))
                  continue;
            }

            foreach (MarkEntry pmc in group.entries)
            {
               if (AccessController != null)
               {
                  if (!AccessController.IsAccessAllowed(ImGearARTAccessRights.Edit, pmc.Mark))
                     continue;
               }

               pmc.CoordinatesType = type;
            }
         }
      }

      /// <summary>
      /// Removes all marks on an annotations page.  
      /// </summary>
      /// <remarks>
      /// <para>This method removes all marks on an annotations page.</para>
      /// </remarks>
      public void RemoveMarks()
      {
         // The groups are cleared first. ResetState then replaces the group array and the
         // drawing-order list.
         Groups.RemoveAll();
         ResetState();
      }

      /// <summary>
      /// Removes annotations marks.  
      /// </summary>
      /// <remarks>
      /// <para>This method removes each of the annotations marks passed in as an argument.</para>
      /// </remarks>
      /// <param name="marks">The array containing all of the marks that will be removed.</param>
      public void RemoveMarks(ArrayList marks)
      {
         foreach (ImGearARTMark mark in marks)
            MarkRemove(mark);
      }

      /// <summary>
      /// Given the mark identification numbers, this method removes annotations marks.  
      /// </summary>
      /// <remarks>
      /// <para>This method removes the annotations marks specified by their mark identification numbers.</para>
      /// </remarks>
      /// <param name="marksIds">The mark identification numbers of the marks.</param>
      public void RemoveMarks(int[] marksIds)
      {
         foreach (int id in marksIds)
            MarkRemove(id);
      }

      /// <summary>
      /// Changes the status of all of the marks on an annotations page.  
      /// </summary>
      /// <remarks>
      /// <para>This method alters the selection of all marks on an annotations page.</para>
      /// </remarks>
      /// <param name="state">Selection state. Boolean value of true if selected and false if no.</param>
      public void SelectMarks(bool state)
      {
         //push off any seletion changes
         bool groupingOn = History.IsGroupingHistoryOn;
         if (History.IsEnabled)
         {
            if (History.IsSelectionRecorded)
            {               
               if (!groupingOn)
                  History.BeginGroupingHistory();
            }
         }
         foreach (ImGearARTGroup group in Groups)
         {
            foreach (MarkEntry pmc in group.entries)
            {
               // Events and history records fire only for marks whose state actually changes.
               if (pmc.Selected != state)
               {
                  pmc.Selected = state;
                  if (History.IsEnabled)
                  {
                     if (History.IsSelectionRecorded)
                     {
                        History.RecordSelection(pmc);
                     }
                  }
                  OnMarkSelectionChanged(new ImGearARTMarkEventArgs(pmc.Mark));
               }
            }
         }
         //pop off any selection records
         if (History.IsEnabled)
         {
            if (History.IsSelectionRecorded)
            {               
               if (!groupingOn)
                  History.EndGroupingHistory();
            }
         }
      }

      /// <summary>
      /// Obtains the ImGearARTMark for a the passed in id.
      /// </summary>
      public ImGearARTMark MarkGet(int markId)
      {
         MarkEntry pmcBlock = FindEntryById(markId);
         if (pmcBlock != null)
         {
            CheckViewAccess(pmcBlock.Mark);
            return pmcBlock.Mark;
         }
         return null;
      }

      /// <summary>
      /// Sets the the mark's selection state, either it is selected or not selected.  
      /// </summary>
      /// <remarks>
      /// <para>This method changes the status of a mark, indicated by its markId number, to selected or unselected.</para>
      /// </remarks>
      /// <param name="markId">The mark identification number of the mark.</param>
      /// <param name="state">Selection state. Boolean value of true if selected and false if no.</param>
      public void MarkSelect(int markId, bool state)
      {
         MarkEntry pmcBlock = FindEntryById(markId);
         if(pmcBlock != null)
         {
            CheckEditAccess(pmcBlock.Mark);
            if(pmcBlock.Selected != state)
            {
               pmcBlock.Selected = state;
               if (History.IsEnabled && History.IsSelectionRecorded)
                  History.RecordSelection(pmcBlock);

               OnMarkSelectionChanged(new ImGearARTMarkEventArgs(pmcBlock.Mark));
            }
         }
      }

      /// <summary>
      /// Sets the mark selection state, either it is selected or not selected.  
      /// </summary>
      /// <remarks>
      /// <para>This method sets the mark selection state for a mark, as indicated by the passed in mark, to selected or 
      /// unselected.</para>
      /// </remarks>
      /// <param name="mark">The ART mark object to change the status of to selected or unselected.</param> 
      /// <param name="state">Selection state. Boolean value of true if selected and false if no.</param>
      public void MarkSelect(ImGearARTMark mark, bool state)
      {
         CheckEditAccess(mark);
         foreach (ImGearARTGroup group in Groups)
         {
            foreach (MarkEntry pmc in group.entries)
            {
               if (pmc.Mark == mark)
               {
                  if (pmc.Selected != state)
                  {
                     pmc.Selected = state;
                     if (History.IsEnabled)
                     {
                        if (History.IsSelectionRecorded)
                        {
                           History.RecordSelection(pmc);
                        }
                     }

                     OnMarkSelectionChanged(new ImGearARTMarkEventArgs(mark));
                  }
               }
            }
         }
      }

      /// <summary>
      /// Removes an annotations mark.  
      /// </summary>
      /// <remarks>
      /// <para>This method removes an annotations mark as specified by its identification number.</para>
      /// </remarks>
      /// <param name="markId">The mark identification number of the mark.</param>
      public void MarkRemove(int markId)
      {
         // Removal goes through group.RemoveAt only. Because this loop returns right after, the
         // index shift from removing does not matter. The removed mark's ID becomes -1 and its
         // controller is cleared.
         foreach(ImGearARTGroup group in Groups)
         {
            for(int i = 0; i < group.Count; i++)
            {
               MarkEntry pmc = group.entries[i] as MarkEntry;
               if(pmc.Id == markId)
               {
                  CheckAccess(ImGearARTAccessRights.Delete, pmc.Mark);
                  ImGearARTMark mark = pmc.Mark;
                  group.RemoveAt(i);
                  if (mark != null)
                  {
                     mark.AccessController = null;
                     mark.Id = -1;
                  }
                  return;
               }
            }
         }
      }

      /// <summary>
      /// Removes an annotations mark.  
      /// </summary>
      /// <remarks>
      /// <para>This method removes an annotations mark as specified by its reference example.</para>
      /// </remarks>
      /// <param name="mark">The ART mark object to remove.</param> 
      public void MarkRemove(ImGearARTMark mark)
      {
         // The Delete check runs before the search, so it throws even when the mark is not on this
         // page.
         CheckAccess(ImGearARTAccessRights.Delete, mark);
         foreach(ImGearARTGroup group in GroupArray)
         {
            for(int i = 0; i < group.entries.Count; i++)
            {
               MarkEntry pmc = group.entries[i] as MarkEntry;
               if(pmc.Mark == mark)
               {
                  group.RemoveAt(i);
                  if (mark != null)
                  {
                     mark.AccessController = null;
                     mark.Id = -1;
                  }
                  return;
               }
            }
         }
      }

      /// <summary>
      /// Gets whether an annotation mark has been selected.  
      /// </summary>
      /// <remarks>
      /// <para>This method returns whether an annotation mark, provided as an example reference, has been 
      /// selected or not; selected is true, not selected is false.</para>
      /// </remarks>
      /// <param name="mark">The ART mark object to check whether it has been selected or not.</param> 
      public bool MarkIsSelected(ImGearARTMark mark)
      {
         CheckViewAccess();
         foreach (ImGearARTGroup group in Groups)
         {
            foreach (MarkEntry pmc in group.entries)
            {
               if (pmc.Mark == mark)
                  return pmc.Selected;
            }
         }
         return false;
      }

      /// <summary>
      /// Gets whether an annotation mark has been selected.  
      /// </summary>
      /// <remarks>
      /// <para>This method returns whether an annotation mark, provided by its identification number, has been 
      /// selected or not; selected is true, not selected is false.</para>
      /// </remarks>
      /// <param name="markId">The mark identification number of the mark to be tested.</param>
      public bool MarkIsSelected(int markId)
      {
         CheckViewAccess();
         MarkEntry mg = FindEntryById(markId);
         return (mg != null && mg.Selected);
      }

      /// <summary>
      /// Gets whether an annotation mark is valid
      /// </summary>
      /// <remarks>
      /// <para>This method returns if the annotation mark is valid in the current annotations page; valid is true, 
      /// not valid is false.</para>
      /// </remarks>
      /// <param name="markId">The mark identification number of the mark to be tested.</param>
      public bool MarkIsValid(int markId)
      {
         CheckViewAccess();
         MarkEntry mg = FindEntryById(markId);
         return (mg != null);
      }

      /// <summary>
      /// Gets whether an annotation mark is valid
      /// </summary>
      /// <remarks>
      /// <para>This method returns if the annotation mark is valid in the current annotations page; valid is true, 
      /// not valid is false.</para>
      /// </remarks>
      /// <param name="mark">The ART mark object to check.</param> 
      public bool MarkIsValid(ImGearARTMark mark)
      {
         CheckViewAccess();
         MarkEntry mg = FindEntryByMark(mark);
         return (mg != null);
      }

      /// <summary>
      /// Constructs a new mark enumerator.  
      /// </summary>
      /// <remarks>
      /// <para>This method returns an enumerator of the marks of the given annotations page.</para>
      /// </remarks>
      /// <returns>An enumerator of the given annotations page.</returns>
      public ImGearARTPageEnumerator GetEnumerator()
      {
         CheckViewAccess();
         return new ImGearARTPageEnumerator(this);
      }

      /// <summary>
      /// Rotates all of the marks by the specified amount.
      /// </summary>
      /// <param name="center">The center point to rotate at.</param>
      /// <param name="rotationValue">The power of 90 degrees (ImGearRotationValues) to rotate by (right angles only).</param>
      public void Rotate(ImGearPoint center, ImGearRotationValues rotationValue)
      {
         // Grouping makes the transform of every mark a single undo step, unless the caller
         // already opened a group.
         bool groupingOn = History.IsGroupingHistoryOn;
         if (!groupingOn)
            History.BeginGroupingHistory();

         foreach (ImGearARTMark mark in this)
         {
            mark.Rotate(center, rotationValue);
         }

         if (!groupingOn)
            History.EndGroupingHistory();
      }

      /// <summary>
      /// Flips all of the marks by the specified amount.
      /// </summary>
      /// <param name="center">The center point to rotate at.</param>
      /// <param name="flipMode">The ImGearFlipModes to flip at.</param>
      public void Flip(ImGearPoint center, ImGearFlipModes flipMode)
      {
         bool groupingOn = History.IsGroupingHistoryOn;
         if (!groupingOn)
            History.BeginGroupingHistory();

         foreach (ImGearARTMark mark in this)
         {
            mark.Flip(center, flipMode);
         }

         if (!groupingOn)
            History.EndGroupingHistory();
      }

      /// <summary>
      /// Scales all the marks by passed-in amounts.
      /// </summary>
      /// <param name="scaleX">The X amount to scale by.</param>
      /// <param name="scaleY">The Y amount to scale by.</param>
      public void Scale(double scaleX, double scaleY)
      {
         bool groupingOn = History.IsGroupingHistoryOn;

         if (!groupingOn)
            History.BeginGroupingHistory();

         foreach (ImGearARTMark mark in this)
         {
            mark.Scale(scaleX, scaleY);
         }

         if (!groupingOn)
            History.EndGroupingHistory();
      }

      #region IEnumerable Members

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return new MarkIdEnumerator2(this);
      }

      IImGearARTMarkIDEnumerator IImGearARTMarkIDEnumerable.GetEnumerator()
      {
         return new MarkIdEnumerator2(this);
      }
      #endregion

      /// <summary>
      /// Brings the given mark to front.  
      /// </summary>
      /// <remarks>
      /// <para>This method brings the given mark to the front, thus modifying the Z ordering of the display.</para>
      /// </remarks>
      public void MarkBringToFront(ImGearARTMark mark)
      {
         CheckEditAccess(mark);

         MarkEntry pmcBlock = FindEntryByMark(mark);
         if (pmcBlock != null)
         {
            // When Z order is recorded, the order before the change is captured as a string of
            // IDs, then stored with the new order through RecordGroupRename so it can be undone.
            string groupName;
            if (!History.IsEnabled || !History.IsZOrderRecorded)
               groupName = String.Empty;
            else
               groupName = ZOrder;

            // Remove followed by Add moves the entry to the end of the list, which is the top of
            // the drawing order. Group membership does not change.
            bool removed = marks.Remove(pmcBlock);
            int index = marks.Add(pmcBlock);

            OnMarkZOrderChanged(new ImGearARTMarkEventArgs(pmcBlock.Mark));

            if (History.IsEnabled)
            {
               if (History.IsZOrderRecorded)
                  History.RecordGroupRename(ZOrder, groupName);
            }
         }
      }

      /// <summary>
      /// Brings the given mark to front and updates the ART annotation page.
      /// </summary>
      public void MarkBringToFront(int markId)
      {
         CheckEditAccess();
         MarkEntry pmcBlock = FindEntryById(markId);
         if (pmcBlock != null)
         {
            string groupName;
            if (!History.IsEnabled || !History.IsZOrderRecorded)
               groupName = String.Empty;
            else
               groupName = ZOrder;

            CheckEditAccess(pmcBlock.Mark);
            bool removed = marks.Remove(pmcBlock);
            int index = marks.Add(pmcBlock);
            OnMarkZOrderChanged(new ImGearARTMarkEventArgs(pmcBlock.Mark));

            if (History.IsEnabled)
            {
               if (History.IsZOrderRecorded)
                  History.RecordGroupRename(ZOrder, groupName);
            }
         }
      }

      /// <summary>
      /// Sends the given mark to back.  
      /// </summary>
      /// <remarks>
      /// <para>This method sends the given mark to the back, thus modifying the Z ordering of the display.</para>
      /// </remarks>
      public void MarkSendToBack(ImGearARTMark mark)
      {
         CheckEditAccess();
         CheckEditAccess(mark);
         MarkEntry pmcBlock = FindEntryByMark(mark);
         if (pmcBlock != null)
         {
            string groupName;
            if (!History.IsEnabled || !History.IsZOrderRecorded)
               groupName = String.Empty;
            else
               groupName = ZOrder;

            marks.Remove(pmcBlock);
            // Index zero is drawn first, so the mark goes to the bottom.
            marks.InsertAt(0, pmcBlock);

            OnMarkZOrderChanged(new ImGearARTMarkEventArgs(pmcBlock.Mark));

            if (History.IsEnabled)
            {
               if (History.IsZOrderRecorded)
                  History.RecordGroupRename(ZOrder, groupName);
            }
         }
      }

      /// <summary>
      /// Sends the given mark to the back and updates an ART annotation page.
      /// </summary>
      public void MarkSendToBack(int markId)
      {
         CheckEditAccess();
         MarkEntry pmcBlock = FindEntryById(markId);
         if (pmcBlock != null)
         {
            string groupName;
            if (!History.IsEnabled || !History.IsZOrderRecorded)
               groupName = String.Empty;
            else
               groupName = ZOrder;

            CheckEditAccess(pmcBlock.Mark);
            marks.Remove(pmcBlock);
            marks.InsertAt(0, pmcBlock);

            OnMarkZOrderChanged(new ImGearARTMarkEventArgs(pmcBlock.Mark));
            if (History.IsEnabled)
            {
               if (History.IsZOrderRecorded)
                  History.RecordGroupRename(ZOrder, groupName);
            }
         }
      }

      #region clipboard
      static internal void CopyToClipboard(ImGearARTPage page)
      {
         if (null == page)
            return;

         // The page is serialized to XML, then copied out as bytes in a private clipboard format.
         // The mark count goes in a second format so that PasteCount can read it without
         // deserializing.
         MemoryStream memStream = new MemoryStream();
         ArtPageSerializer.WritePageXml(page, memStream);
         BinaryPageStream mem = BinaryPageStream.FromStream(memStream);
         long tell = mem.Seek(0, StreamSeekOrigin.End);
         int cch = (int)mem.Length;
         tell = mem.Seek(0, StreamSeekOrigin.Begin);
         byte[] rgb = mem.ReadBytes(cch);

         System.Windows.Forms.DataFormats.Format format = System.Windows.Forms.DataFormats.GetFormat(StringTable.GetString(7250)); 
         System.Windows.Forms.DataFormats.Format format1 = System.Windows.Forms.DataFormats.GetFormat(StringTable.GetString(7269)); 

         System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject(format.Name, rgb);
         int count = page.MarkCount;
         data.SetData(format1.Name, count);
         try
         {
            System.Windows.Forms.Clipboard.SetDataObject(data);
         }
         catch (System.Threading.ThreadStateException)
         {
            ImGearException.ThrowError(ClipboardError, StringTable.GetString(7290));
         }
      }


      static internal ImGearARTPage ReadFromClipboard()
      {
         ImGearARTPage page = null;
         System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
         if (null == data)
            ImGearException.ThrowError(ClipboardError, StringTable.GetString(7290));

         System.Windows.Forms.DataFormats.Format format = System.Windows.Forms.DataFormats.GetFormat(StringTable.GetString(7250)); 
         System.Windows.Forms.DataFormats.Format format1 = System.Windows.Forms.DataFormats.GetFormat(StringTable.GetString(7269)); 
         // Returns null when the clipboard holds no data in the private format.
         byte[] rgb = (byte[])data.GetData(format.Name); 

         if (null != rgb)
         {
            MemoryStream memStream = new MemoryStream(rgb, false);

            page = ArtPageSerializer.DeserializePage(memStream, 0);
         }
         return page;
      }
      #endregion
      static internal void CopyMarksFrom(ImGearARTPage dstPage, ImGearARTPage srcPage)
      {
         foreach (ImGearARTGroup srcGroup in srcPage.Groups)
         {
            //Copy the marks
            foreach (MarkEntry pmcBlock in srcGroup.entries)
            {
               // Pasted marks are clones that go into groups of the same name. Each gets a fresh
               // ID in the destination and lands on top.
               dstPage.AddMark((ImGearARTMark)pmcBlock.Mark.Clone(), pmcBlock.CoordinatesType, srcGroup.Name);
            }
         }
      }


      static internal ImGearARTPage ExtractGroupPage(ImGearARTGroup group , bool deleteExtractions)
      {
         // The clones are made before the group is removed. The result is null when the group was
         // empty.
         ImGearARTPage page = group.ParentPage;
         ImGearARTPage dstPage = new ImGearARTPage(); 
         for(int i =0; i < group.Count ; i++)
         {
            MarkEntry pmc = group.GetEntry(i);
            dstPage.AddMark((ImGearARTMark)pmc.Mark.Clone(), pmc.CoordinatesType, group.Name);
         }
         if (deleteExtractions)
            page.Groups.Remove(group);
         if(dstPage.MarkCount > 0)
            return dstPage;

         return null;

      }

      static internal ImGearARTPage ExtractMarkPage(ImGearARTPage srcPage, ArrayList selectedMarks , bool deleteExtractions)
      {
         ImGearARTPage dstPage = new ImGearARTPage();
         // Marks not found on the source page are skipped. Removal happens only after every
         // selected mark has been cloned, so cut data is complete before any mark is deleted.
         foreach(ImGearARTMark mark in selectedMarks)
         {
            string groupName = "";
            MarkEntry pmcBlock = srcPage.FindEntryWithGroupByMark(mark,ref groupName);
            if(pmcBlock != null)
               dstPage.AddMark((ImGearARTMark)pmcBlock.Mark.Clone(), pmcBlock.CoordinatesType, groupName);
         }
         if (deleteExtractions)
         {
            foreach (ImGearARTMark mark in selectedMarks)
               srcPage.MarkRemove(mark);
         }

         if(dstPage.MarkCount > 0)
            return dstPage;

         return null;

      }

      static internal ImGearARTPage ExtractMarkIdPage(ImGearARTPage srcPage, int[] selectedIds , bool deleteExtractions)
      {
         ImGearARTPage dstPage = new ImGearARTPage();
         foreach(int id in selectedIds)
         {
            string groupName = "";
            MarkEntry pmcBlock = srcPage.FindEntryWithGroup(id,ref groupName);
            if(pmcBlock != null)
               dstPage.AddMark((ImGearARTMark)pmcBlock.Mark.Clone(), pmcBlock.CoordinatesType, groupName);
         }
         if (deleteExtractions)
         {
            foreach (int id in selectedIds)
               srcPage.MarkRemove(id);
         }

         // Returns null when nothing matched, so copying copies nothing and then CopyToClipboard
         // returns early.
         if(dstPage.MarkCount > 0)
            return dstPage;

         return null;

      }

      /// <summary>
      /// Copies the passed in ART mark, putting it on the clipboard.
      /// </summary>
      /// <param name="mark">The ImGearARTMark to copy.</param>
      public void MarkCopy(ImGearARTMark mark)
      {
         CheckViewAccess(mark);
         ArrayList a = new ArrayList();
         int c = a.Add(mark);
         ImGearARTPage m_tempARTPage = ExtractMarkPage(this, a , false);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Copies the passed in ART mark, putting it on the clipboard.
      /// </summary>
      /// <param name="markId">The mark ID to copy.</param>
      public void MarkCopy(int markId)
      {
         int[] a = new int[1];
         a[0] = markId;
         ImGearARTPage m_tempARTPage = ExtractMarkIdPage(this, a , false);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Cuts the passed in ART mark, putting it on the clipboard.
      /// </summary>
      /// <param name="mark">The ImGearARTMark to cut.</param>
      public void MarkCut(ImGearARTMark mark)
      {
         ArrayList a = new ArrayList();
         int q = a.Add(mark);
         ImGearARTPage m_tempARTPage = ExtractMarkPage(this, a , true);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Cuts the passed in ART mark, putting it on the clipboard.
      /// </summary>
      /// <param name="markId">The mark ID to cut.</param>
      public void MarkCut(int markId)
      {
         int[] a = new int[1];
         a[0] = markId;
         ImGearARTPage m_tempARTPage = ExtractMarkIdPage(this, a , true);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Copies the ART marks, putting it on the clipboard.
      /// </summary>
      /// <param name="marks">The list of ImGearARTMarks to copy.</param>
      public void CopyMarks(ArrayList marks)
      {
         ImGearARTPage m_tempARTPage = ExtractMarkPage(this, marks, false);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Copies the passed in ART marks, putting it on the clipboard.
      /// </summary>
      /// <param name="marksIds">The array of mark ID to copy.</param>
      public void CopyMarks(int[] marksIds)
      {
         ImGearARTPage m_tempARTPage = ExtractMarkIdPage(this, marksIds, false);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Cuts the passed in ART marks, putting them on the clipboard.
      /// </summary>
      /// <param name="marks">The array list of ImGearARTMarks to cut.</param>
      public void CutMarks(ArrayList marks)
      {
         ImGearARTPage m_tempARTPage = ExtractMarkPage(this, marks, true);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Cuts the passed in ART marks, putting them on the clipboard.
      /// </summary>
      /// <param name="markIds">The array of mark IDs to cut.</param>
      public void CutMarks(int[] markIds)
      {
         ImGearARTPage m_tempARTPage = ExtractMarkIdPage(this, markIds, true);

         CopyToClipboard(m_tempARTPage);
      }

      /// <summary>
      /// Pastes the ART marks currently on the clipboard into the annotation object.
      /// </summary>
      public void PasteMarks()
      {
         ImGearARTPage m_tempARTPage = ReadFromClipboard();
         if (m_tempARTPage != null)
         { 
            CopyMarksFrom(this, m_tempARTPage);
         }
      }


      /// <summary>
      /// Gets the number of ART marks currently on the clipboard which are able to be pasted.
      /// </summary>
      public int PasteCount
      {
         get
         {
            int count = 0;
            System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
            // The count written by CopyToClipboard, or 0 when that format is absent. A clipboard
            // with no data object throws instead.
            if (null != data)
            {
               System.Windows.Forms.DataFormats.Format format = System.Windows.Forms.DataFormats.GetFormat(StringTable.GetString(7269)); 
               object item = data.GetData(format.Name);
               if (null != item)
                  count = (int)item;
               return count;
            }
            else
               ImGearException.ThrowError(ClipboardError, StringTable.GetString(7290));
            return count;
         }
      }


      /// <summary>
      /// Gets or sets the marquee area of the raster image that you can use to size the ART mark to a specific size.
      /// </summary>
      public IImGearRectangle Bounds
      {
         get
         {
            CheckViewAccess();
            return m_bounds;
         }
         set
         {
            // Setting the same instance is a no-op. Null clears the bounds, and any other value
            // is wrapped in a new BoundsWrapper.
            if (object.ReferenceEquals(m_bounds, value))
               return;
            CheckEditAccess();
            IImGearRectangle oldId = Bounds;
            m_bounds = value == null ? null : new BoundsWrapper(value);
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7468), oldId, value);
            OnPropertyChanged(StringTable.GetString(7468));
         }
      }

      internal IImGearRectangle BoundsNoAccessCheck
      {
         get
         {
            return m_bounds;
         }
         set
         {
            if (object.ReferenceEquals(m_bounds, value))
               return;
            IImGearRectangle oldId = m_bounds;
            m_bounds = value == null ? null : new BoundsWrapper(value);
            if (History.IsEnabled)
               History.RecordPagePropertyChange(this, StringTable.GetString(7481), oldId, value);
            OnPropertyChanged(StringTable.GetString(7468));
         }
      }

      internal ImGearRectangle GetMarkBounds(ImGearPage image, IImGearScrollableView pageView)
      {
         ImGearRectangle result;
         //if null
         //find the page size
         //if page size is null
         //find the view size
         result = new ImGearRectangle();
         // The explicit Bounds take priority, then the whole image as inclusive pixel edges, then
         // the view's client area. For example, a 100x50 image gives 0,0 to 99,49.
         if (Bounds != null)
            result.CopyFrom(Bounds);
         else if (image != null)
         {
            result.Left = 0;
            result.Top = 0;
            result.Right = image.DIB.Width -1;
            result.Bottom = image.DIB.Height -1;
         }
         else if(pageView != null)
            result = pageView.ClientRectangle;
         return result;
      }

      /// <summary>
      /// Gets or sets the pages orientation
      /// </summary>
      public IImGearOrientation Orientation
      {
         get
         {
            CheckViewAccess();
            return m_orientation;
         }
         set
         {
            CheckEditAccess();
            // A null value throws here, before any state changes.
            if (m_orientation.Value != value.Value)
            {
               IImGearOrientation old = Orientation;
               m_orientation = new OrientationWrapper(value.Value);
               if (History.IsEnabled)
                  History.RecordPagePropertyChange(this, StringTable.GetString(1243), old, value);

               OnPropertyChanged(StringTable.GetString(1243));
            }
         }
      }

      /// <summary>
      /// Gets or sets the pages orientation
      /// </summary>
      internal IImGearOrientation OrientationNoCheckAccess
      {
         get
         {
            return m_orientation;
         }
         set
         {
            if (m_orientation.Value != value.Value)
            {
               IImGearOrientation old = m_orientation;
               m_orientation = new OrientationWrapper(value.Value);
               if (History.IsEnabled)
                  History.RecordPagePropertyChange(this, StringTable.GetString(2178), old, value);

               OnPropertyChanged(StringTable.GetString(1243));
            }
         }
      }
      #region events
      /// <summary>
      /// Fires when a mark is added to the object.  
      /// </summary>
      public event ImGearARTMarkEventHandler MarkAdded;
      /// <summary>
      /// Called when the given mark is added to the annotation page.
      /// </summary>
      /// <param name="e">ImGearARTMarkEventArgs</param>
      protected void OnMarkAdded(ImGearARTMarkEventArgs e)
      {
         m_markChanged = true;
         if (MarkAdded != null) 
            MarkAdded(this, e);
      }

      internal void RaiseMarkAdded(ImGearARTMark mark)
      {
         OnMarkAdded(new ImGearARTMarkEventArgs(mark));
      }

      /// <summary>
      /// Fires when a mark's Z ordering is changed.  
      /// </summary>
      public event ImGearARTMarkEventHandler MarkZOrderChanged;
      /// <summary>
      /// Called when the Z ordering for the given page is changed.
      /// </summary>
      /// <param name="e">The ImGearARTMarkEventArgs for MarkZOrderChanged.</param>
      protected void OnMarkZOrderChanged(ImGearARTMarkEventArgs e)
      {
         m_markChanged = true;
         if (MarkZOrderChanged != null) 
            MarkZOrderChanged(this, e);
      }

      internal void RaiseMarkZOrderChanged(ImGearARTMark mark)
      {
         OnMarkZOrderChanged(new ImGearARTMarkEventArgs(mark));
      }

      /// <summary>
      /// Fires when a mark is removed from the page.  
      /// </summary>
      public event ImGearARTMarkEventHandler MarkRemoved;
      /// <summary>
      /// Called when the given mark has been removed from the annotation page.
      /// </summary>
      /// <param name="e">The ImGearARTMarkEventArgs for MarkRemoved.</param>
      protected void OnMarkRemoved(ImGearARTMarkEventArgs e)
      {
         m_markChanged = true;
         if (MarkRemoved != null) 
            MarkRemoved(this, e);
      }

      internal void RaiseMarkRemoved(ImGearARTMark mark)
      {
         OnMarkRemoved(new ImGearARTMarkEventArgs(mark));
      }

      /// <summary>
      /// Fires when a mark's selection is change.  
      /// </summary>
      public event ImGearARTMarkEventHandler MarkSelectionChanged;
      /// <summary>
      /// Called when the selection for the given mark has changed.
      /// </summary>
      /// <param name="e">The ImGearARTMarkEventArgs for MarkSelectionChanged.</param>
      protected void OnMarkSelectionChanged(ImGearARTMarkEventArgs e)
      {
         m_markChanged = true;
         if (MarkSelectionChanged != null) 
            MarkSelectionChanged(this, e);
      }

      internal void RaiseMarkSelectionChanged(ImGearARTMark mark)
      {
         OnMarkSelectionChanged(new ImGearARTMarkEventArgs(mark));
      }

      /// <summary>
      /// Fires when a marks is changed.  
      /// </summary>
      public event ImGearARTMarkEventHandler MarkChanged;
      /// <summary>
      /// Called when the given mark has been modified.
      /// </summary>
      /// <param name="e">The ImGearARTMarkEventArgs for MarkChanged.</param>
      protected void OnMarkChanged(ImGearARTMarkEventArgs e)
      {
         m_markChanged = true;
         if (MarkChanged != null)
            MarkChanged(this, e);
      }
      #endregion

      /// <summary>
      /// The drawing order as a string built from the mark IDs, bottom first. It is used to record
      /// Z-order changes in history.
      /// </summary>
      internal string ZOrder
      {
         get
         {
            string currentOrder = string.Empty;
            foreach (MarkEntry pmcBlock in marks)
            {
               currentOrder = String.Format(StringTable.GetString(6233), currentOrder, pmcBlock.Id);
            }
            return currentOrder;
         }
      }

      private void CheckViewAccess()
      {
         if (m_accessController != null)
         {
            if (!m_accessController.IsAccessAllowed(ImGearARTAccessRights.View))
               throw new ImGearARTAccessDeniedException(ImGearARTAccessRights.View, this, this);
         }
      }

      private void CheckViewAccess(ImGearARTMark child)
      {
         if (m_accessController != null)
         {
            if (!m_accessController.IsAccessAllowed(ImGearARTAccessRights.View, child))
               throw new ImGearARTAccessDeniedException(ImGearARTAccessRights.View, this, child);
         }
      }

      private void CheckEditAccess()
      {
         if (m_accessController != null)
         {
            if (!m_accessController.IsAccessAllowed(ImGearARTAccessRights.Edit))
               throw new ImGearARTAccessDeniedException(ImGearARTAccessRights.Edit, this, this);
         }
      }

      private void CheckEditAccess(ImGearARTMark child)
      {
         if (m_accessController != null)
         {
            if (!m_accessController.IsAccessAllowed(ImGearARTAccessRights.Edit, child))
               throw new ImGearARTAccessDeniedException(ImGearARTAccessRights.Edit, this, child);
         }
      }

      private void CheckAccess(ImGearARTAccessRights accessRight, ImGearARTMark child)
      {
         if (m_accessController != null)
         {
            if (!m_accessController.IsAccessAllowed(accessRight, child))
               throw new ImGearARTAccessDeniedException(accessRight, this, child);
         }
      }

      /// <summary>
      /// In this case we are checking if the passed in object violates an access control. 
      /// If this is the case we do not push it off, however nor do we give error, 
      /// since we are doing a global thing here
      /// </summary>
      private bool IsNotHiddenFromAccessController(ImGearARTAccessRights accessRight, ImGearARTMark child)
      {
         if (m_accessController != null)
         {
            return m_accessController.IsAccessAllowed(accessRight, child);
         }
         return true;
      }
   }
}
