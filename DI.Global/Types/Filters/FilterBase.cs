/*
 * Base filter carrying paging and ordering; derived filters add properties, which RepositoryBase
 * sends as procedure parameters and ToString flattens into one string.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace DI.Global.Types.Filters
{
	[DataContract]
	public class FilterBase
	{
		[DataMember]
		public int? PageIndex { get; set; }
		[DataMember]
		public int? PageSize { get; set; }
		[DataMember]
		public string OrderBy { get; set; }
		
		public override string ToString()
		{
			string keyPart = string.Empty;
			object propertyValue;
			PropertyInfo[] propertyInfoList = GetType().GetProperties();
			
			foreach (PropertyInfo pi in propertyInfoList)
			{
				propertyValue = pi.GetValue(this, null);
				// E.g. PageIndex 2, PageSize 20 and OrderBy null give "2_20__", in the order
				// reflection returns the properties.
				keyPart += ((propertyValue != null) ? propertyValue.ToString() : string.Empty) + "_";
			}
			
			return keyPart;
		}
	}
}
