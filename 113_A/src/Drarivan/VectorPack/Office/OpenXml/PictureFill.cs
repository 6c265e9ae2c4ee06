/*
 * Turns a spreadsheet Picture into a GraphicObject: the static Load builds an instance, runs
 * Initialize once and returns the base class's GraphicObject. Initialize copies the drawing name,
 * applies the shape style before the shape properties, embeds the image reached through the blip's
 * relationship id, and ends with PostLoad.
 */
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class PictureFill : Fill
    {
        private readonly Picture _picture;

        private PictureFill(Picture picture, Worksheet worksheet, AnchorImportState state, GraphicState graphicState, RelationshipDefinition relationshipDefinition)
            : base(worksheet, state, graphicState, relationshipDefinition)
        {
            _picture = picture;
        }

        public static GraphicObject Load(Picture picture, Worksheet worksheet, AnchorImportState state, GraphicState graphicState, RelationshipDefinition relationshipDefinition)
        {
            var fill = new PictureFill(picture, worksheet, state, graphicState, relationshipDefinition);
            fill.Initialize();
            return fill.GraphicObject;
        }

        private void Initialize()
        {
            // use the name if its attributes are set
            if (_picture.NonVisualPictureProperties != null && _picture.NonVisualPictureProperties.NonVisualDrawingProperties != null)
            {
                string adobeName = _picture.NonVisualPictureProperties.NonVisualDrawingProperties.Name;
                // An absent or empty name leaves GraphicObject.Name unchanged.
                if (!string.IsNullOrEmpty(adobeName))
                {
                    GraphicObject.Name = adobeName;
                }
            }

            ApplyStyle(_picture.ShapeStyle);
            ApplyAttributes(_picture.ShapeProperties);

            var blipFill = _picture.BlipFill;
            if (blipFill != null && blipFill.Blip != null)
            {
                ImagePart adobePart = Worksheet.GetPart(blipFill.Blip.Embed) as ImagePart;
                // The as cast yields null for a part that is not an ImagePart, which skips the
                // image while PostLoad still runs.
                if (adobePart != null)
                {
                    // Load the embedded image and size it to the anchor
                    var image = ImageGearInfo.Load(GraphicObject.BindingElement, adobePart.GetStream(), (int)_metrics.Width, (int)_metrics.Height, blipFill, Document);
                    if (image != null)
                    {
                        image.Width = image.BoundingBox.Width = _metrics.WidthPoints;
                        image.Height = image.BoundingBox.Height = _metrics.HeightPoints;

                        GraphicObject.Load(image);
                    }
                }
            }

            PostLoad();
        }
    }
}
