using System;
using System.Reflection;
using System.Threading.Tasks;
using WelriNia.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerAdressePopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public Task<ServerAdressePopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        /// <summary>
        /// Completed once: this popup on Übernehmen, null on Abbrechen. LoginPage awaits it, pops
        /// the popup and then reads ServerAdresse from the binding context.
        /// </summary>
        public TaskCompletionSource<ServerAdressePopupView> PageClosedTaskCompletionSource { get; set; }

        public ServerAdressePopupView()
        {
            try
            {
                InitializeComponent();
                PageClosedTaskCompletionSource = new TaskCompletionSource<ServerAdressePopupView>();
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A second tap throws InvalidOperationException; the alert shows it.
                PageClosedTaskCompletionSource.SetResult(this);
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
