/*
 * MessageRequest is a data contract for an incoming transaction request: a control key, a
 * reference id, merchant and terminal codes, card details and an amount. It names the merchant and
 * terminal by code strings, not by the numeric ids that Transaction holds.
 */
using System.Runtime.Serialization;

namespace DI.TestService.BusinessObjects.Types
{
  [DataContract]
  public class MessageRequest
  {
    private string _DIControlKey;
    private long _ReferenceID;
    private string _MerchantCode;
    private string _TerminalCode;
    private string _CardNumber;
    private string _CardHolder;
    private decimal _Amount;

    [DataMember]
    public string DIControlKey { get { return _DIControlKey; } set { _DIControlKey = value; } }

    [DataMember]
    public long ReferenceID { get { return _ReferenceID; } set { _ReferenceID = value; } }

    [DataMember]
    public string MerchantCode { get { return _MerchantCode; } set { _MerchantCode = value; } }

    [DataMember]
    public string TerminalCode { get { return _TerminalCode; } set { _TerminalCode = value; } }

    [DataMember]
    public string CardNumber { get { return _CardNumber; } set { _CardNumber = value; } }

    [DataMember]
    public string CardHolder { get { return _CardHolder; } set { _CardHolder = value; } }
    
    /// <summary>
    /// A plain decimal, so an omitted amount reads as zero rather than null, unlike
    /// Transaction.Amount.
    /// </summary>
    [DataMember]
    public decimal Amount { get { return _Amount; } set { _Amount = value; } }
  }
}
