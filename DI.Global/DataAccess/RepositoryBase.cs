/*
 * Base for data access classes that call stored procedures through SqlHelper, turning entities and
 * filters into SqlParameter lists by reflection. Each public operation wraps its work in a
 * delegate passed to ExecuteQueryMethod or ExecuteNonQueryMethod, which rethrow failures and run
 * an optional finally delegate. Parameters are named after properties with an "@" prefix, keys
 * come from the EntityAttributeBase on the entity type, and output fields named by the entity are
 * copied back into its properties after a write. Every operation overwrites the shared _parameters
 * field, so an instance holds only the parameters of its last call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;
using DI.Global.Attributes;
using DI.Global.Types.DataModel;
using DI.Global.Types.Filters;

namespace DI.Global.DataAccess
{
	public abstract class RepositoryBase
	{
		/// <summary>
		/// Passed unchanged to every SqlHelper call; this class never opens or closes it.
		/// </summary>
		protected SqlConnection _sqlConnection;
		protected List<SqlParameter> _parameters;
		
		protected delegate void ExecuteNonQueryDelegate();
		protected delegate object ExecuteQueryDelegate();
		protected delegate void FinallyDelegate();
		
		protected abstract void InitRepository();
		
		/// <summary>
		/// InitRepository runs from the base constructor, before the derived constructor body.
		/// </summary>
		public RepositoryBase()
		{
			InitRepository();
		}
		
		protected T GetEntity<T>(string storedProcedureName, T entity, params string[] includePaths) where T : EntityBase
		{
			return ExecuteQueryMethod<T>(delegate
			                             {
			                             	// Only the entity's key values are sent, so the
			                             	// procedure looks the row up by key alone.
			                             	_parameters = GetPrimaryKeyParamters<T>(entity);
			                             	return SqlHelper.GetEntity<T>(_sqlConnection, storedProcedureName, _parameters, includePaths);                            
			                             });
		}
		
		/// <summary>
		/// No parameters are passed; the procedure returns the whole list.
		/// </summary>
		protected T[] GetEntitiesList<T>(string storedProcedureName, params string[] includePaths) where T : EntityBase
		{
			return ExecuteQueryMethod<T[]>(delegate
		                               	{
		                               		return SqlHelper.GetEntitiesList<T>(_sqlConnection, storedProcedureName, null, includePaths);
		                               	});
		}
		
		protected T[] GetEntitiesListByFilter<T>(string storedProcedureName, FilterBase filter, out int totalRows, 
		                                         params string[] includePaths) where T : EntityBase
		{
			T[] entities = null;
			// The procedure must declare an @TotalRows output parameter; its value is read only
			// after the query delegate returns.
			SqlParameter totalRowsParameter = new SqlParameter("@TotalRows", DbType.Int32);
			totalRowsParameter.Direction = ParameterDirection.Output;
			
			entities = ExecuteQueryMethod<T[]>(delegate
		                               	{
		                               		// Filter properties, paging and ordering included,
		                               		// become parameters, then the total-rows output is
		                               		// appended.
		                               		_parameters = GetParametersList(filter);			
											_parameters.Add(totalRowsParameter);
		                               		return SqlHelper.GetEntitiesList<T>(_sqlConnection, storedProcedureName, _parameters, includePaths);
		                               	});
			
			totalRows = (int) totalRowsParameter.Value;
			
			return entities;
		}
		
		protected bool InsertEntity<T>(string storedProcedureName, T entity) where T : EntityBase
		{
			int rowsAffected = 0;
			
			ExecuteNonQueryMethod(delegate
		                       	{
		                       		_parameters = GetParametersList(entity);
		                       		// Output fields are turned into output parameters before the
		                       		// call and copied back into the entity after it, so values set
		                       		// by the procedure reach the caller.
		                       		string[] outputFieldNames = entity.GetOutputFieldNames();
		                       		                       		
		                       		SetOutputParameters(outputFieldNames, _parameters);		                       		
		                       		
		                       		rowsAffected = SqlHelper.ExecuteNonQueryStoredProcedure(_sqlConnection, storedProcedureName, _parameters);
		                       		
		                       		SetValueToOutputParameters(outputFieldNames, _parameters, entity);
		                       	});
			
			return (rowsAffected > 0);
		}
		
		protected bool UpdateEntity<T>(string storedProcedureName, T entity, params string[] outParameters) where T : EntityBase
		{
			int rowsAffected = 0;
			
			ExecuteNonQueryMethod(delegate
			                      {
			                      	_parameters = GetParametersList(entity);
			                      	string[] outputFieldNames = entity.GetOutputFieldNames();
			                      		
			                      	SetOutputParameters(outputFieldNames, _parameters);
		                      		
		                      		rowsAffected = SqlHelper.ExecuteNonQueryStoredProcedure(_sqlConnection, storedProcedureName, _parameters);
		                      		
		                      		SetValueToOutputParameters(outputFieldNames, _parameters, entity);
			                      });
			
			// The exception treats zero affected rows as a concurrency conflict, so any normal
			// return is true.
			if (rowsAffected == 0)
				throw new ApplicationException("Concurrency Violation Encountered");
			
			return rowsAffected > 0;
		}
		
		protected bool DeleteEntity<T>(string storedProcedureName, T entity) where T : EntityBase
		{
			int rowsAffected = 0;
			
			ExecuteNonQueryMethod(delegate
			                      {
									// Only key values are sent; key properties that are null are
									// left out.
									_parameters = GetPrimaryKeyParamters(entity);
									rowsAffected = SqlHelper.ExecuteNonQueryStoredProcedure(_sqlConnection, storedProcedureName, _parameters);
			                      });
			
			return rowsAffected > 0;
		}
		
		protected bool DeleteEntitiesList(string storedProcedureName, List<SqlDataRecord> valuesList)
		{
			// Uses "@Ids" as the table-valued parameter name.
			return DeleteEntitiesList(storedProcedureName, "@Ids", valuesList);
		}
		
		protected bool DeleteEntitiesList(string storedProcedureName, string parameterName, List<SqlDataRecord> valuesList)
		{
			int rowsAffected = 0;
			
			ExecuteNonQueryMethod(delegate
								  {
								  	// The list is sent as one Structured, table-valued parameter,
								  	// so the procedure must declare a matching table type.
								  	_parameters = new List<SqlParameter>();
								  	_parameters.Add(new SqlParameter());
								  	_parameters[0].ParameterName = parameterName;
									_parameters[0].SqlDbType = SqlDbType.Structured;
									_parameters[0].Value = valuesList;
								  	
									rowsAffected = SqlHelper.ExecuteNonQueryStoredProcedure(_sqlConnection, storedProcedureName, _parameters);
								  });
			
			return rowsAffected > 0;
		}
		
		protected bool DeleteEntitiesList(string storedProcedureName, object[] valuesList)
		{
			int rowsAffected = 0;
			
			ExecuteNonQueryMethod(delegate
			                      {
			                      	// Values are joined by their ToString forms with commas: {3,
			                      	// 7, 12} becomes "3,7,12", sent as one NVarChar parameter.
			                      	string ids = string.Join(",", new List<object>(valuesList).ConvertAll(value => value.ToString()).ToArray());
			                      	_parameters = new List<SqlParameter>();
			              			_parameters.Add(new SqlParameter());
			              			_parameters[0].SqlDbType = SqlDbType.NVarChar;
			              			_parameters[0].Value = ids;
			              					
			              			rowsAffected = SqlHelper.ExecuteNonQueryStoredProcedure(_sqlConnection, storedProcedureName, _parameters);
			                      });
			
			return (rowsAffected > 0);
		}
		
		protected List<SqlParameter> GetPrimaryKeyParamters<T>(T entity) where T : EntityBase
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			Type type = typeof(T);
			// The type must carry EntityAttributeBase, else indexing the empty attribute array
			// throws; each key name must match a public property of T.
			EntityAttributeBase entityInfo = (EntityAttributeBase) type.GetCustomAttributes(typeof(EntityAttributeBase), true)[0];
			object value;
			string parameterName;
			
			foreach (string primaryKeyField in entityInfo.PrimaryKeyFields)
			{
				value = type.GetProperty(primaryKeyField).GetValue(entity, null);
				
				// Null key values are skipped, so a partly set key yields fewer parameters.
				if (value != null)
				{	
					parameterName = string.Format("@{0}", primaryKeyField);
					parameters.Add(new SqlParameter(parameterName, value));
				}
			}
			
			return parameters;
		}		
		
		protected List<SqlParameter> GetParametersList(EntityBase entity)
		{
			return GetParametersList((object)entity);
		}
		
		protected List<SqlParameter> GetParametersList(FilterBase filter)
		{
			return GetParametersList((object)filter);
		}
		
		/// <summary>
		/// Each non-null public property becomes "@" plus the property name, so property names must
		/// match procedure parameter names. A property holding a related entity (an EntityBase or an
		/// array of them) is not sent.
		/// </summary>
		private List<SqlParameter> GetParametersList(object obj)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();

			if (obj != null)
			{				
				Type type = obj.GetType();
				object value;
				string parameterName;
				EnumStringTypeAttribute[] propAttAsStrings;

				foreach (PropertyInfo item in type.GetProperties())
				{
					value = item.GetValue(obj, null);
					
					// Null properties add no parameter at all, not a DBNull one.
					if (value != null && !(value is EntityBase) && !(value is EntityBase[]))
					{				
						parameterName = string.Format("@{0}", item.Name);
												
						if (item.PropertyType.IsEnum)
						{
							// Enums whose type carries EnumStringTypeAttribute are sent by name,
							// e.g. Status.Active as "Active"; other enums go as their boxed enum
							// value.
							propAttAsStrings = (EnumStringTypeAttribute[]) item.PropertyType.GetCustomAttributes(typeof(EnumStringTypeAttribute), true);
														
							if (propAttAsStrings != null && propAttAsStrings.Length > 0)
								value = value.ToString();
						}
						
						parameters.Add(new SqlParameter(parameterName, value));
					}
				}
			}

			return parameters;
		}
		
		private void SetOutputParameters(string[] outputFields, List<SqlParameter> parameters)
		{									
			if (outputFields != null && outputFields.Length > 0)
			{
				SqlParameter parameter;

				foreach (string parameterName in outputFields)
				{
					// An output field already in the list, because the property had a value,
					// becomes InputOutput so its current value goes in too.
					parameter = parameters.Find(p => p.ParameterName == "@" + parameterName);

					// A null field (a new entity's RowVersion) has no parameter yet: it only comes back.
					if (parameter == null)
					{
						parameter = new SqlParameter("@" + parameterName, null);
						// Size -1 means the maximum length, since the output's real size is not
						// known in advance.
						parameter.Size = -1;
						parameter.Direction = ParameterDirection.Output;
						parameters.Add(parameter);
					}
					else
						parameter.Direction = ParameterDirection.InputOutput;
				}
			}
		}

		private void SetValueToOutputParameters(string[] outputFields, List<SqlParameter> parameters, EntityBase entity)
		{
			if (outputFields != null && outputFields.Length > 0)
			{
				object outputParameterValue;
				
				foreach (string parameterName in outputFields)
				{
					// Each field was given a parameter by SetOutputParameters, so the lookup finds
					// it; its value is written to the entity property of the same name.
					outputParameterValue = parameters.Find(p => p.ParameterName == "@" + parameterName).Value;				
					entity.GetType().GetProperty(parameterName).SetValue(entity, outputParameterValue, null);
				}
			}
		}

		/// <summary>
		/// Casts the delegate's result to T; a null result comes back as null for reference types.
		/// </summary>
		protected T ExecuteQueryMethod<T>(ExecuteQueryDelegate executeQueryDelegate)
		{
			return (T) ExecuteQueryMethod(executeQueryDelegate, null);
		}
		
		protected T ExecuteQueryMethod<T>(ExecuteQueryDelegate executeQueryDelegate, FinallyDelegate finallyDelegate)
		{
			return (T) ExecuteQueryMethod(executeQueryDelegate, finallyDelegate);
		}
		
		private object ExecuteQueryMethod(ExecuteQueryDelegate executeQueryDelegate, FinallyDelegate finallyDelegate)
		{
			object result = null;

			try
			{
				result = executeQueryDelegate();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (finallyDelegate != null)
				{
					// Runs after success or failure alike.
					finallyDelegate.DynamicInvoke();
				}
			}

			return result;
		}
		
		protected void ExecuteNonQueryMethod(ExecuteNonQueryDelegate executeNonQueryDelegate)
		{
			ExecuteNonQueryMethod(executeNonQueryDelegate, null);
		}
		
		/// <summary>
		/// Same wrapping as the query path but with no result; the write delegates store their
		/// outcome in captured locals such as rowsAffected.
		/// </summary>
		protected void ExecuteNonQueryMethod(ExecuteNonQueryDelegate executeNonQueryDelegate, FinallyDelegate finallyDelegate)
		{
			try
			{
				executeNonQueryDelegate();
			}
			catch (Exception ex)
			{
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
