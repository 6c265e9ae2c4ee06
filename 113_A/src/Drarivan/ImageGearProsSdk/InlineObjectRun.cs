/*
 * Makes layout boxes behave as one-character embedded objects inside WPF text formatting, so
 * inline pictures and shapes take up space in a formatted line, and routes VML picture content to
 * shape generators. InlineObjectRun reports its InlineBox's size to the formatter through Format
 * and ComputeBoundingBox, and reports zero size when the run is hidden or the box is a floater.
 * Position passes line coordinates on to the box, after first giving RichText boxes the tab stops,
 * run spans, line and paragraph. FormattedLine keeps one line's metrics, some supplied by the
 * caller and some copied from a TextLine. ShapesWord registers a Picture with the document's shape
 * type storage and hands each recognised VML child to its generator.
 */
#define CODE_ANALYSIS

#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using DocumentFormat.OpenXml.Wordprocessing;
using TextAlignment = System.Windows.TextAlignment;

#endregion

namespace Drarivan.ImageGearProsSdk
{
   /// <summary>
   /// Wraps one InlineBox as a TextEmbeddedObject; Draw renders nothing, so this run only supplies
   /// sizing and break behaviour to the formatter.
   /// </summary>
   internal class InlineObjectRun : TextEmbeddedObject
   {
      #region Culture information fields

      /// <summary>
      /// A one-character reference over "\n" at offset 0, matching Length of 1, so the object
      /// occupies exactly one character position in the text source.
      /// </summary>
      private CharacterBufferReference countDown;
      private InlineRunProperties properties;
      private InlineBox inline;
      private bool positioned;
      private bool hidden;

      #endregion

      #region Public Constructors

      public InlineObjectRun(InlineBox inline) : this(inline, true)
      {
      }

      /// <summary>
      /// When useOurStyle is false, properties stays null here; Clone relies on this to copy the
      /// source run's properties instead of building new ones from the box style.
      /// </summary>
      private InlineObjectRun(InlineBox inline, bool useOurStyle)
      {
         this.Inline = inline;
         this.IsPositioned = false;
         this.IsHidden = false;

         countDown = new CharacterBufferReference("\n", 0);

         if(useOurStyle)
         {
            properties = new InlineRunProperties(this.Inline.Style);
         }
      }

      #endregion

      #region Public Properties

      public InlineBox Inline
      {
         get { return inline; }
         private set { inline = value; }
      }

      public bool IsPositioned
      {
         get { return positioned; }
         set { positioned = value; }
      }

      public bool IsHidden
      {
         get { return hidden; }
         set { hidden = value; }
      }

      #endregion

      #region TextEmbeddedObject Implementation

      public override CharacterBufferReference CharacterBufferReference
      {
         get { return countDown; }
      }

      public override int Length
      {
         get { return 1; }
      }

      public override TextRunProperties Properties
      {
         get { return properties; }
      }

      /// <summary>
      /// Breaking is allowed on both sides, so a line may wrap just before or just after the
      /// object.
      /// </summary>
      public override LineBreakCondition BreakAfter
      {
         get { return LineBreakCondition.BreakPossible; }
      }

      public override LineBreakCondition BreakBefore
      {
         get { return LineBreakCondition.BreakPossible; }
      }

      public override bool HasFixedSize
      {
         get { return true; }
      }


      /// <summary>
      /// Uses the box's own X and Y and ignores rightToLeft and sideways. Hidden runs and floaters
      /// keep that origin but get a 0×0 rectangle, so they take no space in the line.
      /// </summary>
      public override Rect ComputeBoundingBox(bool rightToLeft, bool sideways)
      {
         if(IsHidden || Inline.IsFloater)
         {
            return new Rect(Inline.BoundingBox.X, Inline.BoundingBox.Y,
                        0, 0);
         }
         else
         {
            return new Rect(Inline.BoundingBox.X, Inline.BoundingBox.Y,
                        Inline.BoundingBox.Width, Inline.BoundingBox.Height);
         }
      }

      public override void Draw(DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
      {
      }

      /// <summary>
      /// Width comes from the box width, and height and baseline are both the box height, so the
      /// object's bottom rests on the text baseline. For a 40×20 box the metrics are (40, 20, 20).
      /// remainingParagraphWidth is not consulted, so a box wider than the remaining space still
      /// reports its full width. Hidden runs and floaters return all zeros, matching
      /// ComputeBoundingBox.
      /// </summary>
      public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
      {
         if(IsHidden || Inline.IsFloater)
         {
            return new TextEmbeddedObjectMetrics(0, 0, 0);
         }
         else
         {
            return new TextEmbeddedObjectMetrics(Inline.BoundingBox.Width, Inline.BoundingBox.Height,
                                          Inline.BoundingBox.Height);
         }
      }

      #endregion

      /// <summary>
      /// Builds a run for another box that copies both flags and shares this run's properties
      /// instance; the new box's own style is not read.
      /// </summary>
      public InlineObjectRun Clone(InlineBox inline)
      {
         InlineObjectRun alternate = new InlineObjectRun(inline, false);
         alternate.IsPositioned = this.IsPositioned;
         alternate.IsHidden = this.IsHidden;
         alternate.properties = this.properties;
         return alternate;
      }

      #region Column Work

      /// <summary>
      /// Stores the line context on RichText boxes before calling Inline.Position, so the box
      /// already holds this line's tab stops, run spans, TextLine and paragraph when it is
      /// positioned. Other box types receive only the coordinates and the document.
      /// </summary>
      public void Position(double left, double top, double baseline, double gaugeBaseline, double gaugeHeight, FlowDirection paragraphDirection,
         TabStopCollection tabStops, IList<TextSpan<TextRun>> runSpans, TextLine textLine, ParagraphBox paragraph, LayoutDocument doc)
      {
         RichText richText = Inline as RichText;
         if(richText != null)
         {
            richText.CustomTabStops = tabStops;
            richText.RunSpans = runSpans;
            richText.TextLine = textLine;
            richText.Paragraph = paragraph;
         }
         Inline.Position(left, top, baseline, gaugeBaseline, gaugeHeight, paragraphDirection, doc);
      }

      #endregion
   }

