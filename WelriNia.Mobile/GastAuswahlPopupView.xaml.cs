/*
 * Shows a popup for choosing a guest at a table and lets the opening code await the user's
 * decision. The constructor builds the XAML page, titles it from the table of its binding context
 * and creates the completion source behind PageClosedTask. Accepting completes that task with the
 * page itself, and cancelling completes it with null. Each step catches exceptions and shows them
 * in an alert.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using WelriNia.Mobile.Models;


namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GastAuswahlPopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
        /***************************************************************************************/

        public Task<GastAuswahlPopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        /// <summary>
        /// The public setter lets a caller replace the source before awaiting PageClosedTask.
        /// </summary>
        public TaskCompletionSource<GastAuswahlPopupView> PageClosedTaskCompletionSource { get; set; }

        /***************************************************************************************/

        public GastAuswahlPopupView()
        {
            try
            {
                InitializeComponent();

                // The binding context is expected from the XAML; if it is not a classGastAuswahl,
                // the cast yields null and the next line throws into the catch.
                classGastAuswahl classContext = this.BindingContext as classGastAuswahl;
                Label_Titel.Text = classContext.Tisch + " - Gast auswählen";

                // Created after the title, so an exception above leaves this property null.
                PageClosedTaskCompletionSource = new TaskCompletionSource<GastAuswahlPopupView>();
            }
            catch (Exception ex)
            {
                // The alert title names the class and method, found by reflection.
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /***************************************************************************************/

        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // SetResult succeeds only once, so a second tap on either button throws
                // InvalidOperationException and shows an alert.
                PageClosedTaskCompletionSource.SetResult(this);
            }
            catch (Exception ex)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /***************************************************************************************/

        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Null tells the awaiting caller that no guest was chosen.
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /***************************************************************************************/

    }
}
