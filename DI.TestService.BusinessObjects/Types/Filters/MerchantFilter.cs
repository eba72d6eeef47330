/*
 * MerchantFilter is a data contract holding criteria for selecting merchants: id, name, type, the
 * two processing flags and the owning customer id. Every member except Id is nullable or a string,
 * so each can be left unset. Id is a plain long, so it always carries a value, which is zero when
 * never assigned.
 */
using System.Runtime.Serialization;
using DI.Global.Types.Filters;
using DI.TestService.BusinessObjects.Types.DataModel;

namespace DI.TestService.BusinessObjects.Types.Filters
{
  [DataContract]
  public class MerchantFilter : FilterBase
  {
    private long _id;
    private string _name;
    private Merchant.MerchantType? _type;
    private bool? _canProcessSale;
    private bool? _canProcessCredit;
    private long? _customerId;

    [DataMember]
    public long Id { get { return _id; } set { _id = value; } }

    [DataMember]
    public string Name { get { return _name; } set { _name = value; } }

    [DataMember]
    public Merchant.MerchantType? Type { get { return _type; } set { _type = value; } }

    [DataMember]
    public bool? CanProcessSale { get { return _canProcessSale; } set { _canProcessSale = value; } }

    [DataMember]
    public bool? CanProcessCredit { get { return _canProcessCredit; } set { _canProcessCredit = value; } }

    [DataMember]
    public long? CustomerId { get { return _customerId; } set { _customerId = value; } }
  }
}
