/*
 * Customer is a data contract for a customer record: its address, contact details, a size category
 * and its merchants as a nested array. Only members tagged DataMember are serialized, and the
 * private backing fields are not. Id and RowVersion are its only members tagged FieldDirection
 * InputOutput.
 */
using System.Runtime.Serialization;
using System.Data;
using DI.Global.Attributes;
using DI.Global.Types.DataModel;

namespace DI.TestService.BusinessObjects.Types.DataModel
{
  [DataContract]
  [EntityAttributeBase("Customers", "Id")]
  public class Customer : EntityBase
  {
    private long _id;
    private string _name;
    private string _addressLine1;
    private string _addressLine2;
    private string _city;
    private string _state;
    private string _zipCode;
    private string _countryCode;
    private string _contactName;
    private string _contactEmail;
    private string _contactPhone;
    private CustomerSize _size;
    private Merchant[] _merchants;
    private byte[] _rowVersion;

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public long Id { get { return _id; } set { _id = value; } }

    [DataMember]
    public string Name { get { return _name; } set { _name = value; } }

    [DataMember]
    public string AddressLine1 { get { return _addressLine1; } set { _addressLine1 = value; } }

    [DataMember]
    public string AddressLine2 { get { return _addressLine2; } set { _addressLine2 = value; } }

    [DataMember]
    public string City { get { return _city; } set { _city = value; } }

    [DataMember]
    public string State { get { return _state; } set { _state = value; } }

    [DataMember]
    public string ZipCode { get { return _zipCode; } set { _zipCode = value; } }

    [DataMember]
    public string CountryCode { get { return _countryCode; } set { _countryCode = value; } }

    [DataMember]
    public string ContactName { get { return _contactName; } set { _contactName = value; } }

    [DataMember]
    public string ContactEmail { get { return _contactEmail; } set { _contactEmail = value; } }

    [DataMember]
    public string ContactPhone { get { return _contactPhone; } set { _contactPhone = value; } }

    [DataMember]
    public CustomerSize Size { get { return _size; } set { _size = value; } }

    /// <summary>
    /// Merchant has a Customer property that points the other way. The contract doesn't set
    /// IsReference, so DataContractSerializer writes objects by value, and a merchant whose
    /// Customer points back to this customer forms a cycle it cannot serialize.
    /// </summary>
    [DataMember]
    public Merchant[] Merchants { get { return _merchants; } set { _merchants = value; } }

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public byte[] RowVersion { get { return _rowVersion; } set { _rowVersion = value; } }

    [EnumStringType]
    public enum CustomerSize : int
    {
      None = 0,
      Small = 1,
      Medium = 2,
      Large = 3
    }
  }
}
