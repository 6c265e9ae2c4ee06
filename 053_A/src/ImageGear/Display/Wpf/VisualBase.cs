using System.Collections.Generic;
using System.Windows;
using A;
using ImageGear.ART;

namespace ImageGear.Display.Wpf
{
    /// <summary>
    /// The renderer base (VOE) as the XAML mark visuals derive from it: they make their elements
    /// in MakeUIElement and convert through a RenderShapeConverter.
    /// </summary>
    internal abstract class VisualBase<T0, T1> : VOE<T0, T1> where T0 : ImGearARTMark
    {
        private readonly RenderShapeConverter converter;

        protected VisualBase(T0 mark, Parameters parameters, RenderShapeConverter converter)
            : base(mark, parameters, converter.QC)
        {
            this.converter = converter;
        }

        protected new RenderShapeConverter Converter
        {
            get { return converter; }
        }

        protected new Parameters Parameters
        {
            get { return (Parameters)base.Parameters; }
        }

        protected abstract T1 MakeUIElement(IList<UIElement> uiElements);

        protected override T1 I(IList<UIElement> elements)
        {
            return MakeUIElement(elements);
        }
    }
}
