/*
 * Maps each customer repository operation onto a stored procedure of its own. Most operations go
 * through the base class helpers; GetCustomerByName builds its parameter list inside
 * ExecuteQueryMethod and calls SqlHelper directly, which opens the connection if needed and closes
 * it when done.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DI.Global.DataAccess;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using DI.TestService.BusinessObjects.Types.Filters;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.DataAccess
{
    public class CustomerRepository : RepositoryBase, ICustomerRepository
    {
        protected override void InitRepository()
        {
            _sqlConnection = new SqlConnection(SettingsManager.TestServiceDBConnectionString);
        }

        /// <summary>
        /// The customer with its Merchants.
        /// </summary>
        public Customer GetCustomer(Int64 customerId)
        {
            // Only Id is set; the rest of the new Customer keeps its default values.
            Customer customer = new Customer();
            customer.Id = customerId;
            return GetEntity<Customer>("GetCustomer", customer, "Merchants");
        }

        public Customer GetCustomerByName(String name)
        {
            return ExecuteQueryMethod<Customer>(delegate
                                                {
                                                    // A new list on each call, so no parameter left over
                                                    // from an earlier query on this repository is sent
                                                    // again.
                                                    _parameters = new List<SqlParameter>();
                                                    _parameters.Add(new SqlParameter("@Name", name));
                                                    // Null include paths mean only the first result set
                                                    // is read; the first matching row is returned, or
                                                    // null when no customer matches.
                                                    return SqlHelper.GetEntity<Customer>(_sqlConnection, "GetCustomerByName", _parameters, null);
                                                });
        }

        public Customer[] GetCustomersList()
        {
            return GetEntitiesList<Customer>("GetCustomersList");
        }

        public Customer[] GetCustomersListByFilter(CustomerFilter filter, out Int32 totalRows)
        {
            return GetEntitiesListByFilter<Customer>("GetCustomersListByFilter", filter, out totalRows);
        }

        public Boolean Insert(Customer customer)
        {
            return InsertEntity<Customer>("InsertCustomer", customer);
        }

        public Boolean Update(Customer customer)
        {
            return UpdateEntity<Customer>("UpdateCustomer", customer);
        }

        public Boolean Delete(Int64 id)
        {
            Customer customer = new Customer();
            customer.Id = id;
            return DeleteEntity<Customer>("DeleteCustomer", customer);
        }

        public Boolean Delete(Int64[] ids)
        {
            // Ids are boxed to object to fit DeleteEntitiesList; ids {4, 9} become an object array
            // holding 4 and 9.
            return DeleteEntitiesList("DeleteCustomersList", Array.ConvertAll(ids, id => (object)id));
        }
    }
}
