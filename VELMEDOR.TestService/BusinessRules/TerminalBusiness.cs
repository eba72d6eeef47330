/*
 * Wraps the terminal repository with a cached lookup by code and two permission checks that run
 * through ExecuteMethod rather than the cache.
 */
using DI.Global.BusinessRules;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.BusinessRules
{
	public class TerminalBusiness : BusinessBase
	{
		private ITerminalRepository _repository;

		public TerminalBusiness(ITerminalRepository repository)
		{
			_repository = repository;
		}

		protected override void InitBusiness()
		{
			_logManager = LogManager.Instance;
			_cacheManager = CacheManager.Instance;
		}

		public Terminal GetTerminalByCode(string code)
		{
			// No key name or parameter string is passed here, unlike the customer and merchant
			// lookups.
			return GetObjectFromCacheMethod<Terminal>(() => { return _repository.GetTerminalByCode(code); });
		}

		public bool CanProcessSale(string terminalCode)
		{
			bool result = false;
			ExecuteMethod(
				(() =>
				{
					Terminal terminal = GetTerminalByCode(terminalCode);
					// A null terminal or a null flag gives false, and only a stored true returns
					// true. The result itself is recomputed on each call, though the terminal
					// lookup is cached.
					result = (terminal != null && terminal.CanProcessSale.HasValue) ? terminal.CanProcessSale.Value : false;
				}));
			return result;
		}

		public bool CanProcessCredit(string terminalCode)
		{
			bool result = false;
			ExecuteMethod(
				(() =>
				{
					Terminal terminal = GetTerminalByCode(terminalCode);
					result = (terminal != null && terminal.CanProcessCredit.HasValue) ? terminal.CanProcessCredit.Value : false;
				}));
			return result;
		}
	}
}
