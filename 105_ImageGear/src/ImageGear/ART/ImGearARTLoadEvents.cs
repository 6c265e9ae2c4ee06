using System;

namespace ImageGear.ART
{
	/// <summary>
	/// ImGearARTLoadEvents provides information on the events that can occur during ART file load.
	/// </summary>
	public struct ImGearARTLoadEvents
	{
		#region Load file events

		/// <summary>
		/// Load callbacks are held in a struct, so copies carry their own handler fields and
		/// changes to a copy do not reach the original.
		/// </summary>
		private EventHandler<ImGearARTDroppedAttributeEventArgs> m_eventDroppedAttribute;
		/// <summary>
		/// The member set indicates to the engine that if any object attribute is dropped, it should report to the DroppedAttribute event handler.
		/// </summary>
		public EventHandler<ImGearARTDroppedAttributeEventArgs> DroppedAttribute
		{
			get { return m_eventDroppedAttribute; }
			// Assigning replaces any handler already held instead of adding to it, and null clears
			// it.
			set { m_eventDroppedAttribute = value; }
		}


		private EventHandler<ImGearARTDroppedMarkEventArgs> m_eventDroppedMark;
		/// <summary>
		/// The member set indicates to the engine that if any object is unable to read, it should report to the DroppedMark event handler.
		/// </summary>
		public EventHandler<ImGearARTDroppedMarkEventArgs> DroppedMark
		{
			get { return m_eventDroppedMark; }
			set { m_eventDroppedMark = value; }
		}


		private EventHandler<ImGearARTCreatingPageEventArgs> m_eventCreatingPage;
		/// <summary>
		/// The member set indicates to the engine that when virtual annotations need to create a page, it should report to the CreatingPage event handler.
		/// </summary>
		public EventHandler<ImGearARTCreatingPageEventArgs> CreatingPage
		{
			get { return m_eventCreatingPage; }
			set { m_eventCreatingPage = value; }
		}

		
		private EventHandler<ImGearARTCreatingGroupEventArgs> m_eventCreatingGroup;
		/// <summary>
		/// The member set indicates to the engine that when virtual annotations need to create a group, it should report to the CreatingGroup event handler.
		/// </summary>
		public EventHandler<ImGearARTCreatingGroupEventArgs> CreatingGroup
		{
			get { return m_eventCreatingGroup; }
			set { m_eventCreatingGroup = value; }
		}


		private EventHandler<ImGearARTCreatingMarkEventArgs> m_eventCreatingMark;
		/// <summary>
		/// The member set indicates to the engine that when virtual annotations need to create a mark, it should report to the CreatingMark event handler.
		/// </summary>
		public EventHandler<ImGearARTCreatingMarkEventArgs> CreatingMark
		{
			get { return m_eventCreatingMark; }
			set { m_eventCreatingMark = value; }
		}


		/// <summary>
		/// A null handler here leaves the engine with no way to ask for a locked layer's password.
		/// </summary>
		private EventHandler<ImGearARTGetNotateXpressLayerPasswordEventArgs> m_eventGetNotateXpressLayerPassword;
		/// <summary>
		/// The member set indicates to the engine that when loading an NotateXpress Annotation file with a locked layer, the engine
		/// should obtain a password for the locked layer by raising the GetNotateXpressLayerPassword event.
		/// </summary>
		public EventHandler<ImGearARTGetNotateXpressLayerPasswordEventArgs> GetNotateXpressLayerPassword
		{
			get { return m_eventGetNotateXpressLayerPassword; }
			set { m_eventGetNotateXpressLayerPassword = value; }
		}


		/// <summary>
		/// Raised for secured marks while an ART annotation file loads.
		/// </summary>
		private EventHandler<ImGearARTCreateSecureObjectDataEventArgs> m_eventCreateSecureObjectData;
		/// <summary>
		/// The member set indicates to the engine that when loading an ART Annotation file with a secured mark, the engine
		/// should obtain a data string for the secured mark by raising the CreateSecureObjectData event.
		/// </summary>
		public EventHandler<ImGearARTCreateSecureObjectDataEventArgs> CreateSecureObjectData
		{
			get { return m_eventCreateSecureObjectData; }
			set { m_eventCreateSecureObjectData = value; }
		}


		#endregion
	}
}
