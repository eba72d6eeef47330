/*
 * Wraps business operations in delegates: a fetch delegate runs through an optional cache keyed by
 * type, object name and id, and failures are logged and rethrown before an optional finally
 * delegate runs. Keys written to the cache are recorded in a static map per runtime type, so
 * RemoveRelatedDataFromCache can later drop every entry one business class made. Derived classes
 * set _logManager and _cacheManager in InitBusiness; either may stay null, which turns off logging
 * or caching.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DI.Global.Managers;

namespace DI.Global.BusinessRules
{
	public abstract class BusinessBase
	{
		protected ILogManager _logManager;
		protected ICacheManager _cacheManager;
		
		// The cache keys that each business class has set, kept per type (Type.GUID is not unique under Mono).
		private static readonly Dictionary<Type, List<string>> _cacheKeys = new Dictionary<Type, List<string>>();
		
		protected delegate object GetObjectDelegate();
		protected delegate void ExecuteDelegate();
		protected delegate void FinallyDelegate();
		
		protected abstract void InitBusiness();
		
		/// <summary>
		/// InitBusiness runs from the base constructor, before the derived constructor body, so it
		/// must not rely on anything that body sets.
		/// </summary>
		public BusinessBase()
		{
			InitBusiness();
		}
		
		/// <summary>
		/// For objectName "Order" and objectId "7" this gives the type GUID followed by "_Order_7".
		/// </summary>
		protected string CreateCacheKey(string objectName, string objectId)
		{
			return GetType().GUID.ToString() + "_" + objectName + "_" + objectId;
		}

		#region GetObjectMethod
		
		protected T GetObjectFromCacheMethod<T>(GetObjectDelegate getObjectDelegate)
		{
			return GetObjectFromCacheMethod<T>(getObjectDelegate, null, null, null);
		}
		
		protected T GetObjectFromCacheMethod<T>(GetObjectDelegate getObjectDelegate, FinallyDelegate finallyDelegate)
		{
			return GetObjectFromCacheMethod<T>(getObjectDelegate, finallyDelegate, null, null);
		}
		
		protected T GetObjectFromCacheMethod<T>(GetObjectDelegate getObjectDelegate, string objectName, string objectId)
		{
			return GetObjectFromCacheMethod<T>(getObjectDelegate, null, objectName, objectId);
		}
		
		protected T GetObjectFromCacheMethod<T>(GetObjectDelegate getObjectDelegate, FinallyDelegate finallyDelegate, string objectName, string objectId)
		{
			string cacheKey = null;
			// Caching applies only when both name and id are non-empty; otherwise the key stays
			// null and the delegate runs uncached.
			if (!string.IsNullOrEmpty(objectName) && !string.IsNullOrEmpty(objectId))
				cacheKey = CreateCacheKey(objectName, objectId);
			
			return (T) GetObjectMethod(getObjectDelegate, finallyDelegate, cacheKey);
		}
		
		private object GetObjectMethod(GetObjectDelegate getObjectDelegate, FinallyDelegate finallyDelegate, string cacheKey)
		{
			object result = null;

			try
			{
				if (_cacheManager != null && !string.IsNullOrEmpty(cacheKey))
					result = _cacheManager.Get(cacheKey);
				
				// A miss, or no cache at all, falls through to the delegate; a null result is
				// never stored, so it is fetched again next time.
				if (result == null)
					result = getObjectDelegate();
				
				if (_cacheManager != null && !string.IsNullOrEmpty(cacheKey) && result != null)
				{
					_cacheManager.Set(result, cacheKey);
					// Recording the key lets RemoveRelatedDataFromCache find it later.
					AddCacheKey(cacheKey);
				}
			}
			catch (Exception ex) 
			{
				// Exceptions are logged and rethrown, so a failure is not taken for "not found".
				if (_logManager != null)
					_logManager.Write("Exception executing: " + getObjectDelegate.Method.Name, ex);
				throw;
			}
			finally
			{
				if (finallyDelegate != null)
				{
					// Runs whether the fetch succeeded or threw.
					finallyDelegate.DynamicInvoke();
				}
			}

			return result;
		}
		
		#endregion
		
		/// <summary>
		/// Removes every cache entry that this business class has made, so the next lookups read
		/// the data source again.
		/// </summary>
		protected void RemoveRelatedDataFromCache()
		{
			List<string> cacheKeys;

			lock (_cacheKeys)
			{
				// Nothing happens when caching is off or this type never stored a key; otherwise
				// the list is kept but emptied.
				if (_cacheManager == null || !_cacheKeys.TryGetValue(GetType(), out cacheKeys))
					return;

				foreach (string cacheKey in cacheKeys)
					_cacheManager.Remove(cacheKey);

				cacheKeys.Clear();
			}
		}
		
		private void AddCacheKey(string cacheKey)
		{
			List<string> cacheKeys;

			lock (_cacheKeys)
			{
				// The map is static and shared by all instances, hence the lock; a key stored
				// twice is recorded once.
				if (!_cacheKeys.TryGetValue(GetType(), out cacheKeys))
					_cacheKeys[GetType()] = cacheKeys = new List<string>();

				if (!cacheKeys.Contains(cacheKey))
					cacheKeys.Add(cacheKey);
			}
		}
		
		protected void ExecuteMethod(ExecuteDelegate executeDelegate)
		{
			ExecuteMethod(executeDelegate, null);
		}
		
		protected void ExecuteMethod(ExecuteDelegate executeDelegate, FinallyDelegate finallyDelegate)
		{
			try
			{
				executeDelegate();
			}
			catch (SqlException sqlEx)
			{
				if (_logManager != null)
					_logManager.Write("SQLException executing: " + executeDelegate.Method.Name, sqlEx);
				// Failures are logged and rethrown, losing the original stack trace.
				throw sqlEx;
			}
			catch (Exception ex)
			{
				if (_logManager != null)
					_logManager.Write("Exception executing: " + executeDelegate.Method.Name, ex);
				throw ex;
			}
			finally
			{
				if (finallyDelegate != null)
				{
					finallyDelegate.DynamicInvoke();
				}
			}
		}
	}
}
