/*
 * A page that validates its content and reports whether it passed.
 */
namespace Ralrevel.Shared.Core.Validation.Interface
{
	public interface IValidatablePage
	{
		bool Validate();
	}
}
