using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace GalraNo.ServiceManager.Contract.Service
{
    /// <summary>
    /// The Remote Manager that runs on each managed server: reports the GalraNo services and sites
    /// installed there, their state, logs and the machine's counters, and upgrades itself.
    /// </summary>
    [ServiceContract(Namespace = "http://GalraNo/ServiceManager/RemoteManager")]
    public interface IRemoteManager
    {
        [OperationContract]
        string GetMachineName();

        [OperationContract]
        List<ComponentInfo> GetComponents();

        [OperationContract]
        Status GetStatus(string componentName);

        [OperationContract]
        List<DiagnosticCounter> GetDiagnostics();

        /// <summary>The component's active log, or the named archived one, as XML.</summary>
        [OperationContract]
        string GetLog(string componentName, string fileName);

        /// <summary>The component's archived logs, each as "folder\name".</summary>
        [OperationContract]
        List<string> GetLogs(string componentName);

        /// <summary>The Remote Manager's own manifest, as XML.</summary>
        [OperationContract]
        string GetManifest();

        [OperationContract]
        void Upgrade(string sourcePath);
    }

    [DataContract]
    public class ComponentInfo
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string FriendlyName { get; set; }
        [DataMember] public bool IsSite { get; set; }
    }

    [DataContract]
    public class DiagnosticCounter
    {
        [DataMember] public string FriendlyName { get; set; }
        [DataMember] public string Instance { get; set; }
        [DataMember] public string Value { get; set; }
    }
}
