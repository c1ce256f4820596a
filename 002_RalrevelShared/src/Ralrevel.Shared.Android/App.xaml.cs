using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared
{
    public partial class App : Application
    {
        
    }
}
