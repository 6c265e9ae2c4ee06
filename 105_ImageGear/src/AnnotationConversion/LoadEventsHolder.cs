/*
 * Holds one ImGearARTLoadEvents reference that callers read or replace; it starts null after
 * construction.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;

namespace AnnotationConversion
{
    class LoadEventsHolder
    {
        public LoadEventsHolder() { }

        private ImGearARTLoadEvents privateLoadEvents;
        public ImGearARTLoadEvents LoadEvents { get { return privateLoadEvents; } set { privateLoadEvents = value; } }
    }
}
