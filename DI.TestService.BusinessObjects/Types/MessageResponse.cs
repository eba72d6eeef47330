/*
 * MessageResponse is a data contract answering a request with a Guid reference, a result code, and
 * the merchant and terminal codes. No DataMember sets a Name, so each wire name is the property
 * name as spelled, and renaming a property changes the contract.
 */
using System;
using System.Runtime.Serialization;

namespace DI.TestService.BusinessObjects.Types
{
  [DataContract]
  public class MessageResponse
  {
    private Guid _ReferenceID;
    private string _ResultCode;
    private string _MerchantCode;
    private string _TerminalCode;

    [DataMember]
    public Guid ReferenceID { get { return _ReferenceID; } set { _ReferenceID = value; } }

    [DataMember]
    public string ResultCode { get { return _ResultCode; } set { _ResultCode = value; } }

    [DataMember]
    public string MerchantCode { get { return _MerchantCode; } set { _MerchantCode = value; } }

    [DataMember]
    public string TerminalCode { get { return _TerminalCode; } set { _TerminalCode = value; } }
  }
}
