/*
 * Contract for registering the app's links with a single call.
 */
namespace Ralrevel.Shared.Services.AppLink
{
  public interface ILinkService
  {
    void RegisterLinks();
  }
}
