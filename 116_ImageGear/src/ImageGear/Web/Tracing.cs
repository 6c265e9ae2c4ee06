namespace ImageGear.Web
{ 
	using System;
	using System.Diagnostics ;
	using System.Web; 
	using System.Configuration ;
			
	/// <summary>
	/// Process-wide logger shared by all requests; one instance wraps the single trace source and
	/// serializes every write.
	/// </summary>
	class Tracing
	{
		 #region Public Members

		/// <summary>
		/// Method which lazy inializes and returns the Singleton instance 
		/// of the Tracing class.
		/// </summary>
		/// <returns>Single instance of the Tracing class.</returns>
		internal static Tracing GetInstance ()
		{
			// Double-checked locking: the outer test skips the lock once the instance exists, the
			// inner test stops two threads that both saw null from each building one.
			if ( null == m_zInstance )
			{
				lock ( m_zLock )
				{
					if ( null == m_zInstance )
					{
						m_zInstance = new Tracing() ;
					}
				}
			}

			return m_zInstance ;
		}

 
		/// <summary>
		/// Logs an event which has occured. 
		/// </summary>
		/// <param name="zEventType">EventsType of the event to be logged.</param>
		/// <param name="nId">Id of the event.</param>
		/// <param name="sMessage">Message text for the event.</param> 
		///<seealso cref="TraceEventType"/>
		/// <exception cref="HttpException">Contains the generic familiar IIS error 
		/// and error details.</exception>
		///<exception cref="ConfigurationErrorsException">Some error occured while
		///reading the settings from the configuration file.</exception>
		internal void TraceLog ( TraceEventType zEventType, int nId,
			string sMessage )
		{
			// The trace source is static and shared, so writes and flushes are serialized to keep
			// events from different requests from interleaving.
			lock ( m_zLock )
			{
				try
				{
					// Event types outside these five, such as Start or Stop, fall through and are
					// dropped without being written.
					switch ( zEventType )
					{ 
						case TraceEventType.Critical:
						case TraceEventType.Error:
						case TraceEventType.Warning:
							// Flushing after every event makes it reach the listeners even if the
							// worker process ends before the next write.
							m_zTraceSource.TraceEvent ( zEventType, nId, sMessage ) ;
							m_zTraceSource.Flush () ;
							break ;

						case TraceEventType.Information:
						case TraceEventType.Verbose:
							// Information and Verbose go through TraceInformation, which logs as
							// Information with id 0, so a Verbose call arrives with Information
							// severity.
							m_zTraceSource.TraceInformation ( sMessage ) ;
							m_zTraceSource.Flush () ;

							break ; 
					}
				}
				catch
				{
					// Configuration error.
					// Will generate an ASP.NET error page.
					// Indicate Misconfiguration.
					if ( null != m_zTraceSource )
					{
						// Any failure while writing, such as a listener that cannot open its
						// target, is reported as a configuration error so the page shows that the
						// tracing setup is wrong.
						throw new ConfigurationErrorsException(
								"Configuration Error" ) ;
					}
					else
					{
						throw new HttpException ( 500,  "Unspecified Error");
					}
				}
			}
		}
		
 
		/// <summary>
		/// Logs an Error event which has occured. 
		/// </summary>
		/// <param name="nId">Id of the event.</param>
		/// <param name="sMessage">Message text for the event.</param> 
		/// <seealso cref="TraceLog"/>
		/// <seealso cref="TraceEventType"/>
		internal void TraceError ( int nId, string sMessage )
		{ 
			this.TraceLog ( System.Diagnostics.TraceEventType.Error, nId, 
				sMessage ) ;
		}

 
		/// <summary>
		/// Logs an Critical event which has occured. 
		/// </summary>
		/// <param name="nId">Id of the event.</param>
		/// <param name="sMessage">Message text for the event.</param> 
		/// <seealso cref="TraceLog"/>
		/// <seealso cref="TraceEventType"/>
		internal void TraceCritical ( int nId, string sMessage )
		{ 
			this.TraceLog ( System.Diagnostics.TraceEventType.Critical, nId, 
				sMessage ) ;
		}


		/// <summary>
		/// Logs an Warning event which has occured. 
		/// </summary>
		/// <param name="nId">Id of the event.</param>
		/// <param name="sMessage">Message text for the event.</param> 
		/// <seealso cref="TraceLog"/>
		/// <seealso cref="TraceEventType"/>
		internal void TraceWarning ( int nId, string sMessage )
		{
			this.TraceLog ( System.Diagnostics.TraceEventType.Warning, nId, 
				sMessage ) ;
		}


		/// <summary>
		/// Logs an Information event which has occured. 
		/// </summary>
		/// <param name="sMessage">Message text for the event.</param> 
		/// <seealso cref="TraceLog"/>
		/// <seealso cref="TraceEventType"/>
		internal void TraceInformation ( string sMessage )
		{
			this.TraceLog ( System.Diagnostics.TraceEventType.Information, 0,  
				sMessage ) ;
		}

		/// <summary>
		/// Same as TraceInformation, but with the Verbose type; TraceLog logs it as Information.
		/// </summary>
		internal void TraceVerbose( string s)
		{
			this.TraceLog(System.Diagnostics.TraceEventType.Verbose, 0, s);
		}
		/// <summary>
		/// Returns true if the tracing level is equal or higher 
		/// than the requested level.
		/// </summary>
		/// <param name="zTraceLevel">Tracing level to check for.</param> 
		/// <returns>True if tracing is enabled; otherwise, false.</returns>
		/// <seealso cref="SourceLevels"/>
		internal bool IsTracingEnabled ( SourceLevels zTraceLevel )
		{
			// Relies on SourceLevels flag values growing as levels widen, so a switch at Verbose
			// passes a check for Warning while a switch at Error fails it.
			if ( m_zTraceSource.Switch.Level == SourceLevels.All ||
				m_zTraceSource.Switch.Level.CompareTo(zTraceLevel) >= 0 )
			{
				return true ;
			}
			
			 return false ;
		}

		// The component's calls use these short names (as ZBF): D is GetInstance, K IsTracingEnabled,
		// J TraceVerbose, I TraceInformation and F TraceError.
		internal static Tracing D() { return GetInstance(); }
		internal bool K(SourceLevels zTraceLevel) { return IsTracingEnabled(zTraceLevel); }
		internal void J(string s) { TraceVerbose(s); }
		internal void I(string s) { TraceInformation(s); }
		internal void F(int nId, string s) { TraceError(nId, s); }

		#endregion Public Members

		#region Private Members
	      
		/// <summary>
		/// Constructs and sets up the configuration for the tracing.
		/// </summary>
		private Tracing ()
		{   
			// The source name must match a source entry in the configuration file for its switch
			// and listeners to apply; the static field is set here, so it exists only once
			// GetInstance has run.
			m_zTraceSource = new TraceSource 
				( "ImageGear.Web.ImageGearWebUI" ) ; 
		}
		
		 
		private static Tracing m_zInstance = null ;
		private static TraceSource m_zTraceSource ;
		private static object m_zLock = new object() ;

		#endregion Private Members

	}
}
