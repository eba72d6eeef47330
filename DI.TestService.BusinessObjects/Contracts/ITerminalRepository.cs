/*
 * Declares the storage contract for Terminal records: fetched by code, listed in full or by a
 * merchant's code, inserted, updated, and deleted by numeric id.
 */
using DI.TestService.BusinessObjects.Types.Filters;
using DI.TestService.BusinessObjects.Types.DataModel;
using System;

namespace DI.TestService.BusinessObjects.Contracts
{
    public interface ITerminalRepository
    {
        Terminal GetTerminalByCode(String code);
        Terminal[] GetTerminalsList();
        Terminal[] GetTerminalsListByMerchantCode(string merchantCode);
        Boolean Insert(Terminal Terminal);
        Boolean Update(Terminal Terminal);
        Boolean Delete(Int64 terminalId);
    }
}
