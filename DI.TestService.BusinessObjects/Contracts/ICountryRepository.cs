/*
 * Declares a plain repository interface whose only member returns Country objects as an array.
 */
using System.ServiceModel;
using DI.TestService.BusinessObjects.Types.DataModel;

namespace DI.TestService.BusinessObjects.Contracts
{
  public interface ICountryRepository
  {
    Country[] GetCountriesList();
  }
}
