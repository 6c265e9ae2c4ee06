/*
 * Turns an ART mark into WPF elements on a canvas, with subclasses supplying the mark-specific
 * parts. BuildRender calls PreRender, then MakeRenderUI on a fresh list, adds every collected
 * element to the canvas held by the render parameters, and finally calls PostRender. MakeRenderUI
 * adds the optional fill and shadow shapes first, then lets the subclass add its own elements, and
 * last sets each element's visibility from the mark. The mark, parameters and converter are set
 * once at construction and can only be read by subclasses.
 */
using System;
using System.Collections.Generic;
using ImageGear.ART;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using RenderParameters = ImageGear.Display.Wpf.Parameters;
using RenderConverter = ImageGear.Display.Wpf.RenderShapeConverter;
namespace ImageGear.Presentation
{
    abstract class MarkRender<T_ART_MARK, T_RENDER> where T_ART_MARK:
               ImGearARTMark
    {
        T_ART_MARK _Mark;
        RenderParameters _RenderParameters;
        RenderConverter _RenderConverter;

        public MarkRender(T_ART_MARK mark,
            RenderParameters renderParameters,
            RenderConverter renderConverter)
        {
            Mark = mark;
            Parameters = renderParameters;
            Converter = renderConverter;
        }

        protected T_ART_MARK Mark
        {
            get { return _Mark; }
            private set { _Mark = value; }
        }

        protected RenderParameters Parameters
        {
            get { return _RenderParameters; }
            private set { _RenderParameters = value; }
        }

        protected RenderConverter Converter
        {
            get { return _RenderConverter; }
            private set { _RenderConverter = value; }
        }

        /// <summary>
        /// Returning null, as this default does, means no fill element is added.
        /// </summary>
        protected virtual Shape FillShape()
        {
            return null;
        }

        protected virtual Shape ShadowShape()
        {
            return null;
        }

        private void SetVisibility(IList<UIElement> renderUI)
        {
            foreach (var uiElement in renderUI)
            {
                uiElement.Visibility = Mark.Visible
                    ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        protected virtual void PreRender(Canvas drawCanvas)
        {
        }

        protected virtual void PostRender(Canvas drawCanvas)
        {
        }


        /// <summary>
        /// The list order is fill, then shadow, then subclass elements, so with the default z-order
        /// on the canvas the later elements draw over the fill.
        /// </summary>
        public void MakeRenderUI(IList<UIElement> renderUI)
        {
            Shape fill = FillShape();

            if (fill != null)
            {
                renderUI.Add(fill);
            }

            Shape shadow = ShadowShape();

            if (shadow != null)
            {
                renderUI.Add(shadow);
            }


            AddToRenderUI(renderUI);
            // Runs after AddToRenderUI so subclass elements are covered too, and it touches every
            // element in the list, including any the caller put there before.
            SetVisibility(renderUI);
        }

        protected abstract T_RENDER AddToRenderUI(IList<UIElement> drawUIElements);

        public void BuildRender()
        {
            List<UIElement> newRender = new List<UIElement>();

            PreRender(Parameters.DrawCanvas);

            MakeRenderUI(newRender);

            foreach (var renderUI in newRender)
            {
                Parameters.DrawCanvas.Children.Add(renderUI);
            }

            PostRender(Parameters.DrawCanvas);
        }

        /// <summary>
        /// A null pattern clears the collection; otherwise each value is appended after any
        /// existing entries, which are kept.
        /// </summary>
        protected static void SetDashPattern(DoubleCollection dashArray, ImGearARTPenStyle style)
        {
            double[] pattern = A.DQE.F(style);

            if ( null== pattern)
            {
                dashArray.Clear();

                return;
            }
            for (int dashIndex = 0; dashIndex < pattern.Length; dashIndex++)
            {
                dashArray.Add(pattern[dashIndex]);
            }
        }
    }
}
