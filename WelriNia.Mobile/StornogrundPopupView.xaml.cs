using System;
using System.Reflection;
using System.Threading.Tasks;
using WelriNia.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StornogrundPopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public Task<StornogrundPopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        /// <summary>
        /// Completed once: this popup on Übernehmen, null on Abbrechen; the caller awaits it and
        /// removes the popup.
        /// </summary>
        public TaskCompletionSource<StornogrundPopupView> PageClosedTaskCompletionSource { get; set; }

        public StornogrundPopupView()
        {
            try
            {
                InitializeComponent();
                PageClosedTaskCompletionSource = new TaskCompletionSource<StornogrundPopupView>();
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Runs at display time, so the caller must set Artikel before pushing; a missing context
        /// throws NullReferenceException.
        /// </summary>
        protected override void OnAppearing()
        {
            classStornogrund classContext = BindingContext as classStornogrund;
            Label_Titel.Text = classContext.Artikel;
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
