using System;
using System.Reflection;
using System.Threading.Tasks;
using WelriNia.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NaechsterGangPopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public Task<NaechsterGangPopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        /// <summary>
        /// Completed once: this popup on Übernehmen, null on Abbrechen; the caller awaits it and
        /// removes the popup.
        /// </summary>
        public TaskCompletionSource<NaechsterGangPopupView> PageClosedTaskCompletionSource { get; set; }

        public NaechsterGangPopupView()
        {
            try
            {
                InitializeComponent();
                PageClosedTaskCompletionSource = new TaskCompletionSource<NaechsterGangPopupView>();
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// The title is set here, not in the constructor, so the caller can fill Tisch after
        /// creating the popup.
        /// </summary>
        protected override void OnAppearing()
        {
            classNaechsterGang classContext = BindingContext as classNaechsterGang;
            Label_Titel.Text = classContext.Tisch + " - Nächster Gang";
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
