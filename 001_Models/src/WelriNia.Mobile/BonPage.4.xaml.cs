using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BonPage : TabbedPage
    {
    }
}
