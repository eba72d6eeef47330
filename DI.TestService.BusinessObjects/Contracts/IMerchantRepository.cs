/*
 * Declares the storage contract for Merchant records, found by id, name or code, listed in full or
 * through a MerchantFilter, and inserted, updated or deleted by id.
 */
using DI.TestService.BusinessObjects.Types.Filters;
using System;
using DI.TestService.BusinessObjects.Types.DataModel;

namespace DI.TestService.BusinessObjects.Contracts
{
    public interface IMerchantRepository
    {
        Merchant GetMerchant(Int64 merchantId);
        Merchant GetMerchantByName(String name); 
        Merchant GetMerchantByCode(String code);
        Merchant[] GetMerchantsList();
        /// <summary>
        /// Unlike the customer filter query, no total row count is returned here.
        /// </summary>
        Merchant[] GetMerchantsListByFilter(MerchantFilter filter);
        Boolean Insert(Merchant Merchant);
        Boolean Update(Merchant Merchant);
        Boolean Delete(Int64 merchantId);
    }
}
