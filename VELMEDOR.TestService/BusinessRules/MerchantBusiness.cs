/*
 * Wraps the merchant repository with cached lookups by id and by code, and derives two cached
 * permission flags from the merchant found by code.
 */
using DI.Global.BusinessRules;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using VELMEDOR.TestService.Global.Managers;

namespace VELMEDOR.TestService.BusinessRules
{
    public class MerchantBusiness : BusinessBase
    {
        private IMerchantRepository _repository;

        public MerchantBusiness(IMerchantRepository repository)
        {
            _repository = repository;
        }

        protected override void InitBusiness()
        {
            _logManager = LogManager.Instance;
            _cacheManager = CacheManager.Instance;
        }

        public Merchant GetMerchant(long id)
        {
			return GetObjectFromCacheMethod<Merchant>(() => { return _repository.GetMerchant(id); }, "GetMerchant", id.ToString());
        }

        public Merchant GetMerchantByCode(string code)
        {
			return GetObjectFromCacheMethod<Merchant>(() => { return _repository.GetMerchantByCode(code); }, "GetMerchantByCode", code);
		}

		public bool CanProcessSale(string merchantCode)
		{
			// The flag is cached under its own key per merchant code, on top of the cached
			// merchant lookup inside it.
			return GetObjectFromCacheMethod<bool>(
				delegate()
				{
					Merchant merchant = GetMerchantByCode(merchantCode);
					// A missing merchant and an unset flag both yield false, so a merchant whose
					// CanProcessSale is null gives false rather than an error.
					return (merchant != null && merchant.CanProcessSale.HasValue) ? merchant.CanProcessSale.Value : false;
				}, "CanProcessSale", merchantCode);
		}

		public bool CanProcessCredit(string merchantCode)
		{
			return GetObjectFromCacheMethod<bool>(
				delegate()
				{
					Merchant merchant = GetMerchantByCode(merchantCode);
					// Same rule as the sale check: only an explicit true on a found merchant
					// returns true.
					return (merchant != null && merchant.CanProcessCredit.HasValue) ? merchant.CanProcessCredit.Value : false;
				}, "CanProcessCredit", merchantCode);
		}
	}
}
