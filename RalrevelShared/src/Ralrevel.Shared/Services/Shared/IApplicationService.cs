/*
 * Platform contract with a single call that closes the application.
 */
namespace Ralrevel.Shared.Services.Shared
{
  public interface IApplicationService
  {
    void CloseApplication();
  }
}
