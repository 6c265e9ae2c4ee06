/*
 * WCF service contract: convert a file given by path, returning a bool.
 */
using System.ServiceModel;

namespace GalraNo.Contract.ImageProcessor
{
    [ServiceContract]
    public interface IHighEditConversion
    {
        [OperationContract]
        bool ConvertImage(string fileToConvert);
    }
}
