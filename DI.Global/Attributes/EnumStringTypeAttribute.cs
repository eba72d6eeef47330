using System;

namespace DI.Global.Attributes
{
	/// <summary>
	/// An enum marked with this is sent to and read from the database by its name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Enum, AllowMultiple=false)]
	public class EnumStringTypeAttribute : Attribute
	{
	}
}
