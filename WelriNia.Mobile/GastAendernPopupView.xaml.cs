/*
 * Shows a popup whose outcome reaches the caller through an awaitable task rather than an event.
 * The caller awaits PageClosedTask: the confirm button completes it with the page itself, so its
 * entered values can be read, and the cancel button completes it with null. Errors are shown as
 * alerts naming class and method.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// --------------------------------------------------


namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GastAendernPopupView : Rg.Plugins.Popup.Pages.PopupPage
	{
        public Task<GastAendernPopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        public TaskCompletionSource<GastAendernPopupView> PageClosedTaskCompletionSource { get; set; }
        // --------------------------------------------------
        public GastAendernPopupView()
		{
			try
			{
                InitializeComponent();

                // Created after InitializeComponent, so if that throws, the source stays null and
                // reading PageClosedTask fails.
                PageClosedTaskCompletionSource = new TaskCompletionSource<GastAendernPopupView>();
            }
            catch (Exception e) { DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", e.Message, "OK"); }
        }
        // --------------------------------------------------
        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                PageClosedTaskCompletionSource.SetResult(this);

            }
            catch (Exception ex) { DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK"); }
        }
        // --------------------------------------------------
        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A task completes only once, so after either button has set a result, another tap
                // makes SetResult throw and the catch shows an alert.
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex) { DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK"); }
        }
        // --------------------------------------------------
    }
}
