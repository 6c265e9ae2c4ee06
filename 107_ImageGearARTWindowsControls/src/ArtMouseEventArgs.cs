using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ImageGear.Core;
using ImageGear.Windows.Controls;
using Microsoft.Win32;

namespace ImageGear.ART.Windows.Controls
{
    /// <summary>
    /// Provides the EventArgs for events that have pointer buttons.
    /// </summary>
    /// <remarks>
    /// This class provides the EventArgs for events that have pointer buttons. It has a 'Mark' property 
    /// which will provide information on which annotation the event is dealing with. The 
    /// 'EventData' property provides information on the event such as modifiers.
    /// </remarks>
    /// <version>ImageGear Professional 19.0</version>
    [System.Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public class ArtMouseEventArgs : System.EventArgs
    {
        ImGearARTMark mark;
        System.Windows.Input.MouseEventArgs eventData;

        /// <summary>
        /// Both values are stored as given, without checks. Either one is null if the caller passes
        /// null.
        /// </summary>
        internal ArtMouseEventArgs(ImGearARTMark mark, System.Windows.Input.MouseEventArgs args)
        {
            this.mark = mark;
            this.eventData = args;
        }


        /// <summary>
        /// Gets the annotation which was clicked on
        /// </summary>
        /// <version>ImageGear Professional 15.2</version>
        /// <returns>The <c>ImGearARTMark</c> where the event occured</returns>
        /// <remarks>
        /// This property provides information as to which annotation that the pointer event 
        /// occured over. Once the annotation is retrieved any of the properties of the annotation 
        /// can be read and even modified such as color, colorspace, red component, green component,
        /// blue component, and color value.
        /// </remarks>
        public ImGearARTMark Mark
        {
            get { return this.mark; }
        }

        /// <summary>
        /// Gets information pertaining to how the pointer's event occured
        /// </summary>
        /// <version>ImageGear Professional 15.2</version>
        /// <returns>The <c>System.Windows.Input.MouseEventArgs</c> that includes information regarding modifiers, locations, buttons etc</returns>
        /// <remarks>
        /// This property provides information as to how the pointer event occured in respect to 
        /// the location where the event occured, buttons or keyboard keys pressed with this event 
        /// etc.
        /// </remarks>
        public System.Windows.Input.MouseEventArgs EventData
        {
            // This exposes the original WPF mouse arguments, so modifiers, buttons and position
            // are read from them directly.
            get { return this.eventData; }
        }
    }
}
