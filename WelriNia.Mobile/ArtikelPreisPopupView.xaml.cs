/*
 * A popup page for editing an article price that reports how it was closed through a task: callers
 * await PageClosedTask, which completes with this page when the price is accepted, or with null on
 * cancel.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using WelriNia.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ArtikelPreisPopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public Task<ArtikelPreisPopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        public TaskCompletionSource<ArtikelPreisPopupView> PageClosedTaskCompletionSource { get; set; }
        public ArtikelPreisPopupView()
        {
            InitializeComponent();
            // Each popup gets its own completion source, so its task can complete only once.
            PageClosedTaskCompletionSource = new TaskCompletionSource<ArtikelPreisPopupView>();
        }
        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                classArtikelPreis cArtikelPreis = this.BindingContext as classArtikelPreis;
                // Dots become commas before parsing with German culture, so "12.50" and "12,50"
                // both give 12.50. Non-numeric text throws, and an alert is shown instead of the
                // popup closing.
                cArtikelPreis.Verkaufspreis = Convert.ToDecimal(cArtikelPreis.Verkaufspreis1.Replace('.', ','), new System.Globalization.CultureInfo("de-DE"));
                // A second tap makes SetResult throw because the task has already completed. The
                // catch below turns that into an alert.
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
                // A null result tells the awaiting caller that the edit was cancelled.
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
