/*
 * Lists the names of public properties whose first FieldDirectionAttribute is Output or
 * InputOutput; RepositoryBase turns these into output parameters before a stored procedure runs
 * and copies the returned values back onto the entity afterwards.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Runtime.Serialization;
using DI.Global.Attributes;

namespace DI.Global.Types.DataModel
{
	[DataContract]
	public class EntityBase
	{
		/// <summary>
		/// Only the first FieldDirectionAttribute on a property is considered; Output and
		/// InputOutput both count as output fields.
		/// </summary>
		public string[] GetOutputFieldNames()
		{
			List<string> result = new List<string>();			
			// GetType() gives the runtime type, so properties declared on the derived entity are
			// scanned.
			PropertyInfo[] propertyInfoList = GetType().GetProperties();
			FieldDirectionAttribute[] fieldDirectionAttributeList;
			
			foreach (PropertyInfo propertyInfo in propertyInfoList)
			{
				fieldDirectionAttributeList = (FieldDirectionAttribute[]) propertyInfo
					.GetCustomAttributes(typeof(FieldDirectionAttribute), true);
				
				if (fieldDirectionAttributeList != null && fieldDirectionAttributeList.Length > 0)
				{
					if (fieldDirectionAttributeList[0].Direction == ParameterDirection.InputOutput || 
					    fieldDirectionAttributeList[0].Direction == ParameterDirection.Output)
						result.Add(propertyInfo.Name);
				}
			}	
			
			// An entity with no marked properties yields an empty array, so no output parameters
			// are added.
			return result.ToArray();
		}
	}
}
