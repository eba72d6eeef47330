/*
 * Declares the storage contract for Transaction records, read by id, reference id or merchant id,
 * and inserted or updated; it offers no delete.
 */
using DI.TestService.BusinessObjects.Types.DataModel;
using System;

namespace DI.TestService.BusinessObjects.Contracts
{
    public interface ITransactionRepository
    {
        Transaction GetTransaction(Int64 id);
        Transaction[] GetTransactionsListByReferenceId(Int64 referenceId);
        Transaction[] GetTransactionsListByMerchantId(Int64 merchantId);
        /// <summary>
        /// Type and both date bounds are nullable, so a caller may leave any of them unset; only
        /// merchantId is required.
        /// </summary>
        Transaction[] GetApprovedTransactionsListBy(Int64 merchantId, Transaction.TransactionType? type, DateTime? dateFrom, DateTime? dateTo);
        /// <summary>
        /// Takes the same parameters as the approved query above.
        /// </summary>
        Transaction[] GetDisapprovedTransactionsListBy(Int64 merchantId, Transaction.TransactionType? type, DateTime? dateFrom, DateTime? dateTo);
        Boolean Insert(Transaction Transaction);
        Boolean Update(Transaction Transaction);
    }
}
