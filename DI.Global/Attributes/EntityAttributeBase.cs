/*
 * Marks an entity class or struct with its table name and primary key field names; RepositoryBase
 * reads these key names by reflection to build key parameters.
 */
using System;
using System.Collections.Generic;

namespace DI.Global.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct,
               AllowMultiple=false)]
	public class EntityAttributeBase : Attribute
	{
		public string TableName { get; set; }
		public List<string> PrimaryKeyFields { get; set; }

		public EntityAttributeBase(string tableName, params string[] primaryKeyFields)
		{
			TableName = tableName;
			PrimaryKeyFields = new List<string>();
			
			// A null or empty key list leaves PrimaryKeyFields empty rather than null.
			if (primaryKeyFields != null && primaryKeyFields.Length > 0)
			{
				foreach (string tmpPrimaryKeyItem in primaryKeyFields)
					PrimaryKeyFields.Add(tmpPrimaryKeyItem);
			}
		}
	}
}
