/*
 * Maps each merchant repository operation onto its own stored procedure. Lookups by name or by
 * code fill a fresh _parameters list with one parameter and call SqlHelper.GetEntity, which
 * returns the first row or null; the other operations hand an entity or a filter to the base class
 * helpers.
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
    public class MerchantRepository : RepositoryBase, IMerchantRepository
    {
        protected override void InitRepository()
        {
            _sqlConnection = new SqlConnection(SettingsManager.TestServiceDBConnectionString);
        }

        public Merchant GetMerchant(Int64 merchantId)
        {
            // Only Id is set on the merchant passed to GetEntity.
            Merchant merchant = new Merchant();
            merchant.Id = merchantId;
            return GetEntity<Merchant>("GetMerchant", merchant);
        }

        public Merchant GetMerchantByName(String name)
        {
            return ExecuteQueryMethod<Merchant>(delegate
                                                {
                                                    // Replacing the shared list keeps parameters from an
                                                    // earlier call from reaching this procedure.
                                                    _parameters = new List<SqlParameter>();
                                                    _parameters.Add(new SqlParameter("@Name", name));
                                                    return SqlHelper.GetEntity<Merchant>(_sqlConnection, "GetMerchantByName", _parameters, null);
                                                });
        }

        public Merchant GetMerchantByCode(String code)
        {
            return ExecuteQueryMethod<Merchant>(delegate
                                                {
                                                    _parameters = new List<SqlParameter>();
                                                    _parameters.Add(new SqlParameter("@Code", code));
                                                    // This follows the same shape as the name lookup,
                                                    // using @Code and GetMerchantByCode; a code that
                                                    // matches several rows yields only the first.
                                                    return SqlHelper.GetEntity<Merchant>(_sqlConnection, "GetMerchantByCode", _parameters, null);
                                                });
        }

        public Merchant[] GetMerchantsList()
        {
            // Calls GetMerchantsList with no parameters and returns every merchant it yields.
            return GetEntitiesList<Merchant>("GetMerchantsList");
        }

        /// <summary>
        /// The procedure also counts the rows before paging; this interface does not hand it on.
        /// </summary>
        public Merchant[] GetMerchantsListByFilter(MerchantFilter filter)
        {
            // This is needed only as the out argument; the count it receives is dropped when the
            // method returns.
            int totalRows;
            return GetEntitiesListByFilter<Merchant>("GetMerchantsListByFilter", filter, out totalRows);
        }

        public Boolean Insert(Merchant Merchant)
        {
            return InsertEntity<Merchant>("InsertMerchant", Merchant);
        }

        public Boolean Update(Merchant Merchant)
        {
            return UpdateEntity<Merchant>("UpdateMerchant", Merchant);
        }

        public Boolean Delete(Int64 merchantId)
        {
            // The delete carries only the Id on an otherwise default Merchant, as GetMerchant
            // does.
            Merchant merchant = new Merchant();
            merchant.Id = merchantId;
            return DeleteEntity<Merchant>("DeleteMerchant", merchant);
        }
    }
}
