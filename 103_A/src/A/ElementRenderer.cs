/*
 * Provides a base for element renderers: each wraps one element, decides from one of its
 * attributes whether it is shown, and exposes begin, render and end hooks that do nothing until
 * overridden. Two GetElementId versions turn the element's raw id into an underscore-joined
 * identifier, and the class uses the dispose pattern so subclasses release resources in one
 * override.
 */
namespace A
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;

    internal abstract class ElementRenderer : System.Windows.DependencyObject, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor and may be null; GetElementId returns an empty string in
        /// that case.
        /// </summary>
        protected JJD element;

        protected ElementRenderer(JJD element)
        {
            this.element = element;
        }

        /// <summary>
        /// Runs only if Dispose was never called, and passes false so an override can tell
        /// finalization from an explicit Dispose.
        /// </summary>
        ~ElementRenderer()
        {
            Dispose(false);
        }

        public JJD Element
        {
            get
            {
                return this.element;
            }
        }

        public virtual bool HandlesChildren
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only an exact, case-sensitive match of the attribute against one fixed value hides the
        /// element; any other value leaves it displayed.
        /// </summary>
        public virtual bool IsDisplayed(RZD context)
        {
            if (this.element.GetAttribute(WFE.B(0x5d4)) != WFE.B(0x1a93))
            {
                return true;
            }
            return false;
        }

        public virtual void OnBegin(RZD context)
        {
        }

        public virtual void OnRender(RZD context)
        {
        }

        public virtual void OnEnd(RZD context)
        {
        }

        /// <summary>
        /// Trims the id and returns empty for empty input; an id containing one marker goes through
        /// KRD.L, then one substring is replaced or fixed values are swapped in.
        /// </summary>
        public string GetElementId()
        {
            if (this.element == null)
            {
                return string.Empty;
            }
            string id = this.element.FF;
            if (id != null)
            {
                id = id.Trim();
            }
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }
            if (id.Contains(WFE.B(0x1a9c)))
            {
                id = KRD.L(id);
            }
            if (id.Contains(WFE.B(0x1aa3)))
            {
                id = id.Replace(WFE.B(0x1aa3), WFE.B(0x1aac));
            }
            else if (id.Equals(WFE.B(0x1ab7)))
            {
                id = WFE.B(0x1abc);
            }
            else if (id.Equals(WFE.B(0x1ac7)))
            {
                id = WFE.B(0x1ad4);
            }
            // An id that still parses as an integer, such as "42", yields an empty string rather
            // than a numeric identifier.
            int number = 0;
            if (int.TryParse(id, out number))
            {
                return string.Empty;
            }
            // An id reaching here as "a:b.c" returns "a_b_c".
            id = id.Replace(':', '_');
            id = id.Replace(' ', '_');
            id = id.Replace('.', '_');
            return id.Replace('-', '_');
        }

        /// <summary>
        /// Same steps as the instance method, but it recognizes two more exact ids to substitute,
        /// so results can differ for those ids.
        /// </summary>
        public static string GetElementId(JJD element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            string id = element.FF;
            if (id != null)
            {
                id = id.Trim();
            }
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }
            if (id.Contains(WFE.B(0x1a9c)))
            {
                id = KRD.L(id);
            }
            if (id.Contains(WFE.B(0x1aa3)))
            {
                id = id.Replace(WFE.B(0x1aa3), WFE.B(0x1aac));
            }
            else if (id.Equals(WFE.B(0x1ae3)))
            {
                id = WFE.B(0x1aec);
            }
            else if (id.Equals(WFE.B(0x1ab7)))
            {
                id = WFE.B(0x1abc);
            }
            else if (id.Equals(WFE.B(0x1ac7)))
            {
                id = WFE.B(0x1ad4);
            }
            else if (id.Equals(WFE.B(0x1b05)))
            {
                id = WFE.B(0x1b0a);
            }
            int number = 0;
            if (int.TryParse(id, out number))
            {
                return string.Empty;
            }
            id = id.Replace(':', '_');
            id = id.Replace(' ', '_');
            id = id.Replace('.', '_');
            return id.Replace('-', '_');
        }

        public void Dispose()
        {
            Dispose(true);
            // Keeps the finalizer from running Dispose again.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
