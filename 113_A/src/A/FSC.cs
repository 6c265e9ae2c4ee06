/*
 * Base for shared shape entries kept inside a container that sits in a collection's definitions
 * and is referenced from other objects by id. PE finds or creates the container by its key, gives
 * the entry a new XE from a per-thread counter, adds it, and records the reference on the source
 * object through QE. XD clones only the element's settings and children, choosing TE or UE by
 * IsRoot.
 */
namespace A
{
    using System;
    using System.Globalization;

    internal abstract class FSC : ESC
    {
        /// <summary>
        /// The counter is per thread, so each thread numbers ids independently; RE() sets it back
        /// to zero.
        /// </summary>
        [ThreadStatic]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Shut up.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        protected static int CC;

        private bool isRoot;

        protected FSC(JSD e) : base(e, null)
        {
        }

        public string RG
        {
            get
            {
                var n = this.XE;            

                if (!string.IsNullOrEmpty(n))
                {
                    return string.Format(CultureInfo.InvariantCulture, WLD.B(3144), n);
                }

                return string.Empty;
            }
        }

        protected bool IsRoot
        {
            get { return this.isRoot; }
            set { this.isRoot = value; }
        }

        protected abstract string ME { get; }

        protected abstract string NE { get; }

        protected abstract string OE { get; }

        public static void RE()
        {
            FSC.CC = 0;
        }

        public virtual void PE(DSC toCollection, OPC fromObject)
        {
            // LE matches on YE, so the container is found by the NE key.
            FSC shapes = toCollection.LE(this.NE) as FSC;
            if (shapes == null)
            {
                // A missing container is built by TE in the collection's document and placed first
                // among its definitions.
                shapes = this.TE(toCollection.BindingElement.SP);
                toCollection.KE(shapes, false);
            }
            else if (shapes.NG.Contains(this))
            {
                // Already a member: no new id is made, and only the reference is written again.
                if (fromObject != null)
                {
                    this.QE(fromObject);
                }

                return;
            }
            else
            {
                this.SE(shapes);
            }

            // Post-increment: with CC at 0 the first id uses 0 and leaves CC at 1.
            this.XE = string.Format(CultureInfo.InvariantCulture, WLD.B(3163), this.ME, FSC.CC++);
            shapes.QG(this);
            
            if (fromObject != null)
            {
                var z = this.QE(fromObject);
            }
        }

        public virtual bool QE(OPC fromObject)
        {
            // Returns false and writes nothing when XE is empty; otherwise passes OE and the
            // formatted id to HF.
            var n = this.RG;

            if (string.IsNullOrEmpty(n))
            {
                return false;
            }

            fromObject.HF(this.OE, n);
            return true;
        }

        public virtual void RE(OPC fromObject)
        {
            fromObject.HF<string>(this.OE, null);
        }

        /// <summary>
        /// Overrides the group clone: definitions, rules and overlay are not copied, only settings
        /// and children.
        /// </summary>
        public override OPC XD(OIE ownerDocument)
        {
            FSC r = this.IsRoot ? this.TE(ownerDocument) : this.UE(ownerDocument);

            r.Position = this.Position;
            r.Metrics = this.Metrics;
            r.IsFormatted = this.IsFormatted;
            r.IF(this);

            foreach (OPC o in this.NG)
            {
                r.QG(o.XD(ownerDocument));
            }

            return r;
        }

        protected abstract FSC TE(OIE document);

        protected abstract FSC UE(OIE document);

        /// <summary>
        /// Called only when an existing container is reused for an entry not yet in it; empty by
        /// default.
        /// </summary>
        protected virtual void SE(FSC fromGroupShape)
        {
        }
    }
}
