using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ImageGear.ART;

namespace A
{
    /// <summary>
    /// Base of the WPF mark renderers: I() has the renderer make the mark's elements (in device
    /// coordinates, through the converter), shows or hides them as the mark is visible, and puts
    /// them on the canvas of the render parameters.
    /// </summary>
    internal abstract class VOE<T0, T1> where T0 : ImGearARTMark
    {
        private readonly T0 mark;

        private readonly KPE parameters;

        private readonly QC converter;

        protected VOE(T0 mark, KPE parameters, QC converter)
        {
            this.mark = mark;
            this.parameters = parameters;
            this.converter = converter;
        }

        protected T0 Mark
        {
            get { return mark; }
        }

        protected KPE Parameters
        {
            get { return parameters; }
        }

        protected QC Converter
        {
            get { return converter; }
        }

        protected abstract T1 I(IList<UIElement> elements);

        public T1 I()
        {
            List<UIElement> elements = new List<UIElement>();
            T1 result = I(elements);
            foreach (UIElement element in elements)
            {
                element.Visibility = mark.Visible ? Visibility.Visible : Visibility.Collapsed;
                if (parameters.K != null && !parameters.K.Children.Contains(element))
                    parameters.K.Children.Add(element);
            }
            return result;
        }

        /// <summary>
        /// Has the renderer make the mark's elements into the given list, for a renderer that
        /// draws another mark as part of its own (a ruler's or protractor's label).
        /// </summary>
        public T1 O(IList<UIElement> elements)
        {
            return I(elements);
        }

        /// <summary>
        /// Sets the dashes of a pen style; a solid style clears them.
        /// </summary>
        protected void SetDashPattern(DoubleCollection dashArray, ImGearARTPenStyle style)
        {
            FillDashPattern(dashArray, style);
        }

        /// <summary>
        /// SetDashPattern, for the static helpers of the renderers.
        /// </summary>
        protected static void FillDashPattern(DoubleCollection dashArray, ImGearARTPenStyle style)
        {
            double[] pattern = DQE.F(style);
            dashArray.Clear();
            if (pattern == null)
                return;
            foreach (double dash in pattern)
                dashArray.Add(dash);
        }
    }
}
