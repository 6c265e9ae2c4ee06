using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;
using A;
using ImageGear.Core;

namespace ImageGear.Web
{
    /// <summary>The outcome of handing a component back.</summary>
    internal enum ErrorCode
    {
        Success = 0,
        Failure = -1,
    }

    /// <summary>
    /// An image component lent to one request: the component (its class found in the assembly that
    /// the component-path setting names, as the component thread finds it), told whether the library
    /// is licensed, and the request data it works on.
    /// </summary>
    internal class ComponentReference
    {
        internal ImageComponentData _processingData;
        private readonly PegasusComponent component;

        internal ComponentReference(ComponentControl control, int threadIdentity)
        {
            string path = ConfigurationManager.AppSettings[RDF.B(3287)];
            if (!string.IsNullOrEmpty(path) && path[0] == '~')
            {
                path = HostingEnvironment.MapPath(path);
            }
            Type type = Assembly.LoadFrom(path).GetTypes().First(t => t.IsSubclassOf(typeof(PegasusComponent)) && !t.IsAbstract);
            component = (PegasusComponent)Activator.CreateInstance(type);
            component.IsControlLicensed = ImGearLicense.H();
            _processingData = (ImageComponentData)component.ImageDataRequest;
            _processingData.ThreadIdentity = threadIdentity;
        }

        /// <summary>Runs the component on the request data; true when it succeeded.</summary>
        internal bool DoImageProcessing()
        {
            component.ImageDataRequest = _processingData;
            return component.PerformTask() == 0;
        }

        internal ErrorCode ReleaseComponent()
        {
            try
            {
                component.Shutdown();
                return ErrorCode.Success;
            }
            catch (Exception)
            {
                return ErrorCode.Failure;
            }
        }
    }
}
