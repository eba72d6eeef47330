/*
 * Serves the country list from the repository through the inherited cache helper, using the shared
 * log and cache managers.
 */
using DI.Global.BusinessRules;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.BusinessRules
{
	public class CountryBusiness : BusinessBase
	{
		private ICountryRepository _repository;

		public CountryBusiness(ICountryRepository repository)
		{
			_repository = repository;
		}

		protected override void InitBusiness()
		{
			_logManager = LogManager.Instance;
			_cacheManager = CacheManager.Instance;
		}

		public Country[] GetCountriesList()
		{
			// Unlike the other lookups, this call passes no key name or parameter string.
			return GetObjectFromCacheMethod<Country[]>(() => { return _repository.GetCountriesList(); });
		}
	}
}
