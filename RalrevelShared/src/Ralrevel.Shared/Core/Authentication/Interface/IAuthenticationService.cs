/*
 * Login reports to a callback; its model is optional and defaults to null.
 */
using Ralrevel.Shared.Models.Authentication;

namespace Ralrevel.Shared.Core.Authentication.Interface
{
	public interface IAuthenticationService
	{
		void Login(IAuthenticationCallback callback, LoginModel model = null);
		void Logout();
	}
}
