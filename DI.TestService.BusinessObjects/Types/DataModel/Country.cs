/*
 * Country is a serializable data contract that pairs a Code with a Name. Code is the second
 * argument given to EntityAttributeBase, in the place where the other entities give Id.
 */
using System.Runtime.Serialization;
using DI.Global.Attributes;
using DI.Global.Types.DataModel;

namespace DI.TestService.BusinessObjects.Types.DataModel
{
  [DataContract]
  [EntityAttributeBase("Countries", "Code")]
  public class Country : EntityBase
  {
    private string _code;
    private string _name;

    [DataMember]
    public string Code { get { return _code; } set { _code = value; } }

    [DataMember]
    public string Name { get { return _name; } set { _name = value; } }
  }
}
