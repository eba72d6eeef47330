/*
 * Reads every country through the GetCountriesList stored procedure, using a SqlConnection that
 * InitRepository builds from the settings' TestServiceDBConnectionString.
 */
using System.Data.SqlClient;
using DI.Global.DataAccess;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.DataAccess
{
    public class CountryRepository : RepositoryBase, ICountryRepository
    {
        protected override void InitRepository()
        {
            // Each repository instance gets its own connection object.
            _sqlConnection = new SqlConnection(SettingsManager.TestServiceDBConnectionString);
        }

        public Country[] GetCountriesList()
        {
            return GetEntitiesList<Country>("GetCountriesList");
        }
    }
}
