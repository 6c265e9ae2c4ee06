/*
 * WCF service contract exchanging ngIGConversionData for ngIGConversionDataReturn; SigTerminate is
 * not one-way, so callers wait for its reply.
 */
using System.ServiceModel;

namespace GalraNo.Contract.ImageProcessor
{
    [ServiceContract]
    public interface IPDFConversion
    {
        [OperationContract]
        ngIGConversionDataReturn ConvertPdf(ngIGConversionData _ngIGConversionData);

        [OperationContract]
        void SigTerminate();
    }
}
