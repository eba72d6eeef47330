/*
 * Exposes a WCF service contract with two operations, Sale and Credit, each taking a
 * MessageRequest and returning a MessageResponse.
 */
using DI.TestService.BusinessObjects.Types;
using System.ServiceModel;

namespace DI.TestService.BusinessObjects.Contracts
{
    [ServiceContract()]
    public interface IPaymentService
    {
        [OperationContract()]
        MessageResponse Sale(MessageRequest request);
        [OperationContract()]
        MessageResponse Credit(MessageRequest request);
    }
}