   /// <summary>
   /// Holds a snapshot of one formatted line's metrics; every setter is private, so values are
   /// fixed once constructed.
   /// </summary>
   internal class FormattedLine
   {
      #region Fields

      #region Culture information fields

      private double actualBaseline;
      private double textTop;
      private double underlinePosition;
      private double underlineThickness;
      private TextRunProperties properties;
      private double baseline;
      private double markerBaseline;
      private double markerHeight;
      private double textBaseline;
      private double textHeight;

      #endregion

      #endregion

      #region Constructors

      #region Culture information constructors

      /// <summary>
      /// textLine must be non-null because five of its values are read here; they are copied as
      /// doubles, so later changes to that TextLine are not reflected.
      /// </summary>
      public FormattedLine(double actualBaseline, double textTop, double underlinePosition, double underlineThickness,
                           TextLine textLine, TextRunProperties properties)
      {
         ActualBaseline = actualBaseline;
         TextTop = textTop;
         UnderlinePosition = underlinePosition;
         UnderlineThickness = underlineThickness;
         Properties = properties;

         Baseline = textLine.Baseline;
         MarkerBaseline = textLine.MarkerBaseline;
         MarkerHeight = textLine.MarkerHeight;
         TextBaseline = textLine.TextBaseline;
         TextHeight = textLine.TextHeight;
      }

      #endregion

      #endregion

      #region Properties

      #region Culture information properties

      public double ActualBaseline
      {
         get { return this.actualBaseline; }
         private set { this.actualBaseline = value; }
      }

      public double TextTop
      {
         get { return textTop; }
         private set { textTop = value; }
      }

      public double UnderlinePosition
      {
         get { return underlinePosition; }
         private set { underlinePosition = value; }
      }

      public double UnderlineThickness
      {
         get { return underlineThickness; }
         private set { underlineThickness = value; }
      }

      public TextRunProperties Properties
      {
         get { return properties; }
         private set { properties = value; }
      }

      public double Baseline
      {
         get { return baseline; }
         private set { baseline = value; }
      }

      public double MarkerBaseline
      {
         get { return markerBaseline; }
         private set { markerBaseline = value; }
      }

      public double MarkerHeight
      {
         get { return markerHeight; }
         private set { markerHeight = value; }
      }

      public double TextBaseline
      {
         get { return textBaseline; }
         private set { textBaseline = value; }
      }

      public double TextHeight
      {
         get { return textHeight; }
         private set { textHeight = value; }
      }

      #endregion

      #endregion
   }

   /// <summary>
   /// Dispatches the VML elements of a Word Picture to the matching shape generator.
   /// </summary>
   internal static class ShapesWord
   {
      #region Public Methods

      /// <summary>
      /// The Picture is set as the storage source before any child is examined. A Group child
      /// becomes the source before its own generator runs. Children of any other type fall through
      /// the switch and produce no content.
      /// </summary>
      public static void GenerateContent(Picture source, ParagraphBox paragraph, StyleSet flowProperties, LayoutDocument doc)
      {
         doc.ShapeTypeStorage.SetSource(source);

         foreach(DocumentFormat.OpenXml.OpenXmlElement child in source)
         {
            switch(child)
            {
               case DocumentFormat.OpenXml.Vml.Group groupProperty:
                  doc.ShapeTypeStorage.SetSource(groupProperty);
                  GroupShapeGenerator.GenerateContent(groupProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Line lineProperty:
                  LineShapeGenerator.GenerateContent(lineProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Rectangle rectangleProperty:
                  RectangleShapeGenerator.GenerateContent(rectangleProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.RoundRectangle roundRectangleProperty:
                  RoundRectangleShapeGenerator.GenerateContent(roundRectangleProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Oval ovalSource:
                  OvalShapeGenerator.GenerateContent(ovalSource, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Shape shapeSource:
                  ShapeGenerator.GenerateContent(shapeSource, paragraph, flowProperties, doc);
                  break;
            }
         }
      }

      #endregion
   }
}
