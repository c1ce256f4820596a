using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Featured;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Featured
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeaturedPage : BaseTabPage<FeaturedViewModel>
    {
    }
}
