namespace ImageGear.Windows.Controls
{
    using System;

    /// <summary>
    /// Describes an increment amount used to scroll the document. It is used in properties such as <see cref="ImGearPageView.ArrowKeyIncrement" /> and <see cref="ImGearDocumentViewer.ArrowKeyIncrement" />.
    /// </summary>
    public class ScrollBarIncrement
    {
        private double m_value;
        private ScrollBarIncrementType m_valueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ImageGear.Windows.Controls.ScrollBarIncrement" /> class.
        /// </summary>
        public ScrollBarIncrement() : this(1.0, ScrollBarIncrementType.Absolute)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ImageGear.Windows.Controls.ScrollBarIncrement" /> class.
        /// </summary>
        /// <param name="value">Set the value for increment. Use <see cref="P:ImageGear.Windows.Controls.ScrollBarIncrement.ValueType" /> to define whether this value is relative (a percentage of the <see cref="P:System.Windows.Controls.Primitives.ScrollBar.ViewportSize" />) or absolute (a value in pixels).</param>
        /// <param name="valueType">Defines the meaning of <c>value</c> parameter. <c>Relative</c> means that the <c>valueType</c> parameter is a percentage of the <see cref="P:System.Windows.Controls.Primitives.ScrollBar.ViewportSize" />. <c>Absolute</c> means it is a value in pixels</param>
        public ScrollBarIncrement(double value, ScrollBarIncrementType valueType)
        {
            this.m_value = value;
            this.m_valueType = valueType;
        }

        /// <summary>
        /// Sets or gets the incerement value. Use <see cref="P:ImageGear.Windows.Controls.ScrollBarIncrement.ValueType" /> to define whether this value is relative (a percentage of the <see cref="P:System.Windows.Controls.Primitives.ScrollBar.ViewportSize" />) or absolute (a value in pixels).
        /// </summary>
        public double Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                this.m_value = value;
            }
        }

        /// <summary>
        /// Sets or gets the meaning of <see cref="P:ImageGear.Windows.Controls.ScrollBarIncrement.Value" /> property. <c>Relative</c> means that the <see cref="P:ImageGear.Windows.Controls.ScrollBarIncrement.Value" /> is a percentage of the <see cref="P:System.Windows.Controls.Primitives.ScrollBar.ViewportSize" />. <c>Absolute</c> means it is a value in pixels.
        /// </summary>
        public ScrollBarIncrementType ValueType
        {
            get
            {
                return this.m_valueType;
            }
            set
            {
                this.m_valueType = value;
            }
        }

        /// <summary>
        /// Returns the pixel amount for one scroll step. For example, Relative 0.1 with a viewport
        /// of 600 gives 60, while Absolute 0.1 gives 0.1.
        /// </summary>
        internal double GetIncrement(double viewportSize)
        {
            if (this.ValueType == ScrollBarIncrementType.Absolute)
            {
                return Value;
            }
            // Relative values are multiplied as a fraction of the viewport, so 1.0 means a full
            // viewport and not one percent.
            return Value * viewportSize;
        }

        // The name the page view's scroll bars (PageView.ScrollingAndCommands.cs) ask for the step by.
        internal double C(double viewportSize)
        {
            return GetIncrement(viewportSize);
        }
    }
}
