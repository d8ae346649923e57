/*
 * Shows a popup whose PageClosedTask lets the caller await the user's choice: it completes with
 * this page when Button_Uebernehmen_Clicked runs, or with null when Button_Abbrechen_Clicked runs.
 * Exceptions in each step are shown as an alert.
 */
using WelriNia.Mobile.Models;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZimmerGastPopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public Task<ZimmerGastPopupView> PageClosedTask
        {
            get
            {
                return PageClosedTaskCompletionSource.Task;
            }
        }

        /// <summary>
        /// The getter of PageClosedTask reads this property each time, so assigning a new source
        /// changes which task callers receive.
        /// </summary>
        public TaskCompletionSource<ZimmerGastPopupView> PageClosedTaskCompletionSource { set; get; }

        public ZimmerGastPopupView()
        {
            try
            {
                InitializeComponent();

                PageClosedTaskCompletionSource = new TaskCompletionSource<ZimmerGastPopupView>();
            }
            catch (Exception ex)
            {
                // The alert title is built from the type and method name, e.g. "Fehler
                // (ZimmerGastPopupView/.ctor)" for the constructor.
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // SetResult throws InvalidOperationException if the task is already completed, for
                // example on a second click, and that lands in the alert below.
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
                // Null is the cancel signal, so awaiting callers must check for it before using
                // the page.
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
