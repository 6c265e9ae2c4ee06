/*
 * Base for user-supplied drawing and hit-testing of custom marks. Subclasses implement Draw and
 * HitTest, and the internal C and D wrap a presentation and its settings in a new
 * ImGearARTPresentationState before calling them. Controllers are kept in a static registry keyed
 * by a user type string.
 */
using ImageGear.Core;
using System.Collections.Generic;

namespace ImageGear.ART
{
    public abstract class ImGearARTCustomPresentationController : ImGearARTCustomController
    {
        protected ImGearARTCustomPresentationController()
        {
        }

        public abstract void Draw(ImGearARTCustomMark mark, ImGearARTPresentationState presentationState);

        internal void C(ImGearARTCustomMark mark, A.ZC presentation, A.QC settings)
        {
            ImGearARTPresentationState pressentationState = new ImGearARTPresentationState(presentation, settings);
            this.Draw(mark, pressentationState);
        }

        /// <summary>
        /// Shared by all threads. Registration and lookups both lock the dictionary.
        /// </summary>
        private static Dictionary<string, ImGearARTCustomPresentationController> controllers = new Dictionary<string, ImGearARTCustomPresentationController>();

        /// <summary>
        /// Returns null for an unregistered user type. ContainsKey and the indexer run under one
        /// lock, so a registration cannot land between them. A null userType makes ContainsKey
        /// throw ArgumentNullException.
        /// </summary>
        public static ImGearARTCustomPresentationController GetCustomController(string userType)
        {
            lock (controllers)
            {
                if (controllers.ContainsKey(userType))
                {
                    return controllers[userType];
                }
                return null;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if userType is already registered, so each user
        /// type can be bound only once.
        /// </summary>
        public static void RegisterCustomController(string userType, ImGearARTCustomPresentationController controller)
        {
            lock (controllers)
            {
                controllers.Add(userType, controller);
            }
        }

        internal ImGearARTMarkHitTest D(ImGearARTCustomMark mark, A.ZC presentation, A.QC settings, ImGearDoublePoint devicePoint)
        {
            ImGearARTPresentationState pressentationState = new ImGearARTPresentationState(presentation, settings);
            return this.HitTest(mark, pressentationState, devicePoint);
        }

        public abstract ImGearARTMarkHitTest HitTest(ImGearARTCustomMark mark, ImGearARTPresentationState presentationState, ImGearDoublePoint devicePoint);
    }
}
