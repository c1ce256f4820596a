/*
 * Categories of login failure, from Facebook errors to no connection or unknown.
 */
namespace Ralrevel.Shared.Core.Authentication.Enums
{
	public enum AuthenticationExceptionType
	{
		Facebook,
		EmptyModel,
		NoConnection,
		InvalidUserPass,
		Unknown
	}
}
