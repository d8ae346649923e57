using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Wrapped in a NavigationPage so later pages can push and pop through Navigation.
            MainPage = new NavigationPage(new LoginPage());
        }
    }
}
