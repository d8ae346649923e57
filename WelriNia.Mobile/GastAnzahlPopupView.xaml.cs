/*
 * A popup page that reports how it was closed through a task: awaiting PageClosedTask yields the
 * page itself after the accept button and null after the cancel button. Each instance gets one
 * completion source in its constructor, so only the first button press completes it; a second
 * press makes SetResult throw, and the handler shows that error as an alert naming the class and
 * method.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

using WelriNia.Mobile.Utility;
using WelriNia.Mobile.Models;
using Newtonsoft.Json;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GastAnzahlPopupView : PopupPage
    {
        public Task<GastAnzahlPopupView> PageClosedTask
        {
            get { return PageClosedTaskCompletionSource.Task; }
        }
        /// <summary>
        /// Because the setter is public, replacing this source also changes which task
        /// PageClosedTask returns.
        /// </summary>
        public TaskCompletionSource<GastAnzahlPopupView> PageClosedTaskCompletionSource { get; set; }

        //Konstruktor
        public GastAnzahlPopupView()
        {
            InitializeComponent();
            PageClosedTaskCompletionSource = new TaskCompletionSource<GastAnzahlPopupView>();
        }

        #region *** Button ***
        //- Übernehmen
        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Returning the page lets the awaiting caller read the entered values from it.
                PageClosedTaskCompletionSource.SetResult(this);
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        //- Éxit
        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A null result tells the caller the dialog was cancelled.
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                // Fehlermeldung im Anwender-Format darstellen
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }
        #endregion
        
    }
}
