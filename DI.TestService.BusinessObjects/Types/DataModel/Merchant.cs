/*
 * Merchant is a data contract for a merchant that belongs to one customer, with its terminals as a
 * nested array. It links to its customer twice, by the CustomerId number and by the Customer
 * object, and it marks Id and RowVersion as InputOutput.
 */
using System.Runtime.Serialization;
using System.Data;
using DI.Global.Attributes;
using DI.Global.Types.DataModel;

namespace DI.TestService.BusinessObjects.Types.DataModel
{
  [DataContract]
  [EntityAttributeBase("Merchants", "Id")]
  public class Merchant : EntityBase
  {
    /// <summary>
    /// Stored in a byte. None = 0 is the value a new Merchant's Type has until it is set.
    /// </summary>
    public enum MerchantType : byte
    {
      None = 0,
      External = 1,
      Internal = 2,
    }

    private long _id;
    private string _name;
    private string _code;
    private MerchantType _type;
    private bool? _canProcessSale;
    private bool? _canProcessCredit;
    private long _customerId;
    private Customer _customer;
    private Terminal[] _terminals;
    private byte[] _rowVersion;

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public long Id { get { return _id; } set { _id = value; } }

    [DataMember]
    public string Name { get { return _name; } set { _name = value; } }

    [DataMember]
    public string Code { get { return _code; } set { _code = value; } }

    [DataMember]
    public MerchantType Type { get { return _type; } set { _type = value; } }

    /// <summary>
    /// Nullable, so an unset permission stays null, which is distinct from false; the same holds
    /// for CanProcessCredit.
    /// </summary>
    [DataMember]
    public bool? CanProcessSale { get { return _canProcessSale; } set { _canProcessSale = value; } }

    [DataMember]
    public bool? CanProcessCredit { get { return _canProcessCredit; } set { _canProcessCredit = value; } }

    [DataMember]
    public long CustomerId { get { return _customerId; } set { _customerId = value; } }

    [DataMember]
    [ForeignKey("CustomerId")]
    public Customer Customer { get { return _customer; } set { _customer = value; } }

    [DataMember]
    public Terminal[] Terminals { get { return _terminals; } set { _terminals = value; } }

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public byte[] RowVersion { get { return _rowVersion; } set { _rowVersion = value; } }
  }
}
