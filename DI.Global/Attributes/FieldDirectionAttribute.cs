using System;
using System.Data;

namespace DI.Global.Attributes
{
	/// <summary>
	/// Marks a property whose value comes back from the stored procedure (Output or InputOutput).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
	public class FieldDirectionAttribute : Attribute
	{
		public ParameterDirection Direction { get; set; }

		public FieldDirectionAttribute(ParameterDirection direction)
		{
			Direction = direction;
		}
	}
}
