using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using DI.Global.Attributes;

namespace DI.Global.DataAccess
{
	/// <summary>
	/// Runs stored procedures and maps their rows to entities: each column goes to the property of
	/// the same name. The connection is opened if closed and closed again afterwards.
	/// </summary>
	public static class SqlHelper
	{
		/// <summary>
		/// The first row, or null when there is none.
		/// </summary>
		public static T GetEntity<T>(SqlConnection connection, string storedProcedureName, List<SqlParameter> parameters, string[] includePaths)
		{
			T[] entities = GetEntitiesList<T>(connection, storedProcedureName, parameters, includePaths);
			return (entities.Length > 0) ? entities[0] : default(T);
		}

		/// <summary>
		/// Each include path names a navigation property of T, filled from the next result set.
		/// </summary>
		public static T[] GetEntitiesList<T>(SqlConnection connection, string storedProcedureName, List<SqlParameter> parameters, string[] includePaths)
		{
			List<T> entities = new List<T>();

			if (connection.State != ConnectionState.Open)
				connection.Open();

			try
			{
				using (SqlCommand command = CreateCommand(connection, storedProcedureName, parameters))
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						entities.Add((T) ReadEntity(typeof(T), reader));

					if (includePaths != null)
					{
						foreach (string includePath in includePaths)
						{
							if (!reader.NextResult())
								break;

							PropertyInfo navigation = typeof(T).GetProperty(includePath);
							Type childType = navigation.PropertyType.IsArray ? navigation.PropertyType.GetElementType() : navigation.PropertyType;
							List<object> children = new List<object>();

							while (reader.Read())
								children.Add(ReadEntity(childType, reader));

							foreach (T entity in entities)
								AttachChildren(entity, navigation, childType, children);
						}
					}
				}
			}
			finally
			{
				connection.Close();
			}

			return entities.ToArray();
		}

		/// <summary>
		/// Returns the number of rows affected.
		/// </summary>
		public static int ExecuteNonQueryStoredProcedure(SqlConnection connection, string storedProcedureName, List<SqlParameter> parameters)
		{
			if (connection.State != ConnectionState.Open)
				connection.Open();

			try
			{
				using (SqlCommand command = CreateCommand(connection, storedProcedureName, parameters))
					return command.ExecuteNonQuery();
			}
			finally
			{
				connection.Close();
			}
		}

		private static SqlCommand CreateCommand(SqlConnection connection, string storedProcedureName, List<SqlParameter> parameters)
		{
			SqlCommand command = new SqlCommand(storedProcedureName, connection);
			command.CommandType = CommandType.StoredProcedure;

			if (parameters != null)
				command.Parameters.AddRange(parameters.ToArray());

			return command;
		}

		private static object ReadEntity(Type type, IDataRecord record)
		{
			object entity = Activator.CreateInstance(type);
			PropertyInfo property;

			for (int i = 0; i < record.FieldCount; i++)
			{
				property = type.GetProperty(record.GetName(i));

				if (property != null && property.CanWrite)
					property.SetValue(entity, ConvertValue(record.GetValue(i), property.PropertyType), null);
			}

			return entity;
		}

		/// <summary>
		/// DBNull gives null; an enum is read from its name or its number; a Nullable by its
		/// underlying type.
		/// </summary>
		private static object ConvertValue(object value, Type propertyType)
		{
			if (value == DBNull.Value)
				return null;

			Type type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

			if (type.IsEnum)
				return (value is string) ? Enum.Parse(type, (string) value) : Enum.ToObject(type, value);

			return Convert.ChangeType(value, type);
		}

		/// <summary>
		/// A child belongs to a parent when the parent's [ForeignKey] property equals the child's
		/// primary key, or, for a list, when the child's [ForeignKey] property that points back to
		/// the parent's type equals the parent's primary key.
		/// </summary>
		private static void AttachChildren(object parent, PropertyInfo navigation, Type childType, List<object> children)
		{
			ForeignKeyAttribute foreignKey = GetForeignKey(navigation);
			string childKeyName;
			object parentKey;

			if (foreignKey != null)
			{
				childKeyName = GetPrimaryKeyName(childType);
				parentKey = GetValue(parent, foreignKey.Name);
			}
			else
			{
				PropertyInfo backReference = Array.Find(childType.GetProperties(), p => p.PropertyType == parent.GetType() && GetForeignKey(p) != null);
				childKeyName = GetForeignKey(backReference).Name;
				parentKey = GetValue(parent, GetPrimaryKeyName(parent.GetType()));
			}

			List<object> matches = children.FindAll(child => object.Equals(GetValue(child, childKeyName), parentKey));

			if (matches.Count == 0)
				return;

			if (navigation.PropertyType.IsArray)
			{
				Array array = Array.CreateInstance(childType, matches.Count);
				for (int i = 0; i < matches.Count; i++)
					array.SetValue(matches[i], i);
				navigation.SetValue(parent, array, null);
			}
			else
				navigation.SetValue(parent, matches[0], null);
		}

		private static ForeignKeyAttribute GetForeignKey(PropertyInfo property)
		{
			return (ForeignKeyAttribute) Attribute.GetCustomAttribute(property, typeof(ForeignKeyAttribute), true);
		}

		private static string GetPrimaryKeyName(Type type)
		{
			return ((EntityAttributeBase) type.GetCustomAttributes(typeof(EntityAttributeBase), true)[0]).PrimaryKeyFields[0];
		}

		private static object GetValue(object entity, string propertyName)
		{
			return entity.GetType().GetProperty(propertyName).GetValue(entity, null);
		}
	}
}
