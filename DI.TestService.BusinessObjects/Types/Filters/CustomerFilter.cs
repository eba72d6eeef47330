/*
 * CustomerFilter is a data contract holding optional criteria for GetCustomersListByFilter: an id,
 * a name, a size category, location fields and a contact name. Every member is nullable or a
 * string, so a client can leave any criterion unset.
 */
using System.Runtime.Serialization;
using DI.Global.Types.Filters;
using DI.TestService.BusinessObjects.Types.DataModel;

namespace DI.TestService.BusinessObjects.Types.Filters
{
  [DataContract]
  public class CustomerFilter : FilterBase
  {
    private long? _id;
    private string _name;
    private Customer.CustomerSize? _type;
    private string _city;
    private string _state;
    private string _countryCode;
    private string _contactName;

    [DataMember]
    public long? Id { get { return _id; } set { _id = value; } }

    [DataMember]
    public string Name { get { return _name; } set { _name = value; } }

    /// <summary>
    /// Despite its name, this holds a Customer.CustomerSize value, the same type as Customer.Size.
    /// </summary>
    [DataMember]
    public Customer.CustomerSize? Type { get { return _type; } set { _type = value; } }

    [DataMember]
    public string City { get { return _city; } set { _city = value; } }

    [DataMember]
    public string State { get { return _state; } set { _state = value; } }

    [DataMember]
    public string CountryCode { get { return _countryCode; } set { _countryCode = value; } }

    [DataMember]
    public string ContactName { get { return _contactName; } set { _contactName = value; } }
  }
}
