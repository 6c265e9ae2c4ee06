/*
 * Indexes one slide's common data so callers can read its background and shape tree and find
 * placeholder shapes by placeholder index or by placeholder type. Create builds the helper and
 * then runs Update, so callers never hold an instance whose lookup tables are empty merely because
 * Update was skipped. Update copies the background and walks only the direct children of the shape
 * tree. Shapes nested inside groups are therefore never indexed. Each placeholder shape is entered
 * into the index map, the type map or both. GetPartById resolves relationship ids against the part
 * supplied at creation.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using DP = DocumentFormat.OpenXml.Presentation;
using A = DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImagXpressSdk
{
    #region class FFD - slide information
    /// <summary>
    /// Helper class that provides access to information on a target slide:
    /// its part, its shape tree, its background and its placeholder shapes.
    /// </summary>
    internal class FFD
    {
        private readonly DP.CommonSlideData _commonSlideData;
        private readonly OpenXmlPart _part;
        /// <summary>
        /// Filled with Dictionary.Add, so two top-level placeholders with the same index make
        /// Update throw an ArgumentException while Create runs.
        /// </summary>
        private readonly Dictionary<uint, DP.Shape> _shapesByIndex = new Dictionary<uint, DP.Shape>();
        /// <summary>
        /// Keeps only the first shape met for each placeholder type; later shapes of the same type
        /// are ignored.
        /// </summary>
        private readonly Dictionary<DP.PlaceholderValues, DP.Shape> _shapesByType = new Dictionary<DP.PlaceholderValues, DP.Shape>();
        private DP.Background _background;
        private bool _showMasterShapes;

        /// <summary>
        /// Private so that Create, which also calls Update, is the only way to get an instance.
        /// </summary>
        private FFD(bool showMasterShapes, DP.CommonSlideData commonSlideData, OpenXmlPart part)
        {
            ShowMasterShapes = showMasterShapes;
            this._commonSlideData = commonSlideData;
            _part = part;
        }

        /// <summary>
        /// Gets the part provided in the constructor of this helper class.
        /// </summary>
        public OpenXmlPart Part
        {
            get { return _part; }
        }
        public DP.ShapeTree ShapeTree
        {
            get { return _commonSlideData.ShapeTree; }
        }

        /// <summary>
        /// Gets the Background defined in the slide data, if any.
        /// </summary>
        public DP.Background Background
        {
            get { return _background; }
            private set { _background = value; }
        }

        public bool ShowMasterShapes
        {
            get { return _showMasterShapes; }
            private set { _showMasterShapes = value; }
        }


        /// <summary>
        /// The returned object is fully populated; its maps are not refreshed if the slide data
        /// changes afterwards.
        /// </summary>
        public static FFD Create(bool showMasterShapes, DP.CommonSlideData commonSlideData, OpenXmlPart part)
        {
            var result = new FFD(showMasterShapes, commonSlideData, part);
            result.Update();
            return result;
        }

        /// <summary>
        /// Returns null when no top-level placeholder carries this index, so callers must check
        /// before use.
        /// </summary>
        public DP.Shape GetShape(uint index)
        {
            DP.Shape value;
            if (!_shapesByIndex.TryGetValue(index, out value))
                return null;
            return value;
        }

        public DP.Shape GetShape(DP.PlaceholderValues type)
        {
            DP.Shape value;
            if (!_shapesByType.TryGetValue(type, out value))
                return null;
            return value;
        }

        /// <summary>
        /// The id is resolved relative to the part given to Create, so ids from another part's
        /// relationships will not match.
        /// </summary>
        public OpenXmlPart GetPartById(string id)
        {
            return _part.GetPartById(id);
        }

        private void Update()
        {
            var background = _commonSlideData.Background;
            // Background stays null when the slide data defines none.
            if (background != null)
                Background = background;

            var shapeTree = _commonSlideData.ShapeTree;
            if (shapeTree != null)
                UpdateShapes(shapeTree);
        }

        private void UpdateShapes(DP.ShapeTree shapeTree)
        {
            foreach (var element in shapeTree.Elements())
            {
                var shape = element as DP.Shape;
                if (shape != null)
                {
                    var nvsp = shape.NonVisualShapeProperties;
                    if (nvsp != null)
                    {
                        var pHolder = nvsp.ApplicationNonVisualDrawingProperties.PlaceholderShape;
                        if (pHolder != null)
                        {
                            // Index and type are recorded independently, so a placeholder with
                            // both appears in both maps, and one with neither in none.
                            if (pHolder.Index != null)
                                _shapesByIndex.Add(pHolder.Index.Value, shape);
                            if (pHolder.Type != null)
                            {
                                if (!_shapesByType.ContainsKey(pHolder.Type.Value))
                                {
                                    _shapesByType.Add(pHolder.Type.Value, shape);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}
