/*
 * The two supported login methods: Facebook and email.
 */
namespace Ralrevel.Shared.Core.Authentication.Enums
{
	public enum AuthenticationType
	{
		Facebook,
		Email,
	}
}
