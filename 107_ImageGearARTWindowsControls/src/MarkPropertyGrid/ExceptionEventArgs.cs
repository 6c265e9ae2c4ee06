/*
 * Carries an exception to handlers of an EventHandler<ExceptionEventArgs> event, such as a
 * property's value error.
 */
using System;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception eventException)
        {
            EventException = eventException;
        }

        public  Exception EventException { get; set; }
    }
}
