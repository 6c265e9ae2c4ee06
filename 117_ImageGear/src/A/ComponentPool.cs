/*
 * Keeps a process-wide pool of instance records and worker threads for imaging components, and
 * hands one worker to each caller. GetInstance builds the singleton once under syncRoot, counts
 * the configured component kinds, hooks domain unload and may register file formats. WaitForWorker
 * holds the same lock and blocks while activeCount is at or above maxInstances. It then calls
 * AcquireWorker, which reserves a record through AllocateInstance and then starts, reuses or waits
 * on the matching thread, with up to five attempts. Release lowers the count, OnWorkerStatus
 * updates records or restarts workers, and Shutdown stops every thread and drops all lists.
 */
namespace A{using System;using System.Collections.Generic;using System.Configuration;using System.Diagnostics;using System.Globalization;using System.IO;using System.Threading;using System.Web;using System.Web.Hosting;using ImageGear.Web;using ImageGear.Formats;using ImageGear.Formats.PDF;using Microsoft.Win32;
/// <summary>
/// All state is static and shared by every instance. totalCapacity is maxInstances times
/// componentKinds, so 8 times 2 gives 16, and it sizes the lists and event array made on the first
/// acquire.
/// </summary>
internal class ComponentPool:IDisposable{private static int maxInstances,threadCount,totalCapacity,activeCount;private static List<ICF>pdfInstances,drarivanImageInstances,imageInstances;private static List<GCF>workers;
/// <summary>
/// threads, workers and workerEvents share one index, which is stored in a record's J and reused by
/// RestartWorker to replace entries in place.
/// </summary>
private static List<Thread>threads;private static AutoResetEvent[]workerEvents;private static object syncRoot=new object();private static ComponentPool instance;private static AppDomain appDomain=null;
private static AutoResetEvent slotReleased;private static bool shuttingDown=false,initializeFormats=false,pdfInitialized=false;private static int componentKinds=0;private static ADF logger;private static string productVersion;
/// <summary>
/// componentKinds counts which of two app settings are non-empty, so it ends at 0, 1 or 2. A read
/// failure is logged and keeps the count reached so far, and the finally block always resets
/// maxInstances to 8.
/// </summary>
private ComponentPool(){try{try{componentKinds=0;string setting=ConfigurationManager.AppSettings[RDF.B(3287)];if(!string.IsNullOrEmpty(setting)){componentKinds++;}
setting=ConfigurationManager.AppSettings[RDF.B(3264)];if(!string.IsNullOrEmpty(setting)){componentKinds++;}}catch{ADF log=ADF.D();if(log!=null){log.F(0,RDF.B(7692));}}}
finally{threadCount=0;maxInstances=8;totalCapacity=maxInstances*componentKinds;slotReleased=new AutoResetEvent(false);logger=ADF.D();}}
/// <summary>
/// Dispose(bool) ignores its flag, so finalizing any instance runs Shutdown on the shared static
/// pool.
/// </summary>
~ComponentPool()
{Dispose(false);}public static ADF Logger{get{return logger;}}internal static
 int MaxInstances {get{return maxInstances;}set{maxInstances=value;totalCapacity=maxInstances*componentKinds;}}internal static int ThreadCount {get{return threadCount;}set{threadCount=value;}}
internal static int ActiveCount {get{return activeCount;}set{activeCount=value;}}
/// <summary>
/// Dispose nulls the singleton so the next GetInstance builds a fresh pool. GetInstance checks
/// instance twice: outside the lock to skip locking once the pool exists, and inside it so two
/// racing callers construct only one.
/// </summary>
public void Dispose(){Dispose(true);instance=null;GC.SuppressFinalize(this);}protected virtual void Dispose(bool disposing){Shutdown();}internal static ComponentPool GetInstance()
{if(instance==null){lock(syncRoot){if(instance==null){instance=new ComponentPool();productVersion=PegasusComponent.ProductVersion();appDomain=
AppDomain.CurrentDomain;appDomain.DomainUnload+=OnDomainUnload;if(logger!=null){if(logger.K(SourceLevels.Information)){string message=string.Format(RDF.B(4060),productVersion);logger.I(message);}}
// The result of DDF.I is kept and passed to every worker built later. It also decides whether
// formats are registered now.
initializeFormats=DDF.I();if(initializeFormats){InitializeFormats();}}}}if(logger!=null){if(logger.K(SourceLevels.Error)&&instance==null){string message=string.Format(CultureInfo.InvariantCulture,
RDF.B(4145),initializeFormats.ToString(CultureInfo.InvariantCulture));logger.F(0,message);}}return instance;}internal static void Shutdown()
{lock(syncRoot){if(logger!=null){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(4232));logger.J(message);}shuttingDown=true;if(workers!=null){
// Every worker gets S set and every non-null event signalled before any join. Each thread then has
// 10000 ms to end, or it is aborted and the loop pauses 100 ms.
foreach(GCF worker in workers){worker.S=true;}foreach(AutoResetEvent workerEvent in workerEvents){if(workerEvent!=null){workerEvent.Set();}}for(int index=
0;index<threadCount;index++){try{if(threads!=null){if(threads.Count>index){if(!threads[index].Join(10000)){threads[index].Abort();Thread.Sleep(100);}}}workerEvents[index]=null;activeCount=
0;}catch(Exception ex){if(logger!=null){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(4317),index,ex.Message);logger.F(0,message);}}}if(threads!=null){threads.Clear();threads=null;}
// Nulling the lists makes the next AcquireWorker start again at index 0 with fresh records. PDF is
// terminated only if it was initialized, any error is ignored, and the flag is cleared either way.
if(imageInstances!=null){imageInstances.Clear();imageInstances=null;}if(pdfInstances!=null){pdfInstances.Clear();pdfInstances=null;}if(drarivanImageInstances!=null){drarivanImageInstances.Clear();drarivanImageInstances=null;}if(workers!=null){workers.Clear();workers=null;}workerEvents=null;threadCount=
0;}shuttingDown=false;if(pdfInitialized){try{try{TerminatePdf();}catch{}}finally{pdfInitialized=false;}}}}internal static GCF AcquireWorker(ComponentControl control)
{ICF info=null;info=AllocateInstance(control);if(threads==null){threadCount++;Interlocked.Increment(ref activeCount);threads=new List<Thread>(totalCapacity);workers=new List<GCF>(totalCapacity);workerEvents=new AutoResetEvent[Math.Max(totalCapacity,1)];AutoResetEvent workerEvent=new AutoResetEvent(false);
workerEvents[0]=workerEvent;GCF worker=new GCF(workerEvent,control,info.H,0,initializeFormats);worker.BB(new PCF(OnWorkerStatus));workers.Add(worker);threads.Add(new Thread(new ThreadStart(worker.O)));threads[0].Start();info.J=
0;info.I=threads[0].ManagedThreadId;worker.T=info.I;if(logger!=null&&logger.K(SourceLevels.Information)){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(4495),
info.I,activeCount,threadCount,maxInstances);logger.I(message);}return worker;}if(info==null){if(logger!=null){if(logger.K(SourceLevels.Information)){string message=string.Format(CultureInfo.InvariantCulture,
RDF.B(4675),activeCount,threadCount,maxInstances);logger.I(message);}}return null;}if(info.I==0){AutoResetEvent workerEvent=new AutoResetEvent(false);if(threadCount>=workerEvents.Length){Array.Resize(ref workerEvents,threadCount+1);}workerEvents[threadCount]=workerEvent;GCF worker=new GCF(workerEvent,control,
info.H,threadCount,initializeFormats);worker.BB(new PCF(OnWorkerStatus));workers.Add(worker);threads.Add(new Thread(new ThreadStart(worker.O)));threads[threadCount].Start();info.J=threadCount;info.I=threads[threadCount++].ManagedThreadId;
worker.T=info.I;Interlocked.Increment(ref activeCount);if(logger!=null){if(logger.K(SourceLevels.Information)){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(4495),
info.I,activeCount,threadCount,maxInstances);logger.I(message);}}return worker;}Interlocked.Increment(ref activeCount);GCF existing=workers[info.J];if(existing==null){Interlocked.Decrement(ref activeCount);
// A record that already has a thread reuses workers[J]. activeCount is raised first and lowered
// again if that entry is null; otherwise the loop polls U every 10 ms until it is 0 or less.
if(logger!=null&&logger.K(SourceLevels.Information)){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(4867),activeCount,threadCount,maxInstances);logger.I(message);}return null;}while(existing.U>0){if(logger!=null&&
logger.K(SourceLevels.Information)){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(5053),info.I,activeCount,threadCount,maxInstances);logger.I(message);}
Thread.Sleep(10);}if(logger!=null){if(logger.K(SourceLevels.Information)){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(5269),info.I,activeCount,
threadCount,maxInstances);logger.I(message);}}return existing;}internal static GCF WaitForWorker(ComponentControl control,long requestId)
{lock(syncRoot){GCF worker=null;int attempts=5;while(worker==null){if(shuttingDown){return null;}while(activeCount>=maxInstances){slotReleased.WaitOne();}try{worker=AcquireWorker(control);if(logger.K(SourceLevels.Verbose)){logger.J(string.Format(CultureInfo.InvariantCulture,
RDF.B(5465),requestId,activeCount));}if(worker!=null){return worker;}if(logger!=null&&logger.K(SourceLevels.Warning)){string message=string.Format(CultureInfo.InvariantCulture,
RDF.B(5597),activeCount,maxInstances);logger.H(0,message);}if((attempts=attempts-1)<=0){return null;}}catch(Exception ex){if(logger!=null){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(5793),
ex.Message);logger.F(0,message);}break;}}}return null;}internal static void RestartWorker(int index,ComponentControl control,int slot)
{ICF info;try{if(logger.K(SourceLevels.Information)){logger.I(string.Format(CultureInfo.InvariantCulture,RDF.B(5969),index));}info=null;GCF worker=new GCF(workerEvents[index],control,slot,index,initializeFormats);worker.BB(new PCF(OnWorkerStatus));
// The replacement reuses the event at the same index and overwrites workers and threads in place,
// so stored indices stay valid. The record gets the new thread id, K false and M true. Any failure
// sets shuttingDown.
workers[index]=worker;threads[index]=new Thread(new ThreadStart(worker.O));threads[index].Start();info=GetInstanceInfo(control,slot);info.J=index;info.I=threads[index].ManagedThreadId;worker.T=info.I;info.K=false;info.M = 
true;}catch(Exception ex){shuttingDown=true;if(logger!=null){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(6042),ex.Message);
// Maps control to a list the same way AllocateInstance does, and slot must index a list that
// already exists.
logger.G(0,message);}}}internal static ICF GetInstanceInfo(ComponentControl control,int slot){ICF info=null;switch(control){case ComponentControl.DrarivanImage:info=
drarivanImageInstances[slot]; break ;case ComponentControl.ImagXpress:case ComponentControl.ImageComponent:info=imageInstances[slot];break; case ComponentControl.PdfXpress:
info=pdfInstances[slot];break; default:info=imageInstances[slot];break;}return info;}internal static void Release(ref ICF info){if(!info.M){if(logger!=null){
// A record with M false is logged, and it is left alone if K is also false. So releasing the same
// record a second time changes nothing.
string message=string.Format(CultureInfo.InvariantCulture,RDF.B(6252),info.L,info.I,info.J,info.N,info.K);logger.F(0,message);}if(!info.K){return;}}info.K=false;
// DecrementIfPositive retries its compare-exchange until no other thread interfered, and stops at
// 0. slotReleased is set only when the pool was full: with maxInstances 8 and activeCount 8, the
// count drops to 7 and at most one waiter wakes.
info.M=false;if(logger.K(SourceLevels.Information)){int remaining=activeCount>0?activeCount-1:activeCount;logger.I(string.Format(CultureInfo.InvariantCulture,RDF.B(6442),info.I,remaining,info.N));
}if(activeCount>=maxInstances){DecrementIfPositive();if(logger.K(SourceLevels.Information)){int remaining=activeCount;logger.I(string.Format(CultureInfo.InvariantCulture,
RDF.B(6590),info.I,remaining,info.N));}slotReleased.Set();return;}DecrementIfPositive();}private static void DecrementIfPositive(){int current;do{current=activeCount;if(current<=0){return;}}while(Interlocked.CompareExchange(ref activeCount,current-1,current)!=current);}internal static void InitializeFormats(){string previousDirectory=Directory.GetCurrentDirectory();bool directoryChanged=false;
// The current directory is saved because the bin directory is made current while formats load. The
// normal path, the catch and the finally each restore it once directoryChanged is set.
bool createPostScript=true;try{string pdfResourceDirectory=ConfigurationManager.AppSettings[RDF.B(6784)];string binDirectory=ConfigurationManager.AppSettings[RDF.B(6813)];
// The HKLM key for the major version is read only when a directory setting is missing. Registry
// values fill just the empty settings, and a version-based default is used when a value is absent.
if(string.IsNullOrEmpty(binDirectory)||string.IsNullOrEmpty(pdfResourceDirectory)){string majorVersion=PegasusComponent.MajorProductVersion();string defaultDirectory=string.Format(RDF.B(6834),majorVersion);
string registryPath=string.Format(RDF.B(6925),majorVersion);RegistryKey key=Registry.LocalMachine.OpenSubKey(registryPath);if(key!=null)
{if(string.IsNullOrEmpty(pdfResourceDirectory)){pdfResourceDirectory=(string)key.GetValue(RDF.B(7000),defaultDirectory+RDF.B(7037));}
// A leading '~' is resolved against the web application by HostingEnvironment.MapPath.
if(string.IsNullOrEmpty(binDirectory)){binDirectory=(string)key.GetValue(RDF.B(7064),defaultDirectory)+RDF.B(7079);}}}if(!string.IsNullOrEmpty(binDirectory)){if(binDirectory[0]=='~'){binDirectory=
HostingEnvironment.MapPath(binDirectory);
}}if(binDirectory!=null){if(binDirectory.Length>0){Directory.SetCurrentDirectory(binDirectory);directoryChanged=true;}}if(!string.IsNullOrEmpty(pdfResourceDirectory))
{if(pdfResourceDirectory[0]=='~'){pdfResourceDirectory=HostingEnvironment.MapPath(pdfResourceDirectory);}}string 
formats=ConfigurationManager.AppSettings[RDF.B(7088)];if(!string.IsNullOrEmpty(formats)){formats=
formats.ToLower(CultureInfo.InvariantCulture);if(!formats.Contains(RDF.B(7121))||!formats.Contains(RDF.B(7132))){InitializeCameraRaw();}InitializeCommonFormats(binDirectory);
// With a configured list, lowered to invariant case, common formats always load. Camera raw loads
// unless both of two tokens appear, and PNG and JPEG load unless a third token appears. One
// further token returns before PDF setup. Without a list, everything loads.
if(!formats.Contains(RDF.B(7163))){ImGearFileFormats.Filters.Set(ImGearCommonFormats.CreatePngFormat());ImGearFileFormats.Filters.Set(ImGearCommonFormats.CreateJpegFormat());}createPostScript=!formats.Contains(RDF.B(7188));if(formats.Contains(
RDF.B(7193))){return;}}else{InitializeCameraRaw();InitializeCommonFormats(binDirectory);ImGearFileFormats.Filters.Set(ImGearCommonFormats.CreatePngFormat());ImGearFileFormats.Filters.Set(ImGearCommonFormats.CreateJpegFormat());}RegisterPdfFormats(pdfResourceDirectory,createPostScript);if(!pdfInitialized){InitializePdf(pdfResourceDirectory);}
// pdfInitialized keeps PDF initialization to once while the pool lives, and tells Shutdown to
// terminate it.
pdfInitialized=true;if(directoryChanged){Directory.SetCurrentDirectory(previousDirectory);directoryChanged=false;}}catch(Exception ex){if(directoryChanged){Directory.SetCurrentDirectory(previousDirectory);directoryChanged=false;}
// Errors are caught and logged, so a failed setup does not stop GetInstance from returning the
// pool.
ADF log=ADF.D();if(log!=null){string message=string.Format(CultureInfo.InvariantCulture,RDF.B(7204),ex.Message);log.F(0,message);}}finally{if(directoryChanged){
// AllocateInstance creates the control's list on demand, then reuses the first record with K
// false, setting K and clearing M. For example, with records 0 and 1 taken and 2 free, record 2 is
// returned.
Directory.SetCurrentDirectory(previousDirectory);directoryChanged=false;}}}private static ICF AllocateInstance(ComponentControl control){List<ICF>list;int index;switch(control){case ComponentControl.DrarivanImage:
if(drarivanImageInstances==null){drarivanImageInstances=new List<ICF>(maxInstances);}list=drarivanImageInstances;break;case ComponentControl.ImagXpress:case ComponentControl.ImageComponent:if(
imageInstances==null){imageInstances=new List<ICF>(maxInstances);}list=imageInstances;break;case ComponentControl.PdfXpress:if(pdfInstances==null){pdfInstances=new List<ICF>(maxInstances);
}list=pdfInstances;break;default:if(imageInstances==null){imageInstances=new List<ICF>(maxInstances);}list=imageInstances;break;}for(index=0;index<list.Count;index++){if(!list[index].K){list[index].K=true;
list[index].M=false;return list[index];}}if(list.Count<maxInstances){ICF info=new ICF();info.J=0;info.K=true;switch(control){case ComponentControl.DrarivanImage:
info.L=ComponentControl.DrarivanImage;break;case ComponentControl.ImagXpress:info.L=ComponentControl.ImagXpress;break;
// A control with no case of its own throws HttpException 500 here, even though the list choice
// above fell back to imageInstances.
case ComponentControl.ImageComponent:info.L=ComponentControl.ImageComponent;break;case ComponentControl.PdfXpress:
info.L=ComponentControl.PdfXpress;break;default:throw new HttpException(500,RDF.B(7301));}info.I=0;info.H=list.Count;list.Add(info);return info;}return null;
}private static void OnWorkerStatus(object sender,QCF status){try{if(logger.K(SourceLevels.Information)){logger.I(string.Format(CultureInfo.InvariantCulture,RDF.B(7408),
status.J,status.F));}if(status.G!=-2){switch(status.F){case ComponentControl.DrarivanImage:if(drarivanImageInstances!=null){drarivanImageInstances[status.I].M=true;UpdateInstance(
drarivanImageInstances,status);}break;case ComponentControl.ImagXpress:case ComponentControl.ImageComponent:if(imageInstances!=null){imageInstances[status.I].M=true;UpdateInstance(imageInstances,status);}break;
// A status whose G is -2 restarts the reported worker unless shuttingDown is set. Any other G sets
// M on the slot's record and copies the status into it. Exceptions are logged, not rethrown.
case ComponentControl.PdfXpress:if(pdfInstances!=null){pdfInstances[status.I].M=true;UpdateInstance(pdfInstances,status);}break;default:if(imageInstances!=null){imageInstances[status.I].M=
true;UpdateInstance(imageInstances,status);}break;}}else{if(logger.K(SourceLevels.Information)){logger.I(string.Format(CultureInfo.InvariantCulture,RDF.B(7491),status.J));
}if(!shuttingDown){RestartWorker(status.H,status.F,status.I);}}}catch(Exception ex){logger.G(0,string.Format(CultureInfo.InvariantCulture,RDF.B(7532),status.J,status.F,ex.Message));
}}private static void OnDomainUnload(object sender,EventArgs e){Shutdown();instance=null;}private static void UpdateInstance(List<ICF>list,QCF status){list[status.I].L=status.F;
list[status.I].J=status.H;list[status.I].I=status.J;list[status.I].N=status.G;}private static void InitializeCameraRaw(){ImGearCameraRawFormats.Initialize();
}private static void InitializeCommonFormats(string directory){if(string.IsNullOrEmpty(directory)){ImGearCommonFormats.Initialize();
}else{ImGearCommonFormats.Initialize(directory);}}private static void InitializePdf(string directory=null){if(!string.IsNullOrEmpty(directory)){
ImGearPDF.Initialize(directory);}else{ImGearPDF.Initialize();}}private static void TerminatePdf(){
ImGearPDF.Terminate();}private static void RegisterPdfFormats(string directory=null,bool createPostScript=false){if(!string.IsNullOrEmpty(directory)){
// Each filter is inserted at position 0, so the PostScript filter, added last, comes before PDF,
// and both come before filters registered earlier.
ImGearFileFormats.Filters.Insert(0,ImGearPDF.CreatePDFFormat(directory));if(createPostScript){ImGearFileFormats.Filters.Insert(0,
ImGearPDF.CreatePSFormat(directory));}}else{ImGearFileFormats.Filters.Insert(0,ImGearPDF.CreatePDFFormat());
if(createPostScript){ImGearFileFormats.Filters.Insert(0,ImGearPDF.CreatePSFormat());}}
}}
}
