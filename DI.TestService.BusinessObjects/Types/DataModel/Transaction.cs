/*
 * Transaction is a data contract recording one card transaction: its type, card details, amount,
 * request and response times, approval flag and response code. It links to a customer, a merchant
 * and a terminal, each by a nullable id plus the matching object, whose ForeignKey attribute names
 * that id. Unlike Merchant and Terminal, every link and most values here are nullable, so a record
 * can exist with any of them missing.
 */
using System;
using System.Runtime.Serialization;
using System.Data;
using DI.Global.Attributes;
using DI.Global.Types.DataModel;

namespace DI.TestService.BusinessObjects.Types.DataModel
{
  [DataContract]
  [EntityAttributeBase("Transactions", "Id")]
  public class Transaction : EntityBase
  {
    /// <summary>
    /// Stored in a byte. None = 0 is what Type holds until it is set.
    /// </summary>
    public enum TransactionType : byte
    {
      None = 0,
      Sale = 1,
      Credit = 2
    }

    private long _id;
    /// <summary>
    /// This is a nullable long, while MessageRequest.ReferenceID is a plain long and
    /// MessageResponse.ReferenceID is a Guid, so values need conversion to move between them.
    /// </summary>
    private long? _referenceId;
    private TransactionType _type;
    private string _cardNumber;
    private string _cardHolder;
    private decimal? _amount;
    private DateTime? _requestDate;
    private DateTime? _responseDate;
    private bool? _isApproved;
    private string _responseCode;
    private long? _customerId;
    private Customer _customer;
    private long? _merchantId;
    private Merchant _merchant;
    private long? _terminalId;
    private Terminal _terminal;
    private byte[] _rowVersion;

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public long Id { get { return _id; } set { _id = value; } }

    [DataMember]
    public long? ReferenceId { get { return _referenceId; } set { _referenceId = value; } }

    [DataMember]
    public TransactionType Type { get { return _type; } set { _type = value; } }

    [DataMember]
    public string CardNumber { get { return _cardNumber; } set { _cardNumber = value; } }

    [DataMember]
    public string CardHolder { get { return _cardHolder; } set { _cardHolder = value; } }

    [DataMember]
    public decimal? Amount { get { return _amount; } set { _amount = value; } }

    [DataMember]
    public DateTime? RequestDate { get { return _requestDate; } set { _requestDate = value; } }

    [DataMember]
    public DateTime? ResponseDate { get { return _responseDate; } set { _responseDate = value; } }

    /// <summary>
    /// Null, true and false are three distinct states; code that tests IsApproved == true counts
    /// null as not approved.
    /// </summary>
    [DataMember]
    public bool? IsApproved { get { return _isApproved; } set { _isApproved = value; } }

    [DataMember]
    public string ResponseCode { get { return _responseCode; } set { _responseCode = value; } }

    [DataMember]
    public long? CustomerId { get { return _customerId; } set { _customerId = value; } }

    [DataMember]
    [ForeignKey("CustomerId")]
    public Customer Customer { get { return _customer; } set { _customer = value; } }

    [DataMember]
    public long? MerchantId { get { return _merchantId; } set { _merchantId = value; } }

    [DataMember]
    [ForeignKey("MerchantId")]
    public Merchant Merchant { get { return _merchant; } set { _merchant = value; } }

    [DataMember]
    public long? TerminalId { get { return _terminalId; } set { _terminalId = value; } }

    [DataMember]
    [ForeignKey("TerminalId")]
    public Terminal Terminal { get { return _terminal; } set { _terminal = value; } }

    [DataMember, FieldDirection(ParameterDirection.InputOutput)]
    public byte[] RowVersion { get { return _rowVersion; } set { _rowVersion = value; } }
  }
}
