/*
 * Attaches a lazily created GSC to a JJD through its CQ slot, so the z-order list travels with
 * that element.
 */
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml;
using System.Collections.Generic;
using System.Windows;
namespace A {
    internal class GSC
    {
        private List<AUC> zOrders;
        private GSC()
        {
        }
        public List<AUC> ZOrders
        {
            get
            {
                return zOrders;
            }
            set
            {
                zOrders = value;
            }
        }
        /// <summary>
        /// Gets the element's GSC, creating one and storing it in CQ on first use. If CQ holds an
        /// object of another type, that object is replaced. Nodes that are not JJD yield null.
        /// </summary>
        public static GSC B(MPD node)
        {
            JJD element = node as JJD;
            if (element == null) {
                return null;
            }
            GSC state = element.CQ as GSC;
            if (state == null) {
                state = new GSC();
                element.CQ = state;
            }
            return state;
        }
        /// <summary>
        /// A read-only lookup that never creates state. It returns null when none has been
        /// attached.
        /// </summary>
        public static GSC C(MPD node)
        {
            JJD element = node as JJD;
            if (element != null) {
                return element.CQ as GSC;
            }
            return null;
        }
    }
}
