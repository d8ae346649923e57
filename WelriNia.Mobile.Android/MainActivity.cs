/*
 * Starts the app in a single activity. It asks for the phone-state permission, initialises the
 * popup plugin and Xamarin.Forms, and then hosts the shared App. Screen-size, orientation and
 * locale changes are declared as handled, so the activity is not recreated when the device
 * rotates.
 */
using Android.App;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.OS;
using Android.Views;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Rg.Plugins.Popup;
using Xamarin.Forms;

namespace WelriNia.Mobile.Droid
{
    [Activity(Label = "WelriNia", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Locale)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        static int MY_PERMISSIONS_REQUEST_READ_PHONE_STATE;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            // The permission request is asynchronous and nothing waits for its answer. The Forms
            // app loads either way, and if the permission is refused the IMEI lookup takes its
            // fallback path.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) != Permission.Granted)
            {
                // Request phone state permission
                ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.ReadPhoneState }, MY_PERMISSIONS_REQUEST_READ_PHONE_STATE);
            }
            base.OnCreate(savedInstanceState);
            Popup.Init(this);
            // Flags must be set before Forms.Init to have any effect.
            Forms.SetFlags("RadioButton_Experimental");
            Forms.Init(this, savedInstanceState);
            // Popup.Init and Forms.Init must both run before the App is created and its pages
            // load.
            LoadApplication(new App());

            // Colours the system status bar with a fixed RGB value once the app has been loaded.
            this.Window.SetStatusBarColor(Android.Graphics.Color.Rgb(0,48,94));
        }
       
    }
}
