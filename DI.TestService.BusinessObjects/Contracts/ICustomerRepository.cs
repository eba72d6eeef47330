/*
 * Declares the storage contract for Customer records: lookup by id or name, full or filtered
 * listing, and insert, update and single or batch delete.
 */
using DI.TestService.BusinessObjects.Types.Filters;
using System;
using DI.TestService.BusinessObjects.Types.DataModel;

namespace DI.TestService.BusinessObjects.Contracts
{
    public interface ICustomerRepository
    {
        Customer GetCustomer(Int64 customerId);
        Customer GetCustomerByName(String name);        
        Customer[] GetCustomersList();
        /// <summary>
        /// Alongside the filtered array, a total row count comes back through the out parameter.
        /// </summary>
        Customer[] GetCustomersListByFilter(CustomerFilter filter, out Int32 totalRows);
        Boolean Insert(Customer customer);
        Boolean Update(Customer customer);        
        Boolean Delete(Int64 id);
        Boolean Delete(Int64[] ids);
    }
}
