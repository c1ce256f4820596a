/*
 * Closes the app by finishing the main activity and every activity beneath it in the task that
 * shares its affinity.
 */
using Ralrevel.Shared.Services.Shared;

namespace Ralrevel.Droid.Services
{
    public class ApplicationService : IApplicationService
    {
        public void CloseApplication()
        {
            MainActivity.ApplicationActivity.FinishAffinity();
        }
    }
}
