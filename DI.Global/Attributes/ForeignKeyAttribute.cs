using System;

namespace DI.Global.Attributes
{
	/// <summary>
	/// Names the key property that ties a navigation property to its entity.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
	public class ForeignKeyAttribute : Attribute
	{
		public string Name { get; set; }

		public ForeignKeyAttribute(string name)
		{
			Name = name;
		}
	}
}
