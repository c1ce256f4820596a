/*
 * Lets a page receive untyped navigation data through a single setter method.
 */
namespace Ralrevel.Shared.Core.Pages.Interface
{
	public interface IContentDataPage
	{
		void SetNavigationData(object navigationData);
	}
}
