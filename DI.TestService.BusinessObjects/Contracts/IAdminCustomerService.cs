/*
 * Declares the WCF service contract for reading, filtering, inserting, updating and deleting
 * Customer records. Each member takes a diControlKey string and a userName string before its own
 * arguments, and every write reports its outcome only as a bool.
 */
using System.ServiceModel;
using DI.TestService.BusinessObjects.Types.DataModel;
using DI.TestService.BusinessObjects.Types.Filters;

namespace DI.TestService.BusinessObjects.Contracts
{
  [ServiceContract]
  public interface IAdminCustomerService
  {
    [OperationContract]
    Customer GetCustomer(string diControlKey, string userName, long id);

    [OperationContract]
    Customer GetCustomerByName(string diControlKey, string userName, string customerName);

    [OperationContract]
    Customer[] GetCustomersList(string diControlKey, string userName);

    /// <summary>
    /// Takes the same leading pair of strings as the other reads, plus a CustomerFilter whose
    /// fields are all optional.
    /// </summary>
    [OperationContract]
    Customer[] GetCustomersListByFilter(string diControlKey, string userName, CustomerFilter filter);

    [OperationContract]
    bool InsertCustomer(string diControlKey, string userName, Customer customer);

    [OperationContract]
    bool UpdateCustomer(string diControlKey, string userName, Customer customer);

    [OperationContract]
    bool DeleteCustomer(string diControlKey, string userName, long id);

    bool DeleteCustomer(string diControlKey, string userName, long[] ids);
  }
}
