/*
 * Handles the order page's buttons, toolbar items and popups: it turns the articles booked on the
 * direct keys into transfer objects and sends them to the server, prints kitchen receipts and
 * next-course notices, and edits remarks, prices, guest and course through popups. Page state
 * comes from the classBon held in BindingContext, while the server address, token, register and
 * employee IDs come from the static classGemeinsameVariablen. Every server call posts one form
 * field "Parameter" holding JSON and treats the call as successful only on an HTTP success code
 * with Status "ok"; otherwise it shows Meldung or the HTTP status in an alert. Booking runs
 * Set_Artikel, then Get_Verkauf, and a successful send reloads the direct keys through
 * Get_Direkttasten.
 */
using WelriNia.Mobile.Models;
using WelriNia.MobileInterfaces;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    public partial class BonPage : TabbedPage
    {       
        #region Wichtige Funktionen
        
        /// <summary>
        /// Sends every booking on the direct keys to the server and returns true when there was
        /// nothing to send or the server answered "ok". It returns false, after showing an alert,
        /// on a non-success HTTP code, on a Status other than "ok", or on any exception.
        /// </summary>
        private async Task<bool> Set_Artikel()
        {
            try
            {                
                // Uses the "as" cast, so a BindingContext that is not a classBon gives null, and
                // the next line throws into the catch block.
                classBon classContext = this.BindingContext as classBon;                
                List<ArtikelDTO> list_artikelDTO = new List<ArtikelDTO>();
                // A page without loaded direct keys counts as success, so Book_Artikel goes
                // straight on to Get_Verkauf.
                if (classContext.List_Direkttasten == null) return true;
                foreach (classBon.ArtikelItem artikelItem in classContext.List_Direkttasten)
                {
                    // Articles with a total quantity of zero or less are skipped even if their
                    // booking list still holds entries.
                    if (artikelItem.Gesamtmenge > 0)
                    {
                        // One DTO is built per booking, not per article. For example, an article
                        // booked once as 1 × 4.50 and once as 2 × 4.00 gives two DTOs with the
                        // same Guid_Artikel and VAT fields but different quantity, price, course
                        // and remarks.
                        foreach (classBon.BuchungItem buchungItem in artikelItem.List_Gebuchte_Artikel)
                        {
                            ArtikelDTO artikelDTO = new ArtikelDTO();
                            artikelDTO.Guid_Artikel = artikelItem.Artikel_ID;
                            artikelDTO.iMenge = buchungItem.Verkaufsmenge;
                            artikelDTO.dVerkaufspreis = buchungItem.Verkaufspreis;
                            artikelDTO.Guid_Gang = buchungItem.Gang;
                            // The remark list is assigned by reference, so the DTO carries
                            // whatever Button_Bemerkung_Clicked stored on the booking.
                            artikelDTO.List_Bemerkungen = buchungItem.List_Gebuchte_Bemerkungen;
                            artikelDTO.dMehrwertsteuer = artikelItem.Mehrwertsteuer;
                            artikelDTO.dMehrwertsteuer_Verringert = artikelItem.Mehrwertsteuer_Verringert;
                            artikelDTO.bInUmatz = artikelItem.In_Umsatz;
                            list_artikelDTO.Add(artikelDTO);
                        }
                    }
                }
                // If every direct key had a quantity of zero or less, no request is sent and the
                // call still counts as success.
                if (list_artikelDTO.Count == 0) return true;
                // Aufruf web API
                var postData = new List<KeyValuePair<string, string>>();
                // The request combines values shared across the app (register, employee, token,
                // guest count) with the table and guest of this page.
                Parameter_Set_Artikel parameter_Set_Artikel = new Parameter_Set_Artikel();
                parameter_Set_Artikel.Kasse_Id = classGemeinsameVariablen.Kasse_ID;
                parameter_Set_Artikel.Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID;
                parameter_Set_Artikel.Token = classGemeinsameVariablen.Security_Token;
                parameter_Set_Artikel.List_Artikel = list_artikelDTO;
                parameter_Set_Artikel.Tisch_Id = classContext.Tisch_ID;
                parameter_Set_Artikel.Gast = classContext.Gast;
                parameter_Set_Artikel.GastAnzahl = classGemeinsameVariablen.AnzahlGaeste;
                // The whole parameter object travels as one JSON string inside a URL-encoded form
                // field named "Parameter", the same envelope that the print methods below use.
                string sParameter = JsonConvert.SerializeObject(parameter_Set_Artikel);
                postData.Add(new KeyValuePair<string, string>("Parameter", sParameter));
                FormUrlEncodedContent content = new FormUrlEncodedContent(postData);                
                HttpClient httpClient = new HttpClient();              
                // The endpoint is built by appending the path to the configured server address, so
                // that address must not end with a slash, or the URL gets a double slash.
                HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Set_Artikel", content);              
                // A non-success HTTP code is not read further; its StatusCode name is shown in the
                // alert below.
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    string strResult = await httpResponseMessage.Content.ReadAsStringAsync();
                    Answer_Set_Artikel answer_Set_Artikel = JsonConvert.DeserializeObject<Answer_Set_Artikel>(strResult);
                    // Status is compared as the exact lowercase string "ok"; any other value
                    // counts as a server-side error whose Meldung is shown to the user.
                    if (answer_Set_Artikel.Status == "ok")
                    {                    
                        // Calls the cancel handler directly to reload the direct keys and clear
                        // the quantities just sent. That handler is async void, so this method
                        // returns true before the reload has finished.
                        Button_Abbrechen_Clicked(null,null);
                        return true;
                    }
                    else await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", answer_Set_Artikel.Meldung, "OK");

                }
                else await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", httpResponseMessage.StatusCode.ToString(), "OK");
                // Reached after either error alert has been shown.
                return false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }
        
        /// <summary>
        /// Runs a full booking: send the articles, then reload the sales of the current table and
        /// guest while the wait indicator is shown.
        /// </summary>
        private async Task Book_Artikel()
        {
            try
            {
                ActivityIndicator_Warte.IsVisible = true;
                ActivityIndicator_Warte.IsRunning = true;
                // The bool from Set_Artikel is not checked, so Get_Verkauf runs even after a
                // failed send and then shows the server's current state.
                await Set_Artikel();
                await Get_Verkauf();
                // If Set_Artikel or Get_Verkauf throws, these lines are skipped and the indicator
                // stays visible.
                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name +"/"+ System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }            
        }
        
        #endregion
        #region Eventhandler

        /// <summary>
        /// Edits the remarks of the tapped direct-key article. Zero quantity does nothing, a
        /// quantity of exactly one opens the remark popup, and a larger quantity opens the list of
        /// booked articles instead.
        /// </summary>
        private async void Button_Bemerkung_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                // The tapped button's BindingContext is the ArtikelItem of its row; it is stored
                // as the page's current article so that Show_GebuchteArtikel and the popups work
                // on the same item.
                classContext.Aktuelles_ArtikelItem = (classBon.ArtikelItem)((Button)sender).BindingContext;
                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 0) return;
                else
                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 1)
                {
                    // The popup's own view model is filled before the popup is pushed, so it opens
                    // showing this article's name and ID.
                    var oPopup = new BemerkungenPopupView();
                    classBemerkungen classBemerkungen = oPopup.BindingContext as classBemerkungen;
                    classBemerkungen.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    classBemerkungen.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;
                    await PopupNavigation.Instance.PushAsync(oPopup, true);
                    // Waits until the popup closes. A null result means it was closed without
                    // confirming, and then the booking stays unchanged.
                    var result = await oPopup.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync(true);
                    if (result != null)
                    {
                        classBemerkungen = result.BindingContext as classBemerkungen;
                        // With a total quantity of one, the first booking is taken to be the only
                        // one, and its remark list is replaced rather than merged, so remarks that
                        // were deselected disappear.
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].List_Gebuchte_Bemerkungen = new List<classBemerkung>();
                        foreach (classBemerkungen.BemerkungItem bemerkungItem in classBemerkungen.List_Bemerkungen)
                        {
                            // Only remarks marked as assigned in the popup are copied, together
                            // with their surcharge or discount, ID and label.
                            if (bemerkungItem.Zugeordnet == true)
                            {
                                classBemerkung classBemerkung = new classBemerkung();
                                classBemerkung.dZuschlag_Abschlag = bemerkungItem.dZuschlag_Abschlag;
                                classBemerkung.Guid_Bemerkung = bemerkungItem.Guid_Bemerkung;
                                classBemerkung.sBezeichnung = bemerkungItem.sBezeichnung;
                                classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].List_Gebuchte_Bemerkungen.Add(classBemerkung);
                            }
                        }
                    }
                }
                else Show_GebuchteArtikel();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }            
        }
        
        /// <summary>
        /// Changes quantity and price of the tapped article through the price popup, using the same
        /// zero, one and more-than-one split as the remark button.
        /// </summary>
        private async void Button_Preis_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                classContext.Aktuelles_ArtikelItem = (classBon.ArtikelItem)((Button)sender).BindingContext;
                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 0) return;
                else
                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 1)
                {
                    var popup = new ArtikelPreisPopupView();
                    classArtikelPreis classArtikelPreis = popup.BindingContext as classArtikelPreis;
                    classArtikelPreis.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    classArtikelPreis.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;
                    // The popup starts with quantity 1 and the article's list price, both as a
                    // number and as text for the entry field.
                    classArtikelPreis.Verkaufsmenge = 1;
                    classArtikelPreis.Verkaufspreis = classContext.Aktuelles_ArtikelItem.Preis;
                    classArtikelPreis.Verkaufspreis1 = classContext.Aktuelles_ArtikelItem.Preis.ToString();
                    await PopupNavigation.Instance.PushAsync(popup, true);
                    var result = await popup.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync(true);
                    if (result != null)
                    {
                        classArtikelPreis = result.BindingContext as classArtikelPreis;
                        // The popup's values overwrite the first booking, which again is taken to
                        // be the only one when the total quantity is 1.
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].Verkaufsmenge = classArtikelPreis.Verkaufsmenge;
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].Verkaufspreis = classArtikelPreis.Verkaufspreis;
                        // The total quantity is set from that single booking, so entering 3 in the
                        // popup makes the article show 3.
                        classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].Verkaufsmenge;
                        // The total price is reset and summed over every booking. For example, one
                        // booking of 2 × 3.50 gives 7.00.
                        classContext.Aktuelles_ArtikelItem.Gesamtpreis = 0;
                        foreach (classBon.BuchungItem buchungItem in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                        {
                            classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + (buchungItem.Verkaufsmenge * buchungItem.Verkaufspreis);
                        }
                    }
                }
                else Show_GebuchteArtikel();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
        
        /// <summary>
        /// Books the pending articles; Book_Artikel catches its own errors, so this catch only sees
        /// errors raised outside it.
        /// </summary>
        private async void Button_Buchen_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Book_Artikel();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }
        
        /// <summary>
        /// Discards pending entries by reloading the direct keys from the server; Set_Artikel also
        /// calls this after a successful send.
        /// </summary>
        private async void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Get_Direkttasten();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }            
        }
        
        /// <summary>
        /// Prints the kitchen receipt for the table and then leaves the page. It returns true even
        /// when printing failed, because the result of Print_Kuechenbeleg is not checked.
        /// </summary>
        private async Task<bool> Close_Tisch()
        {
            try
            {
                ActivityIndicator_Warte.IsVisible = true;
                ActivityIndicator_Warte.IsRunning = true;
                await Print_Kuechenbeleg();
                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;
                // Not awaited, so true is returned while the page is still being removed from the
                // navigation stack.
                Navigation.PopAsync();
                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }
        
        /// <summary>
        /// Closes the table. When the global setting makes closing equal to paying, it opens the
        /// payment page instead of printing.
        /// </summary>
        private async void Button_Tisch_Schliessen_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                if (classGemeinsameVariablen.Einstellungen_Global.TischSchließenIstGleichAbrechnen == true)
                {
                    // Clears the shared table-closing flag before the payment page opens;
                    // ToolbarItem_Tisch_Separieren_Clicked does the same before its own page.
                    classGemeinsameVariablen.bTischSchliessen = false;
                    // Passes table ID, table name, guest and current sum, with null as the last
                    // argument.
                    await Navigation.PushAsync(new BezahlenPage(classContext.Tisch_ID,classContext.Tisch, classContext.Gast, classContext.Summe,null));
                    return;
                }
                // Called without await, so this handler ends at once; errors inside Close_Tisch
                // are caught and shown by its own catch block.
                Close_Tisch();                
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
        
        /// <summary>
        /// Asks the server to print the kitchen receipt for this table, sending only employee,
        /// token and table ID. It returns true only for an HTTP success with Status "ok".
        /// </summary>
        private async Task<bool> Print_Kuechenbeleg()
        {
            try
            {
                var classContext = this.BindingContext as classBon;
                // Aufruf server API
                var strPrint_Kuechenbeleg = JsonConvert.SerializeObject(new Parameter_Print_Kuechenbeleg { Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID, Token = classGemeinsameVariablen.Security_Token, Tisch_Id = classContext.Tisch_ID });
                // Aufruf web API
                var postData = new List<KeyValuePair<string, string>>();
                // Uses the same single "Parameter" form field with JSON as Set_Artikel.
                postData.Add(new KeyValuePair<string, string>("Parameter", strPrint_Kuechenbeleg));
                FormUrlEncodedContent content = new FormUrlEncodedContent(postData);
                HttpClient httpClient = new HttpClient();
                HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Print_Kuechenbeleg", content);
                // Server Antwort
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    string strResult = await httpResponseMessage.Content.ReadAsStringAsync();
                    Answer_Print_Kuechenbeleg answer_Print_Kuechenbeleg = JsonConvert.DeserializeObject<Answer_Print_Kuechenbeleg>(strResult);
                    // Any other status shows the server's Meldung and falls through to return
                    // false.
                    if (answer_Print_Kuechenbeleg.Status == "ok")
                    {                        
                        return true;
                    }
                    else await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")",  answer_Print_Kuechenbeleg.Meldung, "OK");
                }
                else await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", httpResponseMessage.StatusCode.ToString(), "OK");
                return false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");                
                return false;
            }

        }
        
        /// <summary>
        /// Asks the server to print the call for the chosen next course for this table and guest,
        /// also sending the register ID. The result follows the same rules as Print_Kuechenbeleg.
        /// </summary>
        private async Task<bool> Print_NaechsterGang(Guid Guid_NaechsterGang)
        {
            try
            {
                var classContext = this.BindingContext as classBon;
                // Aufruf server API
                var strPrint_NaechsterGang = JsonConvert.SerializeObject(new Parameter_Print_NaechsterGang { Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID, Token = classGemeinsameVariablen.Security_Token, Tisch_Id = classContext.Tisch_ID, Gast = classContext.Gast, Gang_Id = Guid_NaechsterGang, Kasse_Id = classGemeinsameVariablen.Kasse_ID });
                // Aufruf web API
                var postData = new List<KeyValuePair<string, string>>();
                postData.Add(new KeyValuePair<string, string>("Parameter", strPrint_NaechsterGang));
                FormUrlEncodedContent content = new FormUrlEncodedContent(postData);
                HttpClient httpClient = new HttpClient();
                HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Print_NaechsterGang", content);
                // Server Antwort
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    string strResult = await httpResponseMessage.Content.ReadAsStringAsync();
                    Answer_Print_NaechsterGang answer_Print_NaechsterGang = JsonConvert.DeserializeObject<Answer_Print_NaechsterGang>(strResult);
                    // Only the exact string "ok" counts as printed; otherwise the server's Meldung
                    // is shown and false is returned.
                    if (answer_Print_NaechsterGang.Status == "ok")
                    {
                        return true;
                    }
                    else await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", answer_Print_NaechsterGang.Meldung, "OK");
                }
                else await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", httpResponseMessage.StatusCode.ToString(), "OK");
                return false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }

        }
        
        /// <summary>
        /// Tapping a row of the list only reveals the position editing grid; it does not record
        /// which item was tapped.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Grid_Position_Bearbeiten.IsVisible = true;
        }
        
        /// <summary>
        /// Stores the sale row of the context menu item as the current VerkaufDTO, but fills the
        /// price popup from the current direct-key article. A confirmed result is added to that
        /// article as a new booking.
        /// </summary>
        private async void MenuItem_Position_Loeschen_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                // The menu item's BindingContext is the VerkaufDTO of the row whose menu was
                // opened.
                classContext.Aktuelles_VerkaufDTO = (VerkaufDTO)((MenuItem)sender).BindingContext;
                var popup = new ArtikelPreisPopupView();
                classArtikelPreis classArtikelPreis = popup.BindingContext as classArtikelPreis;
                classArtikelPreis.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                classArtikelPreis.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;
                classArtikelPreis.Verkaufsmenge = 1;
                classArtikelPreis.Verkaufspreis = classContext.Aktuelles_ArtikelItem.Preis;
                classArtikelPreis.Verkaufspreis1 = classContext.Aktuelles_ArtikelItem.Preis.ToString();
                await PopupNavigation.Instance.PushAsync(popup, true);
                // Unlike the other popups, this one is popped only after the result has been
                // processed, so an exception while processing leaves it open.
                var result = await popup.PageClosedTask;
                if (result != null)
                {
                    classArtikelPreis = result.BindingContext as classArtikelPreis;
                    classBon.BuchungItem buchungItem = new classBon.BuchungItem();
                    // The new booking gets a fresh ID and the course currently selected on the
                    // page.
                    buchungItem.ID = Guid.NewGuid();
                    buchungItem.Verkaufsmenge = classArtikelPreis.Verkaufsmenge;
                    buchungItem.Verkaufspreis = classArtikelPreis.Verkaufspreis;
                    buchungItem.Gang = classContext.Gang_ID;
                    classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Add(buchungItem);
                    // Adds the new quantity to the total instead of replacing it. For example, a
                    // total of 2 plus a new booking of 1 gives 3.
                    classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.Gesamtmenge + buchungItem.Verkaufsmenge;
                    // The price is summed over all bookings again. For example, 2 × 4.00 plus 1 ×
                    // 4.50 gives 12.50.
                    classContext.Aktuelles_ArtikelItem.Gesamtpreis = 0;
                    foreach (classBon.BuchungItem buchungItem1 in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                    {
                        classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + (buchungItem1.Verkaufsmenge * buchungItem1.Verkaufspreis);
                    }
                }
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }
        
        /// <summary>
        /// Shows the position editing grid, the same as tapping a list row.
        /// </summary>
        private void Button_Position_Menue_Clicked(object sender, EventArgs e)
        {
            try
            {
                Grid_Position_Bearbeiten.IsVisible = true;
            }
            catch (Exception ex)
            {
                // Not awaited, because this handler is synchronous; the alert is shown while the
                // handler has already returned.
                DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }
        
        /// <summary>
        /// Opens the table-splitting page with table, guest, sum and the current sales list, after
        /// clearing the shared table-closing flag.
        /// </summary>
        private async void ToolbarItem_Tisch_Separieren_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                classGemeinsameVariablen.bTischSchliessen = false;
                await Navigation.PushAsync(new TischSeparierenPage(classContext.Tisch_ID, classContext.Tisch, classContext.Gast, classContext.Summe, classContext.List_Verkauf));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
        
        /// <summary>
        /// Lets the user switch the guest of this table through a popup, and reloads the sales only
        /// when a different guest was chosen.
        /// </summary>
        private async void ToolbarItem_Gast_Wechseln_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                var oPopup = new GastAendernPopupView();
                classGastAendern classGastAendern = oPopup.BindingContext as classGastAendern;
                classGastAendern.Tisch = classContext.Tisch;
                classGastAendern.Tisch_ID = classContext.Tisch_ID;
                // The popup starts with the current guest, so confirming without a change leads to
                // no reload.
                classGastAendern.Gast = classContext.Gast;
                await PopupNavigation.Instance.PushAsync(oPopup, true);
                var result = await oPopup.PageClosedTask;
                await PopupNavigation.Instance.PopAsync(true);
                if (result != null)
                {
                    classGastAendern = result.BindingContext as classGastAendern;
                    if (classGastAendern.Gast != classContext.Gast)
                    {                        
                        classContext.Gast = classGastAendern.Gast;                        
                        // The page title shows the table and the new guest number, so it must
                        // change together with classContext.Gast.
                        Title = classContext.Tisch + " - Gast " + classContext.Gast.ToString();
                        ActivityIndicator_Warte.IsVisible = true;
                        ActivityIndicator_Warte.IsRunning = true;
                        // Sales are reloaded for the new guest, because Get_Verkauf reads the
                        // guest from the context just updated.
                        await Get_Verkauf();
                        ActivityIndicator_Warte.IsRunning = false;
                        ActivityIndicator_Warte.IsVisible = false;
                    }                    
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
        
        /// <summary>
        /// Lets the user choose the next course from the global course list and sends its print
        /// request to the server.
        /// </summary>
        private async void ToolbarItem_Naechster_Gang_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                var oPopup = new NaechsterGangPopupView();
                classNaechsterGang classNaechsterGang = oPopup.BindingContext as classNaechsterGang;
                classNaechsterGang.Tisch = classContext.Tisch;
                classNaechsterGang.Tisch_ID = classContext.Tisch_ID;
                // The popup gets the shared global course list itself, not a copy.
                classNaechsterGang.List_Gaenge = classGemeinsameVariablen.List_Gaenge_Global;
                await PopupNavigation.Instance.PushAsync(oPopup, true);
                var result = await oPopup.PageClosedTask;
                await PopupNavigation.Instance.PopAsync(true);
                if (result != null)
                {
                    classNaechsterGang = result.BindingContext as classNaechsterGang;
                    // A null Gang means the popup was confirmed without choosing a course, so
                    // nothing is printed.
                    if (classNaechsterGang.Gang != null)
                    {
                        ActivityIndicator_Warte.IsVisible = true;
                        ActivityIndicator_Warte.IsRunning = true;
                        // The result of Print_NaechsterGang is not checked, because that method
                        // already shows its own alerts for every failure.
                        await Print_NaechsterGang(classNaechsterGang.Gang.Id);
                        ActivityIndicator_Warte.IsRunning = false;
                        ActivityIndicator_Warte.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
        
        #endregion
    }
}
