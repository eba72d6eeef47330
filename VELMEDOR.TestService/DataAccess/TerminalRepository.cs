/*
 * Maps each terminal repository operation onto its own stored procedure. The lookup by terminal
 * code and the list by merchant code each build a one-parameter list inside ExecuteQueryMethod and
 * call SqlHelper directly; inserts, updates, deletes and the full list go through the base class
 * helpers.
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
    public class TerminalRepository : RepositoryBase, ITerminalRepository
    {
        protected override void InitRepository()
        {
            // The connection string is read from SettingsManager each time a repository is set up.
            _sqlConnection = new SqlConnection(SettingsManager.TestServiceDBConnectionString);
        }

        public Terminal GetTerminalByCode(String code)
        {
            return ExecuteQueryMethod<Terminal>(delegate
                                                {
                                                    _parameters = new List<SqlParameter>();
                                                    _parameters.Add(new SqlParameter("@Code", code));
                                                    // Returns null when no terminal has this code, and
                                                    // otherwise the first row.
                                                    return SqlHelper.GetEntity<Terminal>(_sqlConnection, "GetTerminalByCode", _parameters, null);
                                                });
        }

        public Terminal[] GetTerminalsList()
        {
            return GetEntitiesList<Terminal>("GetTerminalsList");
        }

        public Terminal[] GetTerminalsListByMerchantCode(string merchantCode)
        {
            // With no terminals for the merchant code, the result is an empty array rather than
            // null, since SqlHelper builds it from a list.
            return ExecuteQueryMethod<Terminal[]>(delegate
                                                  {
                                                      _parameters = new List<SqlParameter>();
                                                      // The merchant's code, not its Id, selects the
                                                      // terminals.
                                                      _parameters.Add(new SqlParameter("@MerchantCode", merchantCode));
                                                      return SqlHelper.GetEntitiesList<Terminal>(_sqlConnection, "GetTerminalsListByMerchantCode", _parameters, null);
                                                  });
        }

        public Boolean Insert(Terminal Terminal)
        {
            return InsertEntity<Terminal>("InsertTerminal", Terminal);
        }

        public Boolean Update(Terminal Terminal)
        {
            return UpdateEntity<Terminal>("UpdateTerminal", Terminal);
        }

        public Boolean Delete(Int64 terminalId)
        {
            // Only Id is set on the terminal handed to DeleteEntity.
            Terminal terminal = new Terminal();
            terminal.Id = terminalId;
            return DeleteEntity<Terminal>("DeleteTerminal", terminal);
        }
    }
}
