using System;
using System.Drawing;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Controls.Internal;

namespace A
{
    /// <summary>
    /// Base of the mouse tools of the mark controller KEF: hover (I), press (J), release (K) and
    /// move (L) on the view, and M, which ends the running operation when the annotation page
    /// loses a mark under it.
    /// </summary>
    internal abstract class XEF
    {
        private readonly KEF owner;
        private readonly FreehandPointTracker tracker = new FreehandPointTracker();
        private ImGearARTPage watchedPage;
        // The device the marks are hit-tested against: each mark draws its test on a bitmap of its
        // own, so this one only gives the device's resolution and one small bitmap serves them all.
        private static Graphics measure;

        protected XEF(KEF owner)
        {
            this.owner = owner;
        }

        public abstract void I(double x, double y);

        public abstract void J(double x, double y);

        public abstract void K(double x, double y);

        public abstract void L(double x, double y);

        internal abstract void M(Object sender, EventArgs e);

        /// <summary>
        /// The tool is put away: it stops watching the page.
        /// </summary>
        public virtual void N()
        {
            if (watchedPage != null)
                watchedPage.MarkRemoved -= M;
            watchedPage = null;
        }

        /// <summary>
        /// The points of the press and drag so far.
        /// </summary>
        protected FreehandPointTracker B
        {
            get { return tracker; }
        }

        /// <summary>
        /// The annotation page of the view's display.
        /// </summary>
        protected ImGearARTPage H
        {
            get { return (Q.MF == null) ? null : Q.MF.ARTPage as ImGearARTPage; }
        }

        protected KEF O
        {
            get { return owner; }
        }

        /// <summary>
        /// Whether Ctrl is held: a click adds to the selection.
        /// </summary>
        protected bool P
        {
            get { return owner.L; }
        }

        protected LEF Q
        {
            get { return owner.J; }
        }

        /// <summary>
        /// The index of the mark of the annotation page at a device point, -1 for none.
        /// </summary>
        protected int R(double x, double y)
        {
            return HitTest(H, x, y);
        }

        /// <summary>
        /// The index of the mark of the display's selection page (the handles of the selected
        /// marks) at a device point, -1 for none.
        /// </summary>
        protected int S(double x, double y)
        {
            if (Q.MF == null)
                return -1;
            return HitTest(((ImGearPageDisplay)Q.MF.InternalUseOnly()).InternalARTPage as ImGearARTPage, x, y);
        }

        private int HitTest(ImGearARTPage page, double x, double y)
        {
            if (page == null)
                return -1;
            if (measure == null)
                measure = Graphics.FromImage(new Bitmap(1, 1));
            return page.HitTest(new ImGearPoint((int)x, (int)y), Q, (ImGearPageDisplay)Q.MF.InternalUseOnly(), measure, 0, 0);
        }

        /// <summary>
        /// Watches the view's current annotation page (it may have been replaced): a mark removed
        /// from it ends the running operation through M.
        /// </summary>
        protected void T()
        {
            ImGearARTPage page = H;
            if (page == watchedPage)
                return;
            if (watchedPage != null)
                watchedPage.MarkRemoved -= M;
            watchedPage = page;
            if (watchedPage != null)
                watchedPage.MarkRemoved += M;
        }
    }
}
