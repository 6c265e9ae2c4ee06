/*
 * Draws the annotation marks of a page display onto a render surface and finds which mark lies
 * under a point. A and B draw the marks of ARTPage and InternalARTPage; C and D hit-test the same
 * lists from last to first and return the id of the first mark hit, or -1. Each method builds two
 * scalings, RC for marks in image coordinates and HD for marks in device coordinates, plus one
 * render-properties object whose MarkID and IsMarkSelected are overwritten before each mark is
 * drawn or tested. Drawing is bracketed by E and F on the page Defaults, with G drawing the
 * handles of selected marks. For ARTPage, marks are skipped when view access is denied or their
 * group is hidden, using the sorted id list from GetHiddenMarkIds.
 */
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
   using AnnotationConversion;
   using ImageGear.Display.Wpf;
   using GI = ImageGear.Display.ImGearAnnotationController;
   using YC = ImageGear.Display.ImGearDisplayScaleSettings;
   /// <summary>
   /// Adds mark drawing and hit-testing on top of the display library's annotation controller.
   /// </summary>
   internal class ArtMarkRenderer :GI {
      public ArtMarkRenderer () {}
      /// <summary>
      /// Draws every viewable mark of ARTPage in list order, so later marks end up above earlier
      /// ones; nothing is drawn when ARTPage is null.
      /// </summary>
      public virtual void A ( IImGearScrollableView view, ImGearPageDisplay pageDisplay, IP surface, int scrollX, int scrollY, bool reserved, Object scaleSettings, double handleSize, bool handleFlag, double scale ) {
         if (pageDisplay.ARTPage!=null) {
            QC imageScaling = new RC ( view, pageDisplay, pageDisplay.ARTPage as ImGearARTPage, surface, scrollX, scrollY, scale ) ;
            QC deviceScaling = new HD ( surface );
            ZC renderProperties = new Parameters (surface,view,scaleSettings as ImGearDisplayScaleSettings);
            ImGearARTPage artPage = pageDisplay.ARTPage as ImGearARTPage;
            if (artPage!=null) {
               if (artPage.AccessController!=null) {
                  // A page-level denial returns before E is called, so no matching F call is
                  // needed.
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
            ((EPE)ImGearARTPage.Defaults).E ( renderProperties );
            if ( artPage is ImGearARTPage ) {
               // Null when no group is hidden; otherwise sorted ascending, which the BinarySearch
               // below relies on.
               List<int> hiddenIds = ((this).GetHiddenMarkIds ( ((ImGearARTPage)artPage).Groups ));
               foreach ( Object item in ( pageDisplay.ARTPage as ImGearARTPage).marks ) {
                  MarkEntry entry = (MarkEntry)item;
                  if ( artPage.AccessController != null ) {
                     if ( ! artPage.AccessController.IsAccessAllowed ( ImGearARTAccessRights.View , entry.Mark ) ) {
                         continue;
                     }
                  }
                  if ( ( hiddenIds != null ) && ( hiddenIds.Count > 0 ) ) {
                     // A matched id is removed so the list shrinks as marks are found. For
                     // example, with hidden ids [3, 7], mark 7 is found at index 1, skipped, and
                     // the list becomes [3].
                     int index = hiddenIds.BinarySearch ( entry.Id );
                     if ( index >= 0 ) {
                        hiddenIds.RemoveAt( index );
                        continue;
                     }
                  }
                  // Images and popup-text marks are passed to Draw even when their Visible flag is
                  // off.
                  if ( ( entry.Mark.Visible ) || ( entry.Mark is ImGearARTImage ) || ( entry.Mark is ImGearARTPopupText ) ) {
                     QC scaling = deviceScaling;
                     // Image-coordinate marks fall back to device scaling when the display has no
                     // page.
                     if ( entry.CoordinatesType == ImGearARTCoordinatesType.Image ) {
                        if ( pageDisplay.Page != null ) {
                           scaling = imageScaling;
                        }
                     }
                     renderProperties.MarkID = entry.Id;
                     renderProperties.IsMarkSelected= (entry.Selected);
                     entry.Mark.Draw ( renderProperties , scaling );
                     // After Draw, the last child of the render properties' K canvas is taken to
                     // be the element just drawn for this mark. It gets a shader effect whose mask
                     // is built from the surface canvas and that element. The page background
                     // colour is passed only when the surface canvas is the canvas named in the
                     // view's template; otherwise null is passed.
                     if ( ColorShaderEffect.ForHighlighter (entry.Mark) ) {
                         ColorShaderEffect effect = new ColorShaderEffect ();
                         Canvas surfaceCanvas = ( ( CanvasSurface ) surface ).FB;
                         Canvas templateCanvas = (view != null ) ? (Canvas) ((Control) view).Template.FindName ( StringTable.Get(199) , (Control) view ) : null;
                         Canvas markCanvas = ((KPE) renderProperties).K;
                         FrameworkElement markElement = (FrameworkElement) markCanvas.Children[markCanvas.Children.Count - 1];
                         effect.Mask =  new ImageBrush ( effect.MaskSource ( surfaceCanvas , markElement , ReferenceEquals ( templateCanvas , surfaceCanvas ) ? pageDisplay.Background.Color : null  ) );
                         markElement.Effect =  effect;
                     }
                     // Handles are drawn only for marks that are both selected and visible, after
                     // the mark itself, so they sit on top.
                     if ( entry.Selected ) {
                        if ( entry.Mark.Visible ) {
                           ((EPE)ImGearARTPage.Defaults).G ( entry.Mark , renderProperties , scaling , handleSize , handleFlag );
                        }
                     }
                  }
               }
            }
            ((EPE)ImGearARTPage.Defaults).F ( renderProperties );
         }
      }
      /// <summary>
      /// Same drawing loop as A, but for InternalARTPage. There are no access checks, no
      /// hidden-group filtering, and no aspect, popup-icon or resolution setup, and popup text is
      /// not drawn when hidden. Handles also require handleSize &gt; 0.
      /// </summary>
      public virtual void B ( IImGearScrollableView view, ImGearPageDisplay pageDisplay, IP surface, int scrollX, int scrollY, bool reserved, Object scaleSettings, double handleSize, bool handleFlag , double scale) {
         if (pageDisplay.InternalARTPage!=null) {
            QC imageScaling = new RC (view,pageDisplay,pageDisplay.InternalARTPage as ImGearARTPage,surface,scrollX,scrollY,scale);
            QC deviceScaling = new HD (surface);
            ZC renderProperties = new Parameters (surface,view,scaleSettings as YC);
            ((EPE)ImGearARTPage.Defaults).E ( renderProperties );
            foreach ( MarkEntry entry in ( pageDisplay.InternalARTPage as ImGearARTPage).marks ) {
               if ( ( entry.Mark.Visible ) || ( entry.Mark is ImGearARTImage ) ) {
                  QC scaling = deviceScaling;
                  if ( entry.CoordinatesType == ImGearARTCoordinatesType.Image ) {
                     if ( pageDisplay.Page != null ) {
                        scaling = imageScaling;
                     }
                  }
                  renderProperties.MarkID = entry.Id;
                  renderProperties.IsMarkSelected= ( entry.Selected );
                  entry.Mark.Draw ( renderProperties , scaling );
                  if ( entry.Selected )
                     if (entry.Mark.Visible)
                        if ( handleSize > 0D ) {
                           ((EPE)ImGearARTPage.Defaults).G ( entry.Mark , renderProperties , scaling , handleSize , handleFlag );
                        }
               }
            }
            ((EPE)ImGearARTPage.Defaults).F ( renderProperties );
         }
      }
      /// <summary>
      /// Tests ARTPage marks from the last one drawn to the first, so the topmost mark under the
      /// point wins. Returns its id, 1 when the page denies view access, or -1 when nothing is hit.
      /// </summary>
      public virtual int C ( ImGearDoublePoint point, IImGearScrollableView view , ImGearPageDisplay pageDisplay , IP surface , int scrollX , int scrollY , bool hitTestFlag , double scale ) {
         QC imageScaling = new RC (view,pageDisplay,(ImGearARTPage) pageDisplay.ARTPage,surface,scrollX,scrollY,scale);
         QC deviceScaling = new HD (surface);
         ZC renderProperties = new Parameters ( surface );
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
            // The hidden-id list is consumed in this reverse order too; removal makes each hidden
            // id match only once.
            for ( int position = ( ( ImGearARTPage ) ( pageDisplay.ARTPage ) ).marks.Count - 1 ; position >= 0 ; -- position ) {
               MarkEntry entry = ( ( ImGearARTPage ) ( pageDisplay.ARTPage ) ).marks[position];
               if(artPage.AccessController!=null)
                  {
                  if(!artPage.AccessController.IsAccessAllowed(ImGearARTAccessRights.View,entry.Mark ))
                    {
                     continue;
                    }
                  }
               if ( ( hiddenIds != null ) && ( hiddenIds.Count > 0 ) ) {
                  int index = hiddenIds.BinarySearch ( entry.Id );
                  if ( index >= 0 ) {
                     hiddenIds.RemoveAt ( index );
                     continue;
                  }
               }
               // Only Visible marks can be hit, unlike drawing, which also draws hidden images and
               // popup text.
               if ( entry.Mark.Visible ) {
                  QC scaling = deviceScaling;
                  if ( entry.CoordinatesType == ImGearARTCoordinatesType.Image ) {
                      // Unlike drawing, image scaling is chosen here without checking that the
                      // display has a page.
                      scaling = imageScaling;
                  }
                  renderProperties.MarkID = entry.Id;
                  renderProperties.IsMarkSelected= ( entry.Selected );
                  ImGearARTMarkHitTest hitTest = entry.Mark.HitTestPoint ( point , renderProperties , scaling , hitTestFlag );
                  if ( hitTest == ImGearARTMarkHitTest.Hit ) {
                     return entry.Id;
                  }
               }
            }
         }
         return -1;
      }
      /// <summary>
      /// Collects the ids of every mark in each group that is not Visible. Groups whose view access
      /// is denied are skipped entirely, so they hide nothing. Returns null when no group
      /// contributes, and otherwise a list sorted ascending for BinarySearch.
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
                  MarkEntry mark = group.GetEntry ( index );
                  hiddenIds.Add ( mark.Id );
               }
            }
         }
         if ( hiddenIds != null)
            if ( hiddenIds.Count > 0) {
               hiddenIds.Sort();
            }
         return hiddenIds;
      }
      /// <summary>
      /// Hit-tests InternalARTPage marks from last to first, like C, but with no access or
      /// hidden-group checks. Returns the hit mark's id or -1.
      /// </summary>
      public virtual int D ( ImGearDoublePoint point, IImGearScrollableView view , ImGearPageDisplay pageDisplay , IP surface , int scrollX , int scrollY , bool hitTestFlag , double scale ) {
         QC imageScaling = new RC (view,pageDisplay,(ImGearARTPage) pageDisplay.ARTPage,surface,scrollX,scrollY,scale);
         QC deviceScaling = new HD (surface);
         ZC renderProperties = new Parameters (surface);
         if (pageDisplay.InternalARTPage!=null) {
            for ( int position = ( ( ImGearARTPage ) ( pageDisplay.InternalARTPage ) ).marks.Count - 1 ; position >= 0 ; -- position ) {
               MarkEntry entry = ( ( ImGearARTPage ) ( pageDisplay.InternalARTPage ) ).marks[position];
               if ( entry.Mark.Visible ) {
                  QC scaling = deviceScaling;
                  if ( entry.CoordinatesType == ImGearARTCoordinatesType.Image ) {
                      scaling = imageScaling;
                  }
                  renderProperties.MarkID = entry.Id;
                  renderProperties.IsMarkSelected= ( entry.Selected );
                  ImGearARTMarkHitTest hitTest = entry.Mark.HitTestPoint ( point , renderProperties , scaling , hitTestFlag );
                  if ( hitTest == ImGearARTMarkHitTest.Hit ) {
                     return entry.Id;
                  }
               }
            }
         }
         return -1;
      }
   }
}
