using Pml = DocumentFormat.OpenXml.Presentation;

namespace A
{
    internal partial class CUC
    {
        partial void LoadShapeTrees(Pml.CommonSlideData slideData)
        {
            Pml.ShapeTree shapeTree;

            // Master shapes need both the layout and the slide to allow them.
            if (this.N.ShowMasterShapes && this.showMasterShapes)
            {
                shapeTree = this.M.ShapeTree;
                if (shapeTree != null)
                {
                    // Both flags set route P to the master part while its shapes are built.
                    this.IsLayoutLoading = true;
                    this.IsMasterLayoutLoading = true;
                    this.O.AppendChild(GED.PE(shapeTree, this, null).BindingElement);
                }
            }

            if (this.showMasterShapes)
            {
                shapeTree = this.N.ShapeTree;
                if (shapeTree != null)
                {
                    this.IsLayoutLoading = true;
                    this.IsMasterLayoutLoading = false;
                    this.O.AppendChild(GED.PE(shapeTree, this, null).BindingElement);
                }
            }

            // The flags are cleared before the slide's own tree loads, otherwise its relationship
            // ids would resolve against the layout or master.
            this.IsLayoutLoading = false;
            this.IsMasterLayoutLoading = false;

            shapeTree = slideData.ShapeTree;
            if (shapeTree != null)
                this.O.AppendChild(GED.PE(shapeTree, this, null).BindingElement);
        }
    }
}
