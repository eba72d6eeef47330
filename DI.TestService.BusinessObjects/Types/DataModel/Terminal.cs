/*
 * Terminal is a data contract for a terminal under one merchant, joined by MerchantId and by the
 * Merchant object, whose ForeignKey attribute names that id property. Like Merchant, it carries
 * nullable sale and credit flags and marks Id and RowVersion as InputOutput.
 */
using System.Runtime.Serialization;
using System.Data;
using DI.Global.Attributes;
using DI.Global.Types.DataModel;

namespace DI.TestService.BusinessObjects.Types.DataModel
{
  [DataContract]
  [EntityAttributeBase("Terminals", "Id")]
  public class Terminal : EntityBase
  {
    private long _id;
    private string _code;
    private bool? _canProcessSale;
    private bool? _canProcessCredit;
    private long _merchantId;
    private Merchant _merchant;
    private byte[] _rowVersion;

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public long Id { get { return _id; } set { _id = value; } }

    [DataMember]
    public string Code { get { return _code; } set { _code = value; } }

    [DataMember]
    public bool? CanProcessSale { get { return _canProcessSale; } set { _canProcessSale = value; } }

    [DataMember]
    public bool? CanProcessCredit { get { return _canProcessCredit; } set { _canProcessCredit = value; } }

    [DataMember]
    public long MerchantId { get { return _merchantId; } set { _merchantId = value; } }

    [DataMember]
    [ForeignKey("MerchantId")]
    public Merchant Merchant { get { return _merchant; } set { _merchant = value; } }

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public byte[] RowVersion { get { return _rowVersion; } set { _rowVersion = value; } }
  }
}
