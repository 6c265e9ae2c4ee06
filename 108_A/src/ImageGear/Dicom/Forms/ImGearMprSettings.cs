/*
 * Holds the reference-line color for each of the four MPR view types. Every color setter stores
 * the value and then raises LineColorChanged with the affected view type, even when the new value
 * equals the old one. The event is internal, so only code in this assembly can listen.
 */
using A;
using ImageGear.Core;
using ImageGear.Formats.DICOM;
using System;
using System.Windows.Forms;
namespace ImageGear.Dicom.Forms
{
    public class ImGearMprSettings
    {
        internal delegate void LineColorChangedHandler(object sender, MprViewTypeEventArgs e);

        private ImGearRGBQuad axialLineColor;

        private ImGearRGBQuad coronalLineColor;

        private ImGearRGBQuad sagittalLineColor;

        private ImGearRGBQuad obliqueLineColor;

        private LineColorChangedHandler lineColorChanged;

        public ImGearRGBQuad AxialLineColor
        {
            get
            {
                return this.axialLineColor;
            }
            set
            {
                this.axialLineColor = value;
                // Setting the axial color raises the event too, although the axial controller
                // keeps no axial line of its own.
                this.OnLineColorChanged(IGMprViewType.Axial);
            }
        }

        public ImGearRGBQuad CoronalLineColor
        {
            get
            {
                return this.coronalLineColor;
            }
            set
            {
                this.coronalLineColor = value;
                this.OnLineColorChanged(IGMprViewType.Coronal);
            }
        }

        public ImGearRGBQuad SagittalLineColor
        {
            get
            {
                return this.sagittalLineColor;
            }
            set
            {
                this.sagittalLineColor = value;
                this.OnLineColorChanged(IGMprViewType.Sagittal);
            }
        }

        public ImGearRGBQuad ObliqueLineColor
        {
            get
            {
                return this.obliqueLineColor;
            }
            set
            {
                this.obliqueLineColor = value;
                this.OnLineColorChanged(IGMprViewType.Oblique);
            }
        }

        internal event LineColorChangedHandler LineColorChanged
        {
            add
            {
                // Subscriptions use the same compare-and-swap retry loop as
                // PageViewCollection.Changed, so concurrent add and remove calls do not overwrite
                // each other.
                LineColorChangedHandler c = this.lineColorChanged;
                LineColorChangedHandler d;
                do
                {
                    d = c;
                    LineColorChangedHandler value2 = (LineColorChangedHandler)System.Delegate.Combine(d, value);
                    c = System.Threading.Interlocked.CompareExchange<LineColorChangedHandler>(ref this.lineColorChanged, value2, d);
                }
                while ((object)c != (object)d);
            }
            remove
            {
                LineColorChangedHandler c = this.lineColorChanged;
                LineColorChangedHandler d;
                do
                {
                    d = c;
                    LineColorChangedHandler value2 = (LineColorChangedHandler)System.Delegate.Remove(d, value);
                    c = System.Threading.Interlocked.CompareExchange<LineColorChangedHandler>(ref this.lineColorChanged, value2, d);
                }
                while ((object)c != (object)d);
            }
        }

        /// <summary>
        /// Default colors, given as red, green, blue in the same order TDB's constructor uses:
        /// axial green, coronal red, sagittal cyan, oblique yellow. No handler can be attached
        /// before the constructor finishes, so these assignments raise no event.
        /// </summary>
        public ImGearMprSettings()
        {
            this.AxialLineColor = new ImGearRGBQuad(0, 255, 0);
            this.CoronalLineColor = new ImGearRGBQuad(255, 0, 0);
            this.SagittalLineColor = new ImGearRGBQuad(0, 255, 255);
            this.ObliqueLineColor = new ImGearRGBQuad(255, 255, 0);
        }

        private void OnLineColorChanged(IGMprViewType viewType)
        {
            // The handler is copied to a local before the null check so a concurrent unsubscribe
            // cannot null it before the call; each raise creates a new MprViewTypeEventArgs.
            LineColorChangedHandler c = this.lineColorChanged;
            if (c != null)
            {
                c(this, new MprViewTypeEventArgs(viewType));
            }
        }
    }
}
