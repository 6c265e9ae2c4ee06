/*
 * Base class for annotation mark controllers. It holds a static registry that maps a type name to
 * one shared controller instance, and all access to the registry is guarded by a lock. The virtual
 * hooks for resizing, cursor handling, the properties window and mark creation do nothing by
 * default, return null, or return the given mark unchanged, so derived controllers override only
 * what they need. UpdateCursor is a shared hit test: it checks a mark point against the mouse
 * within ClickPrecision in device coordinates. View and Display are only settable from inside the
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.Windows.Controls
{
   public abstract class ImGearAnnotatorMarkController
   {
      global::A.LEF view;
      IImGearPageDisplay display;

      /// <summary>
      /// Shared by every controller type and thread. Each method below locks on this dictionary
      /// object, and keys use the default case-sensitive string comparison.
      /// </summary>
      private static Dictionary<string, ImGearAnnotatorMarkController> CustomControllersDictionary = new Dictionary<string, ImGearAnnotatorMarkController>();

      /// <summary>
      /// Registering a name that is already taken raises an ImGear error instead of replacing the
      /// existing controller.
      /// </summary>
      public static void RegisterCustomController(string customTypeName, ImGearAnnotatorMarkController controller)
      {
         lock (CustomControllersDictionary)
         {
            // GetCustomController takes the same lock again, which works because a C# lock is
            // re-entrant for the thread that holds it.
            if (GetCustomController(customTypeName) != null)
               ImGearException.ThrowError(ImGearErrorCodes.ERR_FILE_OPERATION, ImGearARTRes.GetString(ImGearARTStringId.ImGearARTStringIdCustomController));

            CustomControllersDictionary.Add(customTypeName, controller);
         }
      }
      
      /// <summary>
      /// Unlike RegisterCustomController, a duplicate name is silently ignored, so whichever
      /// controller registered first keeps the name.
      /// </summary>
      internal static void RegisterStandardController(string customTypeName, ImGearAnnotatorMarkController controller)
      {
          lock (CustomControllersDictionary)
          {
              if (GetCustomController(customTypeName) != null)
                  return;

              CustomControllersDictionary.Add(customTypeName, controller);
          }
      }

      /// <summary>
      /// Returns null when no controller is registered under the name.
      /// </summary>
      public static ImGearAnnotatorMarkController GetCustomController(string customTypeName)
      {
         lock (CustomControllersDictionary)
         {
            if (CustomControllersDictionary.ContainsKey(customTypeName))
               return CustomControllersDictionary[customTypeName];

            return null;
         }
      }

      
      internal global::A.LEF View
      {
         get { return this.view; }
         set { this.view = value; }
      }

      internal IImGearPageDisplay Display
      {
         get { return this.display; }
         set { this.display = value; }
      }

      public virtual void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
      {
      }
      public virtual void ManageCursor(ImGearARTMark mark, ImGearDoublePoint mousePoint, ImGearAnnotatorMarkControllerData markControllerData)
      {
      }
      /// <summary>
      /// Converts the mark point from image to device coordinates and builds a square of side 2 ×
      /// ClickPrecision around it. For example, a point mapped to (100, 50) with precision 4
      /// accepts x 96..104 and y 46..54, edges included. mousePoint is compared without conversion,
      /// so it must already be in device coordinates. On a hit the cursor becomes Hand; on a miss
      /// the cursor is left untouched.
      /// </summary>
      protected static bool UpdateCursor(ImGearPoint point, ImGearDoublePoint mousePoint, ImGearAnnotatorMarkControllerData markControllerData)
      {
         double dblx = mousePoint.X;
         double dbly = mousePoint.Y;

         ImGearARTPage mPage = (ImGearARTPage)markControllerData.Display.ARTPage;
         ImGearDoublePoint[] points = new ImGearDoublePoint[1];
         points[0].X = point.X;
         points[0].Y = point.Y;
         mPage.ConvertCoordinates(markControllerData.View, markControllerData.Display, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);
         ImGearDoublePoint[] rects = new ImGearDoublePoint[4];     
               
        rects[0].X = points[0].X - markControllerData.ClickPrecision;
        rects[0].Y = points[0].Y - markControllerData.ClickPrecision;
        rects[1].X = points[0].X - markControllerData.ClickPrecision;
        rects[1].Y = points[0].Y + markControllerData.ClickPrecision;
        rects[2].X = points[0].X + markControllerData.ClickPrecision;
        rects[2].Y = points[0].Y - markControllerData.ClickPrecision;
        rects[3].X = points[0].X + markControllerData.ClickPrecision;
        rects[3].Y = points[0].Y + markControllerData.ClickPrecision;

        // The range test below treats rects[0] as the lowest corner and rects[3] as the highest,
        // which relies on the order this comparer produces.
        System.Collections.IComparer comparerObj = new ImageGear.ART.Windows.Controls.ImGearDoublePointComparer();
        System.Array.Sort(rects, comparerObj);

         if (dblx >= rects[0].X && dblx <= rects[3].X)
            if (dbly >= rects[0].Y && dbly <= rects[3].Y)
            {
               markControllerData.Cursor = Cursors.Hand;
               return true;
            }

         return false;
      }

      public virtual IImGearMarkEditorWindow GetPropertiesWindow()
      {
         return null;
      }

      public virtual ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
      {
         return null;
      }

      public virtual ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
      {
         return null;
      }

      /// <summary>
      /// By default the mark passed in is accepted as the created mark.
      /// </summary>
      public virtual ImGearARTMark CreateMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
      {
         return mark;
      }

      public virtual bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
      {
         return false;
      }

      /// <summary>
      /// Builds a new ImGearPoint from each element and enumerates the sequence once, giving
      /// callers an array they can count and index.
      /// </summary>
      internal static ImGearPoint[] CreatePointsArray(IEnumerable<ImGearPoint> points)
      {
         List<ImGearPoint> list = new List<ImGearPoint>();
         foreach (ImGearPoint point in points)
            list.Add(new ImGearPoint(point));

         return list.ToArray();

      }

   }
}
