/*
 * Wraps the transaction repository with cached reads and uncached writes. Single and per-merchant
 * reads key the cache by method name and the id as text. The approved and disapproved queries
 * build a composite parameter string from the merchant id, the optional type and the optional date
 * range. Insert and Update run inside ExecuteMethod and call RemoveRelatedDataFromCache after the
 * repository write.
 */
using DI.Global.BusinessRules;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using VELMEDOR.TestService.Global.Managers;
using System;

namespace VELMEDOR.TestService.BusinessRules
{
    public class TransactionBusiness : BusinessBase
    {
        private ITransactionRepository _repository;

        public TransactionBusiness(ITransactionRepository repository)
        {
            _repository = repository;
        }

        protected override void InitBusiness()
        {
            _logManager = LogManager.Instance;
            _cacheManager = CacheManager.Instance;
        }

        public Transaction GetTransaction(long id)
        {
            // Id 15 is looked up under GetTransaction with parameter "15".
            return GetObjectFromCacheMethod<Transaction>(() => { return _repository.GetTransaction(id); }, "GetTransaction", id.ToString());
        }

        private Transaction[] GetTransactionsListByReferenceId(long referenceId)
        {
            return GetObjectFromCacheMethod<Transaction[]>(() => { return _repository.GetTransactionsListByReferenceId(referenceId); }, "GetTransactionsListByReferenceId", referenceId.ToString());
        }

        public Transaction[] GetTransactionsListByMerchantId(long merchantId)
        {
            return GetObjectFromCacheMethod<Transaction[]>(() => { return _repository.GetTransactionsListByMerchantId(merchantId); }, "GetTransactionsListByMerchantId", merchantId.ToString());
        }

        public Transaction[] GetApprovedTransactionsListBy(long merchantId, Transaction.TransactionType? type, DateTime? dateFrom, DateTime? dateTo)
        {
            // Absent filters become empty segments but keep their underscores, so every key has
            // four parts. Merchant 42 with no type and no dates gives "42___". Setting only
            // dateFrom puts its ToString text between the second and third underscores.
            string parameters = string.Concat(merchantId, "_", ((type.HasValue) ? type.Value.ToString() : string.Empty), "_", ((dateFrom.HasValue) ? dateFrom.Value.ToString() : string.Empty), "_", ((dateTo.HasValue) ? dateTo.Value.ToString() : string.Empty));
            return GetObjectFromCacheMethod<Transaction[]>(() => { return _repository.GetApprovedTransactionsListBy(merchantId, type, dateFrom, dateTo); }, "GetApprovedTransactionsListBy", parameters);
        }

        public Transaction[] GetDisapprovedTransactionsListBy(long merchantId, Transaction.TransactionType? type, DateTime? dateFrom, DateTime? dateTo)
        {
            string parameters = string.Concat(merchantId, "_", ((type.HasValue) ? type.Value.ToString() : string.Empty), "_", ((dateFrom.HasValue) ? dateFrom.Value.ToString() : string.Empty), "_", ((dateTo.HasValue) ? dateTo.Value.ToString() : string.Empty));
            // Uses the same parameter layout as the approved query, and the different key name
            // keeps the two result sets apart.
            return GetObjectFromCacheMethod<Transaction[]>(() => { return _repository.GetDisapprovedTransactionsListBy(merchantId, type, dateFrom, dateTo); }, "GetDisapprovedTransactionsListBy", parameters);
        }

        public bool Insert(Transaction transaction)
        {
            // False is returned unless the action reaches the repository call and stores its
            // result.
            bool result = false;
            ExecuteMethod(
                (() =>
                {
                    result = _repository.Insert(transaction);
                    // Runs only once Insert has returned, so a throwing repository call leaves the
                    // cache untouched.
                    RemoveRelatedDataFromCache();
                }));
            return result;
        }

        public bool Update(Transaction transaction)
        {
            bool result = false;
            ExecuteMethod(
                (() =>
                {
                    result = _repository.Update(transaction);
                    RemoveRelatedDataFromCache();
                }));
            return result;
        }
    }
}
