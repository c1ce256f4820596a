/*
 * Analytics contract that initializes asynchronously and records screen views and clicked links
 * per screen.
 */
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Tracking
{
  public interface IAnalyticsService
  {
    Task Initialize();
    void ScreenViewed(string screenName);
    void LinkClicked(string screenName, string url);
  }
}
