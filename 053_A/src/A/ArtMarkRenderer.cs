namespace A {
   using System.Collections.Generic;
   using ImageGear.Core;
   using ImageGear.ART;
   using System.Windows.Controls;
   using System.Windows;
   using System;
   using ImageGear.Display;
   using System.Windows.Media;
   using System.Windows.Media.Effects;
   using ImageGear.Common;
   using YC = ImageGear.Display.ImGearDisplayScaleSettings;
   /// <summary>
   /// Draws the annotation marks of a page display and hit-tests them. A and C serve the public ART
   /// page, which honours access rights and hidden groups; B and D serve the internal ART page,
   /// which ignores both.
   /// </summary>
   internal class ArtMarkRenderer :GI {
      public ArtMarkRenderer () {}
      public virtual void A ( IImGearScrollableView view, ImGearPageDisplay pageDisplay, IP surface, int scrollX, int scrollY, bool reserved, Object scaleSettings, double handleSize, bool handleFlag, double scale ) {
         if (pageDisplay.ARTPage!=null) {
            QC imageScaling = new RC ( view, pageDisplay, pageDisplay.ARTPage as ImGearARTPage, surface, scrollX, scrollY, scale ) ;
            QC deviceScaling = new HD ( surface );
            ZC renderProperties = new KPE (surface,view,scaleSettings as ImGearDisplayScaleSettings);
            ImGearARTPage artPage = pageDisplay.ARTPage as ImGearARTPage;
            if (artPage!=null) {
               if (artPage.AccessController!=null) {
                  // If the page as a whole denies view, nothing is drawn, not even the begin/end
                  // calls on V.
                  if ( ! artPage.AccessController.IsAccessAllowed ( ImGearARTAccessRights.View ) ) {
                     return;
                  }
               }
               renderProperties.AspectKind = artPage.AspectKind;
               renderProperties.PopupTextIcon=artPage.PopupTextIcon;
            }
            if (pageDisplay.Page!=null) {
               if (pageDisplay.Page.DIB!=null) {
                  renderProperties.ImageResolution=pageDisplay.Page.DIB.ImageResolution;
               }
            }
            // Every E call on V has a matching F call after the loop, so both must stay on the
            // same path.
            ImGearARTPage.V.E ( renderProperties );
            if ( artPage is ImGearARTPage ) {
               // The list comes back sorted, or null when no visible group is hidden, so binary
               // search applies below.
               List<int> hiddenIds = ((this).GetHiddenMarkIds ( ((ImGearARTPage)artPage).Groups ));
               foreach ( Object item in ( pageDisplay.ARTPage as ImGearARTPage).K ) {
                  JD entry = (JD)item;
                  if ( artPage.AccessController != null ) {
                     if ( ! artPage.AccessController.IsAccessAllowed ( ImGearARTAccessRights.View , entry.B ) ) {
                         continue;
                     }
                  }
                  if ( ( hiddenIds != null ) && ( hiddenIds.Count > 0 ) ) {
                     // A matched id is removed, so the list shrinks as marks are drawn and each id
                     // hides only one entry.
                     int index = hiddenIds.BinarySearch ( entry.D );
                     if ( index >= 0 ) {
                        hiddenIds.RemoveAt( index );
                        continue;
                     }
                  }
                  // Image and popup-text marks are still passed to EC when not visible, so they
                  // can render their own state.
                  if ( ( entry.B.Visible ) || ( entry.B is ImGearARTImage ) || ( entry.B is ImGearARTPopupText ) ) {
                     QC scaling = deviceScaling;
                     // Marks in image coordinates follow page scrolling and zoom, but only when
                     // there is a page. Without one they fall back to device scaling.
                     if ( entry.C == ImGearARTCoordinatesType.Image ) {
                        if ( pageDisplay.Page != null ) {
                           scaling = imageScaling;
                        }
                     }
                     renderProperties.MarkID = entry.D;
                     renderProperties.IsMarkSelected= (entry.E);
                     entry.B.EC ( renderProperties , scaling );
                     // The effect applies to the last child of the mark canvas, which is taken to
                     // be the element EC has just added.
                     if ( QQE.G (entry.B) ) {
                         QQE effect = new QQE ();
                         Canvas surfaceCanvas = ( ( CanvasSurface ) surface ).FB;
                         Canvas templateCanvas = (view != null ) ? (Canvas) ((Control) view).Template.FindName ( StringTable.Get(199) , (Control) view ) : null;
                         Canvas markCanvas = ((KPE) renderProperties).K;
                         FrameworkElement markElement = (FrameworkElement) markCanvas.Children[markCanvas.Children.Count - 1];
                         // The page background colour is passed only when the surface canvas is
                         // the view's own template canvas; otherwise null is passed.
                         effect.F =  new ImageBrush ( effect.H ( surfaceCanvas , markElement , ReferenceEquals ( templateCanvas , surfaceCanvas ) ? pageDisplay.Background.Color : null  ) );
                         markElement.Effect =  effect;
                     }
                     if ( entry.E ) {
                        if ( entry.B.Visible ) {
                           ImGearARTPage.V.G ( entry.B , renderProperties , scaling , handleSize , handleFlag );
                        }
                     }
                  }
               }
            }
            ImGearARTPage.V.F ( renderProperties );
         }
      }
      public virtual void B ( IImGearScrollableView view, ImGearPageDisplay pageDisplay, IP surface, int scrollX, int scrollY, bool reserved, Object scaleSettings, double handleSize, bool handleFlag , double scale) {
         if (pageDisplay.InternalARTPage!=null) {
            QC imageScaling = new RC (view,pageDisplay,pageDisplay.InternalARTPage as ImGearARTPage,surface,scrollX,scrollY,scale);
            QC deviceScaling = new HD (surface);
            ZC renderProperties = new KPE (surface,view,scaleSettings as YC);
            ImGearARTPage.V.E ( renderProperties );
            foreach ( JD entry in ( pageDisplay.InternalARTPage as ImGearARTPage).K ) {
               if ( ( entry.B.Visible ) || ( entry.B is ImGearARTImage ) ) {
                  QC scaling = deviceScaling;
                  if ( entry.C == ImGearARTCoordinatesType.Image ) {
                     if ( pageDisplay.Page != null ) {
                        scaling = imageScaling;
                     }
                  }
                  renderProperties.MarkID = entry.D;
                  renderProperties.IsMarkSelected= ( entry.E );
                  entry.B.EC ( renderProperties , scaling );
                  if ( entry.E )
                     if (entry.B.Visible)
                        if ( handleSize > 0D ) {
                           ImGearARTPage.V.G ( entry.B , renderProperties , scaling , handleSize , handleFlag );
                        }
               }
            }
            ImGearARTPage.V.F ( renderProperties );
         }
      }
      /// <summary>
      /// Returns the id of the topmost visible mark under the point, or -1 if none. Returns 1 when
      /// the page denies view access.
      /// </summary>
      public virtual int C ( ImGearDoublePoint point, IImGearScrollableView view , ImGearPageDisplay pageDisplay , IP surface , int scrollX , int scrollY , bool hitTestFlag , double scale ) {
         QC imageScaling = new RC (view,pageDisplay,(ImGearARTPage) pageDisplay.ARTPage,surface,scrollX,scrollY,scale);
         QC deviceScaling = new HD (surface);
         ZC renderProperties = new KPE ( surface );
         ImGearARTPage artPage = pageDisplay.ARTPage as ImGearARTPage;
         if (artPage!=null) {
            if (artPage.AccessController!=null) {
               if ( ! artPage.AccessController.IsAccessAllowed ( ImGearARTAccessRights.View ) ) {
                  return 1;
               }
            }
            renderProperties.AspectKind=artPage.AspectKind;
         }
         if (pageDisplay.Page!=null && pageDisplay.Page.DIB!=null)
            {
            renderProperties.ImageResolution=pageDisplay.Page.DIB.ImageResolution;
            }
         if ( pageDisplay.ARTPage != null ) {
            List<int> hiddenIds = ( (this).GetHiddenMarkIds ( ( ( ImGearARTPage ) ( pageDisplay.ARTPage ) ).Groups ) );
            // Marks are walked from last to first, so the mark drawn on top wins the hit test.
            for ( int position = ( ( ImGearARTPage ) ( pageDisplay.ARTPage ) ).K.J - 1 ; position >= 0 ; -- position ) {
               JD entry = ( ( ImGearARTPage ) ( pageDisplay.ARTPage ) ).K.get_I ( position );
               if(artPage.AccessController!=null)
                  {
                  if(!artPage.AccessController.IsAccessAllowed(ImGearARTAccessRights.View,entry.B ))
                    {
                     continue;
                    }
                  }
               if ( ( hiddenIds != null ) && ( hiddenIds.Count > 0 ) ) {
                  int index = hiddenIds.BinarySearch ( entry.D );
                  if ( index >= 0 ) {
                     hiddenIds.RemoveAt ( index );
                     continue;
                  }
               }
               if ( entry.B.Visible ) {
                  QC scaling = deviceScaling;
                  // Unlike drawing, image scaling is chosen here even when there is no page.
                  if ( entry.C == ImGearARTCoordinatesType.Image ) {
                      scaling = imageScaling;
                  }
                  renderProperties.MarkID = entry.D;
                  renderProperties.IsMarkSelected= ( entry.E );
                  ImGearARTMarkHitTest hitTest = entry.B.GC ( point , renderProperties , scaling , hitTestFlag );
                  if ( hitTest == ImGearARTMarkHitTest.Hit ) {
                     return entry.D;
                  }
               }
            }
         }
         return -1;
      }
      /// <summary>
      /// Collects the ids of marks in groups that the caller may view but that are hidden. Groups
      /// whose view is denied are skipped entirely, so their marks stay visible.
      /// </summary>
      private List<int> GetHiddenMarkIds ( ImGearARTGroupArray groups) {
         List<int> hiddenIds = null;
         foreach ( Object item in groups) {
            ImGearARTGroup group = (ImGearARTGroup)item;
            if (group.AccessController != null){
               if ( !group.AccessController.IsAccessAllowed ( ImGearARTAccessRights.View, group) ) {
                        continue;
               } 
            }
            if (!group.Visible) {
               if ( hiddenIds == null ) {
                  hiddenIds = new List<int>();
               }
               for ( int index = 0 ; index < group.Count ; index++ ) {
                  JD mark = group.MB ( index );
                  hiddenIds.Add ( mark.D );
               }
            }
         }
         // Sorting is required by the BinarySearch calls in A and C.
         if ( hiddenIds != null)
            if ( hiddenIds.Count > 0) {
               hiddenIds.Sort();
            }
         return hiddenIds;
      }
      /// <summary>
      /// Hit test for the internal ART page, top to bottom. There are no access or group checks;
      /// returns -1 when nothing is hit.
      /// </summary>
      public virtual int D ( ImGearDoublePoint point, IImGearScrollableView view , ImGearPageDisplay pageDisplay , IP surface , int scrollX , int scrollY , bool hitTestFlag , double scale ) {
         QC imageScaling = new RC (view,pageDisplay,(ImGearARTPage) pageDisplay.ARTPage,surface,scrollX,scrollY,scale);
         QC deviceScaling = new HD (surface);
         ZC renderProperties = new KPE (surface);
         if (pageDisplay.InternalARTPage!=null) {
            for ( int position = ( ( ImGearARTPage ) ( pageDisplay.InternalARTPage ) ).K.J - 1 ; position >= 0 ; -- position ) {
               JD entry = ( ( ImGearARTPage ) ( pageDisplay.InternalARTPage ) ).K.get_I ( position );
               if ( entry.B.Visible ) {
                  QC scaling = deviceScaling;
                  if ( entry.C == ImGearARTCoordinatesType.Image ) {
                      scaling = imageScaling;
                  }
                  renderProperties.MarkID = entry.D;
                  renderProperties.IsMarkSelected= ( entry.E );
                  ImGearARTMarkHitTest hitTest = entry.B.GC ( point , renderProperties , scaling , hitTestFlag );
                  if ( hitTest == ImGearARTMarkHitTest.Hit ) {
                     return entry.D;
                  }
               }
            }
         }
         return -1;
      }
   }
}
