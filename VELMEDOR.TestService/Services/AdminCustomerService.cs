/*
 * Serves the customer admin contract by logging each request through CreateLog and then handing it
 * to CustomerBusiness, which works on a CustomerRepository. The log text is the operation name
 * followed by its main argument, so a log line shows which customer or filter was asked for.
 */
using System;
using DI.Global.Services;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using DI.TestService.BusinessObjects.Types.Filters;
using VELMEDOR.TestService.BusinessRules;
using VELMEDOR.TestService.DataAccess;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.Services
{
    /// <summary>
    /// Customer admin operations; each call is logged with its DI Control Key and user first.
    /// </summary>
    public class AdminCustomerService : AdminServiceBase, IAdminCustomerService
    {
        /// <summary>
        /// Each service object builds its own business object and repository when it is created.
        /// </summary>
        private CustomerBusiness _customerBusiness = new CustomerBusiness(new CustomerRepository());

        public AdminCustomerService()
        {
            // The inherited log manager is set here, before any operation can call CreateLog.
            _logManager = LogManager.Instance;
        }

        public Customer GetCustomer(string diControlKey, string userName, long id)
        {
            CreateLog(diControlKey, userName, "GetCustomer " + id);
            return _customerBusiness.GetCustomer(id);
        }

        public Customer GetCustomerByName(string diControlKey, string userName, string customerName)
        {
            CreateLog(diControlKey, userName, "GetCustomerByName " + customerName);
            return _customerBusiness.GetCustomerByName(customerName);
        }

        public Customer[] GetCustomersList(string diControlKey, string userName)
        {
            CreateLog(diControlKey, userName, "GetCustomersList");
            return _customerBusiness.GetCustomersList();
        }

        public Customer[] GetCustomersListByFilter(string diControlKey, string userName, CustomerFilter filter)
        {
            // The filter is logged through its ToString; a null filter logs only the operation
            // name and a space.
            CreateLog(diControlKey, userName, "GetCustomersListByFilter " + filter);
            // Filled by the business call but not returned by this operation.
            int totalRows;
            return _customerBusiness.GetCustomersListByFilter(filter, out totalRows);
        }

        public bool InsertCustomer(string diControlKey, string userName, Customer customer)
        {
            // Reading customer.Name means a null customer throws here, before anything is logged.
            CreateLog(diControlKey, userName, "InsertCustomer " + customer.Name);
            return _customerBusiness.Insert(customer);
        }

        public bool UpdateCustomer(string diControlKey, string userName, Customer customer)
        {
            CreateLog(diControlKey, userName, "UpdateCustomer " + customer.Id);
            return _customerBusiness.Update(customer);
        }

        public bool DeleteCustomer(string diControlKey, string userName, long id)
        {
            CreateLog(diControlKey, userName, "DeleteCustomer " + id);
            return _customerBusiness.Delete(id);
        }

        public bool DeleteCustomer(string diControlKey, string userName, long[] ids)
        {
            // Ids {3, 7} log as "DeleteCustomer 3,7"; an empty array logs "DeleteCustomer " with
            // nothing after it.
            CreateLog(diControlKey, userName, "DeleteCustomer " + string.Join(",", Array.ConvertAll(ids, id => id.ToString())));
            return _customerBusiness.Delete(ids);
        }
    }
}
