/*
 * Adds a Dispatcher.Invoke overload that, when passExceptions is true, runs method on the
 * dispatcher inside a wrapper catching any exception, then, after the synchronous call returns,
 * reports it through ImGearException.H with a presentation error code, passing the caught
 * exception along.
 */
using System;
using ImageGear.Core;
using System.Windows.Threading;
using System.Threading;
using System.Security.Permissions;
                                                
namespace A
{
    internal static class ZQE
    {
        public static object Invoke(this Dispatcher dispatcher, bool passExceptions, DispatcherPriority priority, Delegate method)
        {
            if (passExceptions == false)
                return dispatcher.Invoke(priority, method);
            // if exception must be passed up, its done through here
            Exception exToHandle = null;
            Func<object> funcToRun = () =>
            {
                try
                {
                    // DynamicInvoke gets no arguments, so method must take none; a thrown
                    // exception leaves the result null.
                    return method.DynamicInvoke(null);
                }
                catch (Exception e)
                {
                    Interlocked.Exchange<Exception>(ref exToHandle, e);
                }
                return null;
            };
            // run it 
            object result = dispatcher.Invoke(priority, funcToRun);
            if (exToHandle != null)
            {
                ImGearException.H(ImGearErrorCodes.PRESENTATION_ERROR, KRE.B(991), exToHandle);
            }
            return result;
        }
    }
}
