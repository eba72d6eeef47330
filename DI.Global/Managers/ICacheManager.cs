/*
 * Cache contract: read by key, as object or typed, store a value and remove it.
 */
namespace DI.Global.Managers
{
	public interface ICacheManager
	{
		object Get(string cacheKey);
		T Get<T>(string cacheKey);
		bool Set(object value, string cacheKey);
		bool Remove(string cacheKey);
	}
}
