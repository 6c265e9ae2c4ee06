using System;
using System.Collections.Generic;
using System.Drawing;

using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// The base class for objects that controls a custom annotation mark serialization and deserialization.
    /// </summary>
    /// <remarks>
    /// <para>The ImGearARTCustomController class is the base class that is used to control serialization and deserialization
    /// of custom annotation marks.
    /// </para>
    /// 
    /// <para>To provide serialization and deserialization of a custom annotation mark created by an application,
    /// the custom mark must be inherited from <see cref="ImGearARTCustomMark"/> class and must provide
    /// serialization and deserialization methods that stores and loads mark data from a passed stream.</para>
    /// 
    /// <para>The class that represents a custom annotation mark must be registered by using the 
    /// <see cref="ImGearARTCustomController.RegisterCustomMark"/> static method before 
    /// an application loads annotation data. The custom mark class is matched to the mark by a <b>userType</b>
    /// argument that is passed into the registration method.
    /// </para>
    /// 
    /// <para>The base ImGearARTCustomController class is also used for implementation of drawing controllers
    /// that control operations with annotation marks.</para>
    /// </remarks>
    /// <version>ImageGear 21.0</version>
    /// <see cref="ImGearARTCustomMark"/>
    public abstract class ImGearARTCustomController
    {
        /// <summary>
        /// The ImGearARTCustomController constructor.
        /// </summary>
        protected ImGearARTCustomController()
        {
        }

        /// <summary>
        /// A process-wide registry shared by all callers. Unlike the controller registry, access to
        /// it is not locked.
        /// </summary>
        static Dictionary<string, Type> types = new Dictionary<string, Type>();
        /// <summary>
        /// Registers a type that is bound to a specified user type identifier.
        /// </summary>
        /// <remarks>
        /// <para>
        /// A user type identifier binds a custom mark to serialization and deserialization operations.
        /// </para>
        /// </remarks>
        /// <param name="userType">An identifier of the custom mark in serialized annotation data.</param>
        /// <param name="customMarkType">A type of the custom mark class inherited from <see cref="ImGearARTCustomMark"/> class.</param>
        public static void RegisterCustomMark(string userType, Type customMarkType)
        {
            // Dictionary.Add throws if the same userType is registered twice or if the key is
            // null, so each identifier can be registered only once per process.
            types.Add(userType, customMarkType);
        }

        /// <summary>
        /// Returns the type of custom annotation marks by its <b>userType</b>.
        /// </summary>
        /// <param name="userType">An identifier of the custom mark in serialized annotation data.</param>
        /// <returns>The registered type, or <b>null</b> if none is registered for <b>userType</b>.</returns>
        public static Type GetCustomMark(string userType)
        {
            // Returns null for an unregistered userType instead of throwing. A null key still
            // throws, from ContainsKey.
            if (types.ContainsKey(userType))
            {
                return types[userType];
            }
            return null;
        }
    }

    /// <summary>
    /// The base class for controller of a custom annotation mark drawing.
    /// </summary>
    /// <remarks>
    /// <para>The ImGearARTCustomDrawingController class is the base class that is used to control drawing
    /// operations over custom annotation marks.
    /// </para>
    /// 
    /// <para>To provide drawing operations over a custom annotation mark created by an application,
    /// the custom mark can be inherited from <see cref="ImGearARTCustomMark"/> class and must provide
    /// serialization and deserialization methods that stores and loads mark data from a passed stream.</para>
    /// 
    /// <para>The class that controls drawing operations of a custom annotation mark must be registered
    /// by using the
    /// <see cref="ImGearARTCustomDrawingController.RegisterCustomController"/> static method before 
    /// an application loads annotation data. The drawing controller is matched to the mark by a <b>userType</b>
    /// argument that is passed into the registration method.
    /// </para>
    /// </remarks>
    /// <version>ImageGear 21.0</version>
    /// <see cref="ImGearARTCustomMark"/>
    /// <see cref="ImGearARTCustomController"/>
    public abstract class ImGearARTCustomDrawingController : ImGearARTCustomController
    {
        /// <summary>
        /// Draws the specified annotation mark.
        /// </summary>
        /// <param name="mark">The mark to draw.</param>
        /// <param name="state">The drawing state.</param>
        public abstract void Draw(ImGearARTCustomMark mark, ImGearARTDrawingState state);
        /// <summary>
        /// Determines whether the <b>devicePoint</b> is located in the annotation mark.
        /// </summary>
        /// <param name="mark">The mark to test.</param>
        /// <param name="state">The drawing state.</param>
        /// <param name="devicePoint">The point in device coordinates.</param>
        /// <returns>The result of the hit test.</returns>
        public abstract ImGearARTMarkHitTest HitTest(ImGearARTCustomMark mark, ImGearARTDrawingState state, ImGearPoint devicePoint);

        /// <summary>
        /// Base constructor.
        /// </summary>
        protected ImGearARTCustomDrawingController()
            : base()
        {
        }

        /// <summary>
        /// A process-wide map from userType to a single shared controller instance; one controller
        /// serves every mark of that type.
        /// </summary>
        static Dictionary<string, ImGearARTCustomDrawingController> controllers = new Dictionary<string, ImGearARTCustomDrawingController>();
        /// <summary>
        /// Returns the drawing controller registered for the specified <b>userType</b>.
        /// </summary>
        /// <param name="userType">An identifier of the custom mark in serialized annotation data.</param>
        /// <returns>The registered controller, or <b>null</b> if none is registered for <b>userType</b>.</returns>
        public static ImGearARTCustomDrawingController GetCustomController(string userType)
        {
            // This lookup takes the lock that registration takes.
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
        /// Registers a drawing controller that is bound to a specified user type identifier.
        /// </summary>
        /// <param name="userType">An identifier of the custom mark in serialized annotation data.</param>
        /// <param name="controller">The drawing controller to register.</param>
        public static void RegisterCustomController(string userType, ImGearARTCustomDrawingController controller)
        {
            // Registration locks on the dictionary itself. A duplicate userType or a null key
            // still throws from Add.
            lock (controllers)
            {
                controllers.Add(userType, controller);
            }
        }

        /// <summary>
        /// Wraps the view state and the caller's Graphics into the drawing state that is passed to
        /// the custom Draw override.
        /// </summary>
        internal void InvokeDraw(ImGearARTCustomMark mark, ViewState data, Graphics graphics, bool isInteractive)
        {
            ImGearARTDrawingState state = new ImGearARTDrawingState(
                data,
                graphics,
                isInteractive);
            Draw(mark, state);
        }

        internal ImGearARTMarkHitTest InvokeHitTest(ImGearARTCustomMark mark, ViewState data, ImGearPoint devicePoint, bool isInteractive)
        {
            // Hit testing has no caller-supplied Graphics, so the state is built from the Graphics
            // returned by the view handler's Z.
            ImGearARTDrawingState state = new ImGearARTDrawingState(
                data,
                data.Handler.GetGraphics(),
                isInteractive);
            return HitTest(mark, state, devicePoint);
        }
    }
}
