using System;
using ImageGear.Core;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents information about an ImGearRecognition recognition module.
    /// </summary>
    public sealed class ImGearRecModuleSettings
    {
        /// <summary>
        /// Set by ImGearRecModuleCollection.FillWithModuleInfo after the object is created; the
        /// constructor leaves them at their defaults.
        /// </summary>
        internal ImGearRecModule m_module;
        internal ImGearRecErrorCodes m_initError;
        internal int m_version;

        internal ImGearRecModuleSettings()
        { }

        /// <summary>
        /// Converts ImGearRecModule to ImGearRecRecognitionModule.
        /// </summary>
        /// <param name="module">ImGearRecModule value.</param>
        /// <returns>ImGearRecRecognitionModule value.</returns>
        public static ImGearRecRecognitionModule ModuleToRecModule(ImGearRecModule module)
        {
            // This mapping has to stay the exact inverse of RecModuleToModule, or lookups through
            // the collection's recognition-module indexer will miss.
            switch (module)
            {
                case ImGearRecModule.MTX:
                    return ImGearRecRecognitionModule.OMNIFONT_MTX;
                case ImGearRecModule.MOR:
                    return ImGearRecRecognitionModule.OMNIFONT_MOR;
                case ImGearRecModule.DOT:
                    return ImGearRecRecognitionModule.DOT;
                case ImGearRecModule.PLUS2W:
                    return ImGearRecRecognitionModule.OMNIFONT_PLUS2W;
                case ImGearRecModule.FRX:
                    return ImGearRecRecognitionModule.OMNIFONT_FRX;
                case ImGearRecModule.PLUS3W:
                    return ImGearRecRecognitionModule.OMNIFONT_PLUS3W;
                case ImGearRecModule.ASN:
                    return ImGearRecRecognitionModule.ASIAN;
                default:
                    // ThrowError is expected to throw; the return below only satisfies the
                    // compiler and is not reached while it does.
                    ImGearException.ThrowError(
                        ImGearErrorCodes.NOT_SUPPORTED,
                        module.ToString() + " is not a valid ImGearRecognition module.");

                    return ImGearRecRecognitionModule.AUTO;
            }
        }

        /// <summary>
        /// Converts ImGearRecRecognitionModule to ImGearRecModule.
        /// </summary>
        /// <param name="recognitionModule">ImGearRecRecognitionModule value.</param>
        /// <returns>ImGearRecModule value.</returns>
        public static ImGearRecModule
            RecModuleToModule(ImGearRecRecognitionModule recognitionModule)
        {
            // Any value with no case here, AUTO among them, goes to the default branch and throws.
            switch (recognitionModule)
            {
                case ImGearRecRecognitionModule.OMNIFONT_MTX:
                    return ImGearRecModule.MTX;
                case ImGearRecRecognitionModule.OMNIFONT_MOR:
                    return ImGearRecModule.MOR;
                case ImGearRecRecognitionModule.DOT:
                    return ImGearRecModule.DOT;
                case ImGearRecRecognitionModule.OMNIFONT_PLUS2W:
                    return ImGearRecModule.PLUS2W;
                case ImGearRecRecognitionModule.OMNIFONT_FRX:
                    return ImGearRecModule.FRX;
                case ImGearRecRecognitionModule.OMNIFONT_PLUS3W:
                    return ImGearRecModule.PLUS3W;
                case ImGearRecRecognitionModule.ASIAN:
                    return ImGearRecModule.ASN;
                default:
                    ImGearException.ThrowError(
                        ImGearErrorCodes.NOT_SUPPORTED,
                        recognitionModule.ToString() + " is not a valid ImGearRecognition module.");

                    return ImGearRecModule.API;
            }
        }

        #region Public methods and properties

        /// <summary>
        /// Gets the numerical ID of the recognition module.
        /// </summary>
        /// <remarks><para>Each recognition module is internally identified by a numerical index
        /// number from the ImGearRecModule enumeration. Use the ID property
        /// to determine the ID of a given recognition module.</para></remarks>
        public ImGearRecModule ID
        {
            get
            {
                return (this.m_module);
            }
        }

        /// <summary>
        /// Gets the full name of the recognition module.
        /// </summary>
        /// <remarks><para>Each recognition module has a name,
        /// for example "MOR", "FRX", etc. Use the Name property of ImGearRecModuleSettings
        /// to determine the name of of a specific recognition module.</para></remarks>
        public string Name
        {
            get
            {
                // Taken from the enum member name, so renaming an ImGearRecModule member changes
                // this string.
                return (this.m_module.ToString());
            }
        }

        /// <summary>
        /// Gets the status of this module's initialization
        /// </summary>
        public ImGearRecErrorCodes InitError
        {
            get
            {
                return ( this.m_initError );
            }
        }

        /// <summary>
        /// Internal API version number
        /// </summary>
        public int Version
        {
            get
            {
                return ( this.m_version );
            }
        }
        #endregion
    }
}
