/*
 * Runs the payment screen for one guest at a table. The constructor fills the classBezahlen view
 * model held in BindingContext from its arguments and global settings, and OnAppearing preselects
 * a payment method through the same handler the method buttons use. Button_Uebernehmen_Clicked
 * sends the bill through Create_Bon; for the hotel payment method it first loads guests with
 * Get_Gaeste and asks for a room guest in a popup. On success it sets
 * classGemeinsameVariablen.bTischSchliessen to true and leaves the page, while cancelling sets it
 * false. The Bezahlt flag stops a second submission or a cancel while a payment is running.
 */
using WelriNia.Mobile.Models;
using WelriNia.Mobile.Utility;
using WelriNia.MobileInterfaces;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Services;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BezahlenPage : ContentPage
    {
        /// <summary>
        /// Set to true when a payment starts and back to false on every path that leaves the page
        /// open, so repeated taps on either button are ignored meanwhile.
        /// </summary>
        public bool Bezahlt = false;

        /// <summary>
        /// The title is built from the table and guest, e.g. "Tisch 5 - Gast 3". List_Umbuchen is
        /// kept only when Gast is 99; for any other guest number a given list is replaced by an
        /// empty one before it reaches the view model.
        /// </summary>
        public BezahlenPage(Guid Tisch_ID, string Tisch, int Gast, decimal Summe, List<TischSeparierenDTO> List_Umbuchen = null)
        {
            try
            {
                Title = Tisch + " - Gast " + Gast;

                // Must run before the activity indicator and radio buttons are touched, since
                // those elements are created here.
                InitializeComponent();

                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;

                // BindingContext is read only after InitializeComponent; if it is not a
                // classBezahlen, the cast throws and the catch below shows the error.
                classBezahlen oClassBezahlen = (classBezahlen)this.BindingContext;
                // Assigns the shared global list by reference, so the buttons show the same
                // methods on every payment page.
                oClassBezahlen.List_Zahlarten = classGemeinsameVariablen.List_Zahlarten_Global;
                if (Gast != 99)
                {
                    List_Umbuchen = new List<TischSeparierenDTO>();
                }

                oClassBezahlen.Tisch_ID = Tisch_ID;
                oClassBezahlen.Tisch = Tisch;
                oClassBezahlen.Gast = Gast;
                oClassBezahlen.Summe = Summe;
                oClassBezahlen.List_Umbuchen = List_Umbuchen;
                // The receipt option starts from the stored setting and can be changed on the page
                // before Create_Bon reads it.
                oClassBezahlen.Quittung = classGemeinsameVariablen.Einstellungen_Global.DruckeQuittungStandardmaeßig;

                RadioButton_Vorort.IsChecked = true;
            }
            catch (Exception EX)
            {
                // The alert in the constructor is not awaited; its title joins the declaring type
                // name and the current method name.
                this.DisplayAlert("Fehler (" +  System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", EX.Message, "OK");
            }
        }


        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // A null sender makes the handler pick the first payment method. Because that
                // handler toggles, this selects the method when Zahlart_Id is still empty, but
                // clears it if it already equals that method's Id.
                Button_Zahlart_Clicked(null, null);
            }
            catch (Exception EX)
            {
                await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", EX.Message, "OK");
            }
        }


        /// <summary>
        /// Selects one of two paths by payment method: hotel payment books to a room guest chosen
        /// in a popup, and any other method posts the bill directly. Only a true result from
        /// Create_Bon closes the page.
        /// </summary>
        async void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Bezahlt)
                    return;

                // Set before the first await so that a second tap during the awaits returns at the
                // check above.
                Bezahlt = true;
                bool bBon = false;
                
                classBezahlen oClassBezahlen = (classBezahlen)this.BindingContext;

                // Guid.Empty means no method is selected, either at start or after the active
                // button was tapped again.
                if (oClassBezahlen.Zahlart_Id == Guid.Empty)
                {
                    await this.DisplayAlert("Zahlart", "Sie haben keine Zahlart ausgewählt. Aktion wird abgebrochen!", "Abbrechen");
                    Bezahlt = false;

                    return;
                }

                // Hotel payment is recognised by comparing with the hotel method Id in the global
                // settings.
                if (oClassBezahlen.Zahlart_Id == classGemeinsameVariablen.Einstellungen_Global.ZahlartHotel_ID)
                {
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;

                    // Get_Gaeste returns null after an error, and that null is passed on to the
                    // popup unchanged.
                    List<GaesteDTO> list_Gaeste = await this.Get_Gaeste();

                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;

                    ZimmerGastPopupView oZimmerGastPopupView = new ZimmerGastPopupView();

                    classZimmerGast oClassZimmerGast = (classZimmerGast)oZimmerGastPopupView.BindingContext;
                    oClassZimmerGast.List_Gaeste = list_Gaeste;

                    await PopupNavigation.Instance.PushAsync(oZimmerGastPopupView);

                    // Waits until the popup finishes, then removes it. A null result skips
                    // booking, bBon stays false, and the flag is reset below.
                    ZimmerGastPopupView oZimmerGastPopupViewResult = await oZimmerGastPopupView.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync();

                    if (oZimmerGastPopupViewResult != null)
                    {
                        oClassZimmerGast = (classZimmerGast)oZimmerGastPopupViewResult.BindingContext;

                        ActivityIndicator_Warte.IsRunning = true;
                        ActivityIndicator_Warte.IsVisible = true;

                        // Only a chosen guest leads to a booking with AufZimmerBuchen set to true;
                        // otherwise the user is told and the payment is dropped.
                        if (oClassZimmerGast != null && oClassZimmerGast.Aktueller_Gast != null)
                        {
                            bBon = await this.Create_Bon(true, oClassZimmerGast.Aktueller_Gast);
                        }
                        else
                        {
                            ActivityIndicator_Warte.IsRunning = false;
                            ActivityIndicator_Warte.IsVisible = false;

                            await this.DisplayAlert("Gast", "Sie haben keinen Gast ausgewählt. Aktion wird abgebrochen!", "Abbrechen");
                            Bezahlt = false;

                            return;
                        }
                    }

                    // Hides the indicator whether or not a booking was attempted.
                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;
                }
                else
                {
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;

                    // Called with default arguments, so nothing is booked to a room and ZimmerGast
                    // stays null.
                    bBon = await this.Create_Bon();

                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;
                }

                // Ohne Bon (Fehler oder kein Zimmergast) bleibt der Tisch offen.
                if (!bBon)
                {
                    // Lets the user retry after a failed or skipped booking.
                    Bezahlt = false;
                    return;
                }
                     
                // Tells the page being returned to that the table should be closed;
                // Button_Abbrechen_Clicked sets it false instead.
                classGemeinsameVariablen.bTischSchliessen = true;

                //Dismiss and go back
                this.Navigation.PopAsync();
            }
            catch (Exception EX)
            {
                await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", EX.Message, "OK");

                // Any exception also frees the page for a new attempt.
                Bezahlt = false;
            }
        }


        /// <summary>
        /// Joins the view model values, the session values (employee, token, till) and the print
        /// settings into one request. It returns true only for a success HTTP status whose answer
        /// has Status "ok"; every other case shows an alert and returns false.
        /// </summary>
        async Task<bool> Create_Bon(bool bAufZimmerBuchen = false, GaesteDTO ZimmerGast = null)
        {
            try
            {
                classBezahlen viewModel = (classBezahlen)this.BindingContext;

                Parameter_Create_Bon oParameter_Create_Bon = new Parameter_Create_Bon
                {
                    Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID,
                    Token = classGemeinsameVariablen.Security_Token,
                    Kasse_Id = classGemeinsameVariablen.Kasse_ID,

                    Bewirtungsbeleg = viewModel.Bewirtungsbeleg,
                    Gast = viewModel.Gast,
                    Quittung = viewModel.Quittung,
                    Rechnungsadresse = viewModel.Rechnungsadresse,
                    Summe = viewModel.Summe,
                    Tisch_Id = viewModel.Tisch_ID,
                    List_Umbuchen = viewModel.List_Umbuchen,
                    Zahlart_Id = viewModel.Zahlart_Id,
                    Rechnungsdrucker = classGemeinsameVariablen.Einstellungen_Global.RechnungsDrucker,
                    DruckeNachnameRechnung = classGemeinsameVariablen.Einstellungen_Global.DruckeMitarbeiterNachnameRechnung,
                    DruckeVornameRechnung = classGemeinsameVariablen.Einstellungen_Global.DruckeMitarbeiterVornameRechnung,

                    ZimmerGast = ZimmerGast,
                    AufZimmerBuchen = bAufZimmerBuchen,

                    AusserhausRechnung = viewModel.Ausserhaus,
                };

                // The whole parameter object travels as JSON inside the single form field
                // "Parameter", which is then URL-encoded.
                string strParameter = JsonConvert.SerializeObject(oParameter_Create_Bon);
                var values_Parameter = new Dictionary<string, string>
                {
                   { "Parameter", strParameter }
                };

                FormUrlEncodedContent Content = new FormUrlEncodedContent(values_Parameter);

                // A new HttpClient is created for each call.
                HttpClient oHttpClient = new HttpClient();
                HttpResponseMessage oAnswer = await oHttpClient.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Create_Bon", Content);

                if (oAnswer.IsSuccessStatusCode)
                {
                    string json = await oAnswer.Content.ReadAsStringAsync();

                    Answer_Create_Bon oAnswer_Create_Bon = JsonConvert.DeserializeObject<Answer_Create_Bon>(json);

                    // Ordinal, case-sensitive comparison, so a status such as "OK" counts as
                    // failure and shows Meldung.
                    if (oAnswer_Create_Bon.Status == "ok")
                    {                       
                        return true;
                    }
                    else
                    {
                        await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", oAnswer_Create_Bon.Meldung, "OK");
                    }
                }
                else
                {
                    // Shows the status code name, e.g. "NotFound", since an unsuccessful response
                    // is not read.
                    await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", oAnswer.StatusCode.ToString(), "OK");
                }

                return false;
            }
            catch (Exception EX)
            {
                await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", EX.Message, "OK");
                return false;
            }
        }


        /// <summary>
        /// Uses the same request format as Create_Bon with only employee and token. It returns the
        /// guest list on "ok" and null after an alert in every other case.
        /// </summary>
        async Task<List<GaesteDTO>> Get_Gaeste()
        {
            try
            {
                Parameter_Get_Gaeste oParameter_Get_Gaeste = new Parameter_Get_Gaeste
                {
                           
                    Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID,
                    Token = classGemeinsameVariablen.Security_Token,
                };

                string strParameter = JsonConvert.SerializeObject(oParameter_Get_Gaeste);
                var values_Parameter = new Dictionary<string, string>
                {
                   { "Parameter", strParameter }
                };

                FormUrlEncodedContent Content = new FormUrlEncodedContent(values_Parameter);

                HttpClient oHttpClient = new HttpClient();
                HttpResponseMessage oAnswer = await oHttpClient.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Get_Gaeste", Content);

                if (oAnswer.IsSuccessStatusCode)
                {
                    string json = await oAnswer.Content.ReadAsStringAsync();

                    Answer_Get_Gaeste oAnswer_Get_Gaeste = JsonConvert.DeserializeObject<Answer_Get_Gaeste>(json);

                    if (oAnswer_Get_Gaeste.Status == "ok")
                    {
                        return oAnswer_Get_Gaeste.List_Gaeste;
                    }
                    else
                    {
                        await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", oAnswer_Get_Gaeste.Meldung, "OK");
                    }
                }
                else
                {
                    await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", oAnswer.StatusCode.ToString(), "OK");
                }

                return null;
            }
            catch (Exception EX)
            {
                await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", EX.Message, "OK");
                return null;
            }
        }


        void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {                
                // Cancelling is blocked while a payment is running, so the close flag cannot be
                // reset mid-booking.
                if (Bezahlt)
                    return;

                classGemeinsameVariablen.bTischSchliessen = false;

                this.Navigation.PopAsync();
            }
            catch (Exception EX)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", EX.Message, "OK");
            }
        }


        /// <summary>
        /// Resets every method button to the normal style, then toggles: tapping the active method
        /// clears Zahlart_Id, and tapping another one selects it and highlights its button.
        /// Example: with A active, tapping A leaves none active, and tapping B makes only B active.
        /// </summary>
        void Button_Zahlart_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBezahlen oClassBezahlen = (classBezahlen)this.BindingContext;

                ZahlartDTO oZahlart;

                if (sender == null)
                {                    
                    // With an empty method list FirstOrDefault yields null, and reading Id below
                    // throws; the catch shows it as an alert.
                    oZahlart = oClassBezahlen.List_Zahlarten.FirstOrDefault();
                }
                else
                {
                    oZahlart = ((Button)sender).BindingContext as ZahlartDTO;
                }

                // Assumes the items panel is a FlexLayout whose children are all Buttons bound to
                // ZahlartDTO; otherwise a cast or null access throws into the catch.
                FlexLayout oFlexLayout = ItemsControl_Zahlarten.ItemsPanel as FlexLayout;

                foreach (var oItem in oFlexLayout.Children)
                {
                    ((Button)oItem).Style = (Style)Application.Current.Resources["Button_Zahlart"];
                }
                            
                if (oZahlart.Id == oClassBezahlen.Zahlart_Id)
                {                    
                    oClassBezahlen.Zahlart_Id = Guid.Empty;
                }
                else
                {
                    oClassBezahlen.Zahlart_Id = oZahlart.Id;

                    foreach (var oItem in oFlexLayout.Children)
                    {
                        // Reuses oZahlart for each button's bound method, so only the button whose
                        // Id matches the new selection gets the active style.
                        oZahlart = ((Button)oItem).BindingContext as ZahlartDTO;

                        if (oZahlart.Id == oClassBezahlen.Zahlart_Id)
                        {
                            ((Button)oItem).Style = (Style)Application.Current.Resources["Button_Zahlart_Aktiv"];
                        }
                    }
                }
            }
            catch (Exception EX)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", EX.Message, "OK");
            }
        }

        private void RadioButton_Vorort_Toggled(object sender, ToggledEventArgs e)
        {
        }

        private void RadioButton_Ausserhaus_Toggled(object sender, ToggledEventArgs e)
        {
        }


        private void RadioButton_Vorort_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void RadioButton_Ausserhaus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }
}
