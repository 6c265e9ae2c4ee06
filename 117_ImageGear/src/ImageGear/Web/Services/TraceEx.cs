#define TRACE

using System;
using System.Diagnostics;
using System.Configuration;
using System.Web;
using A;

namespace ImageGear.Web.Services
{
	/// <summary>
	/// Custom tracing object for the web services, writing to a configured trace source.
	/// </summary>
	/// <remarks>
	/// Singleton design pattern is used here.
	/// </remarks>
	internal class TraceEx
	{
	    private static TraceSource _traceSource;

		private static TraceEx instance = null;
		
		private TraceEx(){
			_traceSource = new TraceSource(RDF.B( 27614 ));
		}
		
		private static Object SyncObject = new Object();
		
		internal static TraceEx CreateInstance()
		{
			// This is double-checked locking: the second test inside the lock stops two threads
			// that both saw null from each creating an instance.
			if(instance == null)
			{
			  lock(SyncObject)
			  {
				if(instance == null)
				{
					instance = new TraceEx();
				}
			  }
			}

			return instance;
		}		

		/// <summary>
		/// Sends tracing information to the trace source.
		/// </summary>
		/// <exception cref="ConfigurationErrorsException">
		/// thrown if tracing fails while the trace source exists.
		/// </exception>
		/// <exception cref="HttpException">
		/// thrown if tracing fails without a trace source.
		/// </exception>
		/// <param name="traceEventType">type of the trace event</param>
		/// <param name="id">identifier of the event</param>
		/// <param name="info">tracing information to send</param>
		internal void Trace(TraceEventType traceEventType, int id, String info)
		{
			// Writes are serialised with the same lock used for creation, so trace and flush calls
			// from concurrent requests don't interleave.
			lock(SyncObject)
			{
				try
				{
					switch(traceEventType) 
					{
						case TraceEventType.Critical:
							_traceSource.TraceEvent(traceEventType, id, info);
							_traceSource.Flush();
							break;
						case TraceEventType.Error:
							_traceSource.TraceEvent(traceEventType, id, info);
							_traceSource.Flush();
							break;
						case TraceEventType.Information:
							// Information events go through TraceInformation, so the
							// id is dropped and the event type recorded is Information.
							_traceSource.TraceInformation(info);
							_traceSource.Flush();
							break;
						case TraceEventType.Warning:
							_traceSource.TraceEvent(traceEventType, id, info);
							_traceSource.Flush();
							break;
						case TraceEventType.Verbose:
							_traceSource.TraceEvent(traceEventType, id, info);
							_traceSource.Flush();
							break;
						default:
							break;
					}

				}
				catch
				{
					// Any failure is rethrown as a configuration error when the source exists, or
					// as an HTTP 500 when it does not.
					if(_traceSource != null)
						throw new ConfigurationErrorsException(RDF.B( 27528 ));
					else 
						throw new System.Web.HttpException(500, RDF.B( 27585 ));
				}
			}	
		}

		internal void Error(int id, String info)
		{
			Trace(TraceEventType.Error, id, info);
		}

		internal void Critical(int id, String info)
		{
			Trace(TraceEventType.Critical, id, info);
		}

		internal void Warning(int id, String info)
		{
			Trace(TraceEventType.Warning, id, info);
		}

		internal void Info(String info)
		{
			Trace(TraceEventType.Information, 0, info);
		}

		internal void Verbose(String info)
		{
			Trace(TraceEventType.Verbose, 0, info);
		}

		// The data providers' and the marks' calls use these names (as ADF): D and ADFobject are
		// CreateInstance, F and WriteToServiceExceptionLog Error, I and WriteToServiceInfoLog Info,
		// K and IsLoggingEnabled IsTracingEnabled.
		internal static TraceEx D() { return CreateInstance(); }
		internal void F(int id, String info) { Error(id, info); }
		internal void I(String info) { Info(info); }
		internal bool K(SourceLevels traceLevel) { return IsTracingEnabled(traceLevel); }
		internal static TraceEx ADFobject() { return CreateInstance(); }
		internal void WriteToServiceExceptionLog(int id, String info) { Error(id, info); }
		internal void WriteToServiceInfoLog(String info) { Info(info); }
		internal bool IsLoggingEnabled(SourceLevels traceLevel) { return IsTracingEnabled(traceLevel); }

		internal bool IsTracingEnabled(SourceLevels traceLevel)
		{
			// Tracing is enabled when the switch level is at least the requested level, compared
			// as unsigned values so that All ranks highest.
			if(unchecked((uint)_traceSource.Switch.Level) >= unchecked((uint)traceLevel))
				return true;
			else
				return false;
		}
	}
}
