using System;

namespace ImageGear.ART
{
    /// <summary>
    /// Provides data for the ImGearARTNotateXpress.OnGetLayerPasswordEventHandler.
    /// </summary>
    public class ImGearARTGetNotateXpressLayerPasswordEventArgs : EventArgs
    {
        private string m_layerName;
        private string m_layerPassword;

        /// <summary>
        /// Only the library creates these; the handler can fill in LayerPassword, which starts out
        /// null.
        /// </summary>
        internal ImGearARTGetNotateXpressLayerPasswordEventArgs(string layerName)
        {
          m_layerName = layerName;
        }

        /// <summary>
        /// Gets the name of a layer which requested a password.
        /// </summary>
        public string LayerName { get { return m_layerName; } }

        /// <summary>
        /// Gets or sets the password for the specified layer.
        /// </summary>
        public string LayerPassword
        {
          get
          {
            return m_layerPassword;
          }
          set
          {
            m_layerPassword = value;
          }
        }
    }
}
