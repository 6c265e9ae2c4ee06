/*
 * Carries an exception to event handlers; the constructor sets EventException, and its public
 * setter lets handlers replace it.
 */
using System;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    internal class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception eventException)
        {
            EventException = eventException;
        }

        /// <summary>
        /// Current exception
        /// </summary>
        public Exception EventException
        {
            get;
            set;
        }
    }
}
