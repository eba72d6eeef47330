/*
 * Maps transaction reads and writes onto stored procedures. Single-parameter lists build their
 * parameter inside ExecuteQueryMethod and call SqlHelper.GetEntitiesList, which returns an empty
 * array when nothing matches. The approved and disapproved lists share GetTransactionsListBy,
 * which differs between them only in the procedure name and sends just the criteria that have
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DI.Global.DataAccess;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.DataAccess
{
    public class TransactionRepository : RepositoryBase, ITransactionRepository
    {
        protected override void InitRepository()
        {
            _sqlConnection = new SqlConnection(SettingsManager.TestServiceDBConnectionString);
        }

        public Transaction GetTransaction(Int64 id)
        {
            // Only Id is set on the transaction handed to GetEntity.
            Transaction transaction = new Transaction();
            transaction.Id = id;
            return GetEntity<Transaction>("GetTransaction", transaction);
        }

        /// <summary>
        /// Returns every transaction with this reference id, or an empty array when there are none.
        /// </summary>
        public Transaction[] GetTransactionsListByReferenceId(Int64 referenceId)
        {
            return ExecuteQueryMethod<Transaction[]>(delegate
                                                     {
                                                         _parameters = new List<SqlParameter>();
                                                         // @ReferenceId is sent as a 64-bit value, the type
                                                         // of referenceId.
                                                         _parameters.Add(new SqlParameter("@ReferenceId", referenceId));
                                                         return SqlHelper.GetEntitiesList<Transaction>(_sqlConnection, "GetTransactionsListByReferenceId", _parameters, null);
                                                     });
        }

        public Transaction[] GetTransactionsListByMerchantId(Int64 merchantId)
        {
            return ExecuteQueryMethod<Transaction[]>(delegate
                                                     {
                                                         _parameters = new List<SqlParameter>();
                                                         _parameters.Add(new SqlParameter("@MerchantId", merchantId));
                                                         return SqlHelper.GetEntitiesList<Transaction>(_sqlConnection, "GetTransactionsListByMerchantId", _parameters, null);
                                                     });
        }

        public Transaction[] GetApprovedTransactionsListBy(Int64 merchantId, Transaction.TransactionType? type, DateTime? dateFrom, DateTime? dateTo)
        {
            return GetTransactionsListBy("GetApprovedTransactionsListBy", merchantId, type, dateFrom, dateTo);
        }

        public Transaction[] GetDisapprovedTransactionsListBy(Int64 merchantId, Transaction.TransactionType? type, DateTime? dateFrom, DateTime? dateTo)
        {
            return GetTransactionsListBy("GetDisapprovedTransactionsListBy", merchantId, type, dateFrom, dateTo);
        }

        /// <summary>
        /// A criterion left null is not sent, and the procedure takes it as any.
        /// </summary>
        private Transaction[] GetTransactionsListBy(string storedProcedureName, Int64 merchantId, Transaction.TransactionType? type, DateTime? dateFrom, DateTime? dateTo)
        {
            return ExecuteQueryMethod<Transaction[]>(delegate
                                                     {
                                                         // A new list on each call; without it, criteria from
                                                         // an earlier call on this repository would still be
                                                         // in the list and be sent again.
                                                         _parameters = new List<SqlParameter>();
                                                         // The merchant is always sent; only the other three
                                                         // criteria may be left out.
                                                         _parameters.Add(new SqlParameter("@MerchantId", merchantId));
                                                         // For example, with type null, dateFrom set and
                                                         // dateTo null, only @MerchantId and @DateFrom are
                                                         // sent, so the procedure sees no type or end date.
                                                         if (type.HasValue) _parameters.Add(new SqlParameter("@Type", type.Value));
                                                         if (dateFrom.HasValue) _parameters.Add(new SqlParameter("@DateFrom", dateFrom.Value));
                                                         if (dateTo.HasValue) _parameters.Add(new SqlParameter("@DateTo", dateTo.Value));
                                                         // The procedure name comes from the caller, so both
                                                         // public lists run through this one body.
                                                         return SqlHelper.GetEntitiesList<Transaction>(_sqlConnection, storedProcedureName, _parameters, null);
                                                     });
        }

        public Boolean Insert(Transaction Transaction)
        {
            return InsertEntity<Transaction>("InsertTransaction", Transaction);
        }

        public Boolean Update(Transaction Transaction)
        {
            return UpdateEntity<Transaction>("UpdateTransaction", Transaction);
        }
    }
}
