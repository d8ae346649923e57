/*
 * Shows a popup and hands its outcome to callers through a task instead of an event. A caller
 * awaits PageClosedTask. Übernehmen completes it with this page instance, and Abbrechen completes
 * it with null. Any exception is reported in an alert rather than rethrown.
 */
using WelriNia.Mobile.Models;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreiBemerkungPopupView : PopupPage
    {
        /// <summary>
        /// Completes once, with this page on accept or null on cancel.
        /// </summary>
        public Task<FreiBemerkungPopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        public TaskCompletionSource<FreiBemerkungPopupView> PageClosedTaskCompletionSource { get; set; }
        public FreiBemerkungPopupView()
        {
            try
            {
                InitializeComponent();
                // The source is only created after InitializeComponent succeeds; if that throws,
                // the property stays null.
                PageClosedTaskCompletionSource = new TaskCompletionSource<FreiBemerkungPopupView>();
            }
            catch (Exception ex)
            {
                // The alert title is built by reflection, e.g. "Fehler
                // (FreiBemerkungPopupView/.ctor)".
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return;
            }
        }

        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // OK --> Result wird gesetzt        
                this.PageClosedTaskCompletionSource.SetResult(this);
            }
            catch (Exception ex)
            {
                // A second tap on either button calls SetResult on an already completed source,
                // which throws InvalidOperationException and is shown here.
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return;
            }
        }

        /// <summary>
        /// A null result tells the awaiting caller that nothing was accepted.
        /// </summary>
        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                //CANCEL
                this.PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return;
            }
        }
    }
}
