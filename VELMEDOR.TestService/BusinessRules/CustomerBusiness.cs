/*
 * Wraps the customer repository so that reads go through the inherited cache helper, each keyed by
 * a method name plus a parameter string. Inserts, updates and deletes run inside ExecuteMethod.
 * Every write calls the repository first and then RemoveRelatedDataFromCache within the same
 * action. InitBusiness points the inherited log and cache fields at the LogManager and
 * CacheManager instances.
 */
using DI.Global.BusinessRules;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using DI.TestService.BusinessObjects.Types.Filters;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.BusinessRules
{
    public class CustomerBusiness : BusinessBase
    {
        private ICustomerRepository _repository;

        public CustomerBusiness(ICustomerRepository repository)
        {
            _repository = repository;
        }

        protected override void InitBusiness()
        {
            _logManager = LogManager.Instance;
            _cacheManager = CacheManager.Instance;
        }

        public Customer GetCustomer(long id)
        {
            // The id's decimal text is the parameter, so id 7 maps to the pair GetCustomer and
            // "7".
            return GetObjectFromCacheMethod<Customer>(() => { return _repository.GetCustomer(id); }, "GetCustomer", id.ToString());
        }

        public Customer GetCustomerByName(string name)
        {
            return GetObjectFromCacheMethod<Customer>(() => { return _repository.GetCustomerByName(name); }, "GetCustomerByName", name);
        }

        public Customer[] GetCustomersList()
        {
            // The constant "1" makes every call share a single cache entry for the full list.
            return GetObjectFromCacheMethod<Customer[]>(() => { return _repository.GetCustomersList(); }, "GetCustomersList", "1");
        }

        public Customer[] GetCustomersListByFilter(CustomerFilter filter, out int totalRows)
        {
            int totalResult = 0;
            // The key text comes from CustomerFilter.ToString, so filters that print the same
            // share an entry. On a miss this lookup must run before the next one, because its
            // lambda is what fills totalResult.
            Customer[] result = GetObjectFromCacheMethod<Customer[]>(() => { return _repository.GetCustomersListByFilter(filter, out totalResult); }, "GetCustomersListByFilter", filter.ToString());
            // The count is cached beside the rows, so a cache hit, which skips the repository, gives it too.
            totalRows = GetObjectFromCacheMethod<int>(() => { return totalResult; }, "GetCustomersListByFilterTotalRows", filter.ToString());
            return result;
        }

        public bool Insert(Customer customer)
        {
            // Starts false, so false comes back unless the action assigns the repository's answer.
            bool result = false;
            ExecuteMethod(
                (() =>
                {
                    result = _repository.Insert(customer);
                    // Follows the write, so the cache is cleared only after the repository call
                    // returns without throwing.
                    RemoveRelatedDataFromCache();
                }));
            return result;
        }

        public bool Update(Customer customer)
        {
            bool result = false;
            ExecuteMethod(
                (() =>
                {
                    result = _repository.Update(customer);
                    RemoveRelatedDataFromCache();
                }));
            return result;
        }

        public bool Delete(long id)
        {
            bool result = false;
            ExecuteMethod(
                (() =>
                {
                    result = _repository.Delete(id);
                    RemoveRelatedDataFromCache();
                }));
            return result;
        }

        public bool Delete(long[] ids)
        {
            bool result = false;
            ExecuteMethod(
                (() =>
                {
                    result = _repository.Delete(ids);
                    RemoveRelatedDataFromCache();
                }));
            return result;
        }
    }
}
