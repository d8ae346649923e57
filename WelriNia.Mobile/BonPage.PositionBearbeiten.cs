/*
 * Lets staff cancel or edit a position on a bill, using the shared classBon in the page's
 * BindingContext and the static settings in classGemeinsameVariablen. Cancelling runs as one
 * chain: a rights check, a check for negative quantities, a server call asking whether the
 * position is already cancelled, an optional popup to pick a cancellation reason, then a server
 * call that cancels one unit and reloads the sale list through Get_Verkauf. Editing opens
 * GebuchteArtikelPopupView, waits for its PageClosedTask, and writes the returned rows back into
 * the bookings of Aktuelles_ArtikelItem by Buchung_ID. After that write-back it recomputes that
 * item's total quantity and total price. Every handler catches exceptions and shows them in an
 * alert titled with the type and method name, and ActivityIndicator_Warte is shown during server
 * calls and hidden on every exit path after it was switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using Newtonsoft.Json;
using WelriNia.Mobile.Models;
using WelriNia.MobileInterfaces;
using System.Collections.ObjectModel;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BonPage : TabbedPage
    {
        /// <summary>
        /// Cancels one unit of the selected sale in Aktuelles_VerkaufDTO, and the checks run in a
        /// fixed order before anything is sent. First come the rights checks, then negative
        /// quantities, then the server check for an earlier cancellation, then the reason popup,
        /// and only then the delete call. Any check that fails shows an alert and returns, so
        /// Delete_Verkauf is never reached.
        /// </summary>
        private async void Button_Loeschen_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;

                // Rights are checked only when MitarbeiterRechteAktiv is set, and KUECHEN_BELEG
                // picks which right applies. Positions with KUECHEN_BELEG need
                // MitarbeiterDarfStornieren, and all others need
                // MitarbeiterDarfStornieren_Nicht_Gedruckt.
                if (classGemeinsameVariablen.Einstellungen_Global.MitarbeiterRechteAktiv == true)
                {
                    //Wenn die Rechte aktiv sind
                    if (classContext.Aktuelles_VerkaufDTO.KUECHEN_BELEG && !classGemeinsameVariablen.Einstellungen_Global.MitarbeiterDarfStornieren)
                    {
                        await DisplayAlert("Stornieren nicht möglich", "Der eingeloggte Mitarbeiter besitzt nicht das Recht die ausgewählte Position zu stornieren. Aktion wird abgebrochen.", "OK");
                        //Raus
                        return;
                    }
                    if (classContext.Aktuelles_VerkaufDTO.KUECHEN_BELEG == false && !classGemeinsameVariablen.Einstellungen_Global.MitarbeiterDarfStornieren_Nicht_Gedruckt)
                    {
                        await DisplayAlert("Stornieren nicht möglich", "Der eingeloggte Mitarbeiter besitzt nicht das Recht die ausgewählte Position zu stornieren. Aktion wird abgebrochen.", "OK");
                        //Raus
                        return;
                    }
                }

                // A negative MENGE marks a position that is itself a cancellation, so for example
                // MENGE -1 is refused here. MENGE 0 and above pass this check.
                if (classContext.Aktuelles_VerkaufDTO.MENGE < 0)
                {
                    await DisplayAlert("Stornieren nicht möglich", "Eine stornierte Position kann nicht erneut storniert werden. Aktion wird abgebrochen.", "OK");
                    //Raus
                    return;
                }
                //Storno-Grund
                Guid Guid_Stornogrund = Guid.Empty;

                // The indicator stays on for the server round trip, and each branch below switches
                // it off before it shows an alert or returns.
                ActivityIndicator_Warte.IsVisible = true;
                ActivityIndicator_Warte.IsRunning = true;

                // StornierteMenge is fixed at 1, so each click cancels one unit. The server
                // answers whether that one more unit is already cancelled or would push the
                // cancelled total past the booked amount.
                Parameter_Check_Position_Bereits_Storniert Parameter = new Parameter_Check_Position_Bereits_Storniert
                {
                    Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID,
                    Token = classGemeinsameVariablen.Security_Token,
                    Tisch_Id = classContext.Tisch_ID,
                    Verkauf_Id = classContext.Aktuelles_VerkaufDTO.TEMPVERKAUF_ID,
                    Gruppe_Id = classContext.Aktuelles_VerkaufDTO.GRUPPE,
                    StornierteMenge = 1
                };

                // The parameter object becomes JSON and is posted as the single form-url-encoded
                // field "Parameter". The delete call below uses the same format.
                String Send_Parameter = JsonConvert.SerializeObject(Parameter);

                var KeyValues = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Parameter", Send_Parameter),
                };

                var req = new FormUrlEncodedContent(KeyValues);

                // This client instance is used again for the Delete_Verkauf request further down.
                HttpClient WebserverClient = new HttpClient();
                String RufURI = classGemeinsameVariablen.sServer_Adresse + "/funktionen/Check_Position_Bereits_Storniert";

                var response = await WebserverClient.PostAsync(RufURI, req);

                if (response.IsSuccessStatusCode)
                {
                    String JSon_STRING = await response.Content.ReadAsStringAsync();

                    Answer_Check_Position_Bereits_Storniert Answer = JsonConvert.DeserializeObject<Answer_Check_Position_Bereits_Storniert>(JSon_STRING);

                    // Status "ok" only means the check ran, and the Storniert flag then decides.
                    // Any other status shows the server's Meldung and stops.
                    if (Answer.Status == "ok")
                    {
                        ActivityIndicator_Warte.IsRunning = false;
                        ActivityIndicator_Warte.IsVisible = false;

                        // When Storniert is false, control leaves this block and goes on to the
                        // reason step.
                        if (Answer.Storniert == true)
                        {
                            await DisplayAlert("Stornieren nicht möglich", "Die ausgewählte Position wurde bereits storniert oder die stornierte Gesamtmenge dieses Artikels überschreitet die gebuchte Menge des Artikels. Aktion wird abgebrochen.", "OK");
                            return;
                        }
                    }
                    else
                    {
                        ActivityIndicator_Warte.IsRunning = false;
                        ActivityIndicator_Warte.IsVisible = false;
                        await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", Answer.Meldung, "OK");
                        //Raus
                        return;
                    }
                }
                else
                {
                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;
                    // A failed HTTP status is shown by its enum name, for example "NotFound", and
                    // the method stops.
                    await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", response.StatusCode.ToString(), "OK");
                    //Raus
                    return;
                }

                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;

                //Wenn Stornogrund-Pflicht
                if (classContext.Aktuelles_VerkaufDTO.KUECHEN_BELEG && classGemeinsameVariablen.Einstellungen_Global.StornogrundPflicht_Leistungen ||
                    !classContext.Aktuelles_VerkaufDTO.KUECHEN_BELEG && classGemeinsameVariablen.Einstellungen_Global.StornogrundPflicht_Leistungen_Nicht_Gedruckt)
                {
                    #region POPUP-Nachricht Grund-Eingabe
                    // The popup's BindingContext is used as a classStornogrund, and it gets the
                    // article name and the global reason list before it is pushed.
                    StornogrundPopupView PopUp_StornoGrundEingabe = new StornogrundPopupView();
                    classStornogrund StornogrundContext = PopUp_StornoGrundEingabe.BindingContext as classStornogrund;
                    StornogrundContext.Artikel = classContext.Aktuelles_VerkaufDTO.BEZEICHNUNG;
                    StornogrundContext.List_Stornogruende = classGemeinsameVariablen.List_Stornogruende_Global;
                    await PopupNavigation.Instance.PushAsync(PopUp_StornoGrundEingabe);
                    //Popup-Warten
                    var result = await PopUp_StornoGrundEingabe.PageClosedTask;

                    if (result != null)
                    {
                        StornogrundContext = result.BindingContext as classStornogrund;

                        if (StornogrundContext != null)
                        {
                            if (StornogrundContext.Aktueller_Stornogrund != null)
                            {
                                Guid_Stornogrund = StornogrundContext.Aktueller_Stornogrund.Id;
                            }
                        }
                    }
                    // The popup is removed from the popup stack here whatever the outcome, before
                    // the chosen reason is judged.
                    await PopupNavigation.Instance.PopAsync(true);
                    #endregion
                    // When a reason is required, an empty Guid stops the action before any delete
                    // request goes out.
                    if (Guid_Stornogrund == Guid.Empty)
                    {
                        await DisplayAlert("Stornogrund", "Kein Stornogrund ausgewählt. Aktion wird abgebrochen!", "OK");
                        //Raus
                        return;
                    }
                }

                ActivityIndicator_Warte.IsVisible = true;
                ActivityIndicator_Warte.IsRunning = true;

                // GesamtMenge carries the position's current MENGE next to StornierteMenge 1. With
                // MENGE 3, for example, the server receives a request for 1 of 3 units.
                Parameter_Delete_Verkauf Parameter_Delete = new Parameter_Delete_Verkauf
                {
                    Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID,
                    Token = classGemeinsameVariablen.Security_Token,
                    Gast = classContext.Gast,
                    Tisch_Id = classContext.Tisch_ID,
                    Verkauf_Id = classContext.Aktuelles_VerkaufDTO.TEMPVERKAUF_ID,
                    Stornogrund_Id = Guid_Stornogrund,
                    StornierteMenge = 1,
                    GesamtMenge = classContext.Aktuelles_VerkaufDTO.MENGE
                };

                String Send_Parameter_Delete = JsonConvert.SerializeObject(Parameter_Delete);

                var KeyValues_Delete = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Parameter", Send_Parameter_Delete),
                };

                var req_Delete = new FormUrlEncodedContent(KeyValues_Delete);

                String RufURI_Delete = classGemeinsameVariablen.sServer_Adresse + "/funktionen/Delete_Verkauf";

                // This request goes to the server address plus "/funktionen/Delete_Verkauf", sent
                // with the client created for the check above.
                var response_Delete = await WebserverClient.PostAsync(RufURI_Delete, req_Delete);

                if (response_Delete.IsSuccessStatusCode)
                {
                    String JSon_STRING = await response_Delete.Content.ReadAsStringAsync();

                    Answer_Delete_Verkauf Answer = JsonConvert.DeserializeObject<Answer_Delete_Verkauf>(JSon_STRING);

                    // On "ok", Get_Verkauf is awaited so the table and button bar are reloaded
                    // before the indicator and the edit grid are hidden. The return then skips the
                    // indicator reset at the end.
                    if (Answer.Status == "ok")
                    {
                        //Tabelle und Button-Leiste aktualisieren
                        await Get_Verkauf();
                        ActivityIndicator_Warte.IsRunning = false;
                        ActivityIndicator_Warte.IsVisible = false;
                        Grid_Position_Bearbeiten.IsVisible = false;
                        return;
                    }
                    else
                    {
                        // Both error branches show their alert and then fall through to the
                        // indicator reset below, and Grid_Position_Bearbeiten stays visible.
                        await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", Answer.Meldung, "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", response_Delete.StatusCode.ToString(), "OK");
                }
                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above lands here, including a BindingContext that is
                // not a classBon and a response that cannot be deserialised. The indicator is
                // hidden after the alert is dismissed.
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;
            }
        }

        /// <summary>
        /// The toolbar item reuses the close-table handler and passes null for both sender and
        /// event arguments.
        /// </summary>
        private async void ToolbarItem_Tisch_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The try block covers whatever the called handler throws before it returns to
                // this method.
                Button_Tisch_Schliessen_Clicked(null, null);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;
            }
        }

        //Funktion zeigt die gebuchten Artikel an
        private async void Show_GebuchteArtikel()
        {
            try
            {
                // Copies each booking of Aktuelles_ArtikelItem into a GebuchteArtikel row for the
                // popup, which edits these rows. Changes reach the original bookings only through
                // the Buchung_ID write-back after the popup closes.
                classBon classContext = this.BindingContext as classBon;
                //Erstmal die Buchungen zusammenkopieren
                List<classKlassen.GebuchteArtikel> List_GebuchteArtikel = new List<classKlassen.GebuchteArtikel>();
                foreach (classBon.BuchungItem GebuchterArtikel in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                {
                    classKlassen.GebuchteArtikel Artikel = new classKlassen.GebuchteArtikel();
                    Artikel.Buchung_ID = GebuchterArtikel.ID;
                    Artikel.Verkaufsmenge = GebuchterArtikel.Verkaufsmenge;
                    Artikel.Verkaufspreis = GebuchterArtikel.Verkaufspreis;
                    Artikel.Bezeichnung = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    Artikel.List_Gebuchte_Bemerkungen = GebuchterArtikel.List_Gebuchte_Bemerkungen;
                    //Gang Bezeichnung
                    if (GebuchterArtikel.Gang != Guid.Empty)
                    {
                        // The course is looked up in List_Gaenge_Global by its Id, and its Kuerzel
                        // is shown. A booking whose Gang is Guid.Empty gets an empty course label
                        // instead.
                        GangDTO TmpGang = classGemeinsameVariablen.List_Gaenge_Global.FirstOrDefault(f => f.Id == GebuchterArtikel.Gang);
                        Artikel.Gang_Bezeichnung = TmpGang.Kuerzel;
                    }
                    else
                    {
                        Artikel.Gang_Bezeichnung = "";
                    }
                    //Bemerkungen
                    if (GebuchterArtikel.List_Gebuchte_Bemerkungen != null && GebuchterArtikel.List_Gebuchte_Bemerkungen.Count > 0)
                    {
                        // Remarks are joined with ", " after each one, and then Trim followed by
                        // TrimEnd(',') removes the trailing separator. For example, "A" and "B"
                        // build "A, B, ", which becomes "A, B," and then "A, B".
                        foreach (classBemerkung Bemerkung in GebuchterArtikel.List_Gebuchte_Bemerkungen)
                        {
                            Artikel.Bemerkungen = Artikel.Bemerkungen + Bemerkung.sBezeichnung + ", ";
                        }
                        Artikel.Bemerkungen = Artikel.Bemerkungen.Trim();
                        Artikel.Bemerkungen = Artikel.Bemerkungen.TrimEnd(',');
                    }
                    else
                    {
                        Artikel.Bemerkungen = "";
                    }

                    List_GebuchteArtikel.Add(Artikel);
                }

                #region POPUP gebuchte Artikel
                GebuchteArtikelPopupView GebuchteArtikelPopup = new GebuchteArtikelPopupView();
                classGebuchteArtikel GebuchteArtikelContext = GebuchteArtikelPopup.BindingContext as classGebuchteArtikel;
                GebuchteArtikelContext.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                GebuchteArtikelContext.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;
                // The popup gets its own ObservableCollection built from the copied rows.
                GebuchteArtikelContext.List_Gebuchte_Artikel = new ObservableCollection<classKlassen.GebuchteArtikel>(List_GebuchteArtikel);
                await PopupNavigation.Instance.PushAsync(GebuchteArtikelPopup);
                //Popup-Warten
                var result = await GebuchteArtikelPopup.PageClosedTask;
                // The popup is popped before the result is checked, so it is also removed when the
                // user cancels. In that case no booking changes.
                await PopupNavigation.Instance.PopAsync(true);
                if (result == null)
                {
                    //Wenn Null, dann wurde vom User abgebrochen
                    //Raus
                    return;
                }

                #endregion
                //Die geänderten Daten entgegen nehmen
                List<classKlassen.GebuchteArtikel> List_Gebuchte_Artikel_Popup = (result.BindingContext as classGebuchteArtikel).List_Gebuchte_Artikel.ToList();

                // Each returned row is matched to its booking by Buchung_ID. Rows marked Geloescht
                // are removed from List_Gebuchte_Artikel, and all other rows overwrite the
                // booking's remarks, quantity and price.
                foreach (classKlassen.GebuchteArtikel PopupArtikel in List_Gebuchte_Artikel_Popup)
                {
                    classBon.BuchungItem GebuchterArtikel = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.FirstOrDefault(f => f.ID == PopupArtikel.Buchung_ID);
                    if (PopupArtikel.Geloescht == true)
                    {
                        //Artikel löschen
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Remove(GebuchterArtikel);
                    }
                    else
                    {
                        //Ändern
                        GebuchterArtikel.List_Gebuchte_Bemerkungen = PopupArtikel.List_Gebuchte_Bemerkungen;
                        GebuchterArtikel.Verkaufsmenge = PopupArtikel.Verkaufsmenge;
                        GebuchterArtikel.Verkaufspreis = PopupArtikel.Verkaufspreis;
                    }
                }

                // Totals are rebuilt from the bookings that remain. Gesamtmenge is the sum of
                // quantities and Gesamtpreis is the sum of quantity times price, so 2 × 3.50 plus
                // 1 × 4.00 gives a quantity of 3 and a price of 11.00.
                classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Sum(f => f.Verkaufsmenge);
                classContext.Aktuelles_ArtikelItem.Gesamtpreis = 0;
                foreach (classBon.BuchungItem GebuchterArtikel in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                {
                    classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + (GebuchterArtikel.Verkaufsmenge * GebuchterArtikel.Verkaufspreis);
                }


                return;
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an alert, and this method does not touch the activity
                // indicator.
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Opens the booked-articles popup for the selected sale, taking the article name and
        /// ARTIKELSTAMM_ID from Aktuelles_VerkaufDTO. The returned rows are written into the
        /// bookings of Aktuelles_ArtikelItem, the same way Show_GebuchteArtikel does it.
        /// </summary>
        private async void Button_Bearbeiten_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = this.BindingContext as classBon;
                List<classKlassen.GebuchteArtikel> List_GebuchteArtikel = new List<classKlassen.GebuchteArtikel>();
                #region POPUP gebuchte Artikel
                GebuchteArtikelPopupView GebuchteArtikelPopup = new GebuchteArtikelPopupView();
                classGebuchteArtikel GebuchteArtikelContext = GebuchteArtikelPopup.BindingContext as classGebuchteArtikel;
                GebuchteArtikelContext.Artikel = classContext.Aktuelles_VerkaufDTO.BEZEICHNUNG;
                GebuchteArtikelContext.Artikel_ID = classContext.Aktuelles_VerkaufDTO.ARTIKELSTAMM_ID;
                // List_GebuchteArtikel gets no entries before this point, so the popup starts with
                // an empty row list.
                GebuchteArtikelContext.List_Gebuchte_Artikel = new ObservableCollection<classKlassen.GebuchteArtikel>(List_GebuchteArtikel);
                await PopupNavigation.Instance.PushAsync(GebuchteArtikelPopup);
                //Popup-Warten
                var result = await GebuchteArtikelPopup.PageClosedTask;
                // The popup is popped before the result is checked, so cancelling removes it as
                // well and leaves the bookings unchanged.
                await PopupNavigation.Instance.PopAsync(true);
                if (result == null)
                {
                    //Wenn Null, dann wurde vom User abgebrochen
                    //Raus
                    return;
                }

                #endregion
                //Die geänderten Daten entgegen nehmen
                List<classKlassen.GebuchteArtikel> List_Gebuchte_Artikel_Popup = (result.BindingContext as classGebuchteArtikel).List_Gebuchte_Artikel.ToList();

                // Returned rows are matched by Buchung_ID against the bookings of
                // Aktuelles_ArtikelItem, not against Aktuelles_VerkaufDTO. Geloescht removes the
                // booking, and every other row overwrites its remarks, quantity and price.
                foreach (classKlassen.GebuchteArtikel PopupArtikel in List_Gebuchte_Artikel_Popup)
                {
                    classBon.BuchungItem GebuchterArtikel = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.FirstOrDefault(f => f.ID == PopupArtikel.Buchung_ID);
                    if (PopupArtikel.Geloescht == true)
                    {
                        //Artikel löschen
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Remove(GebuchterArtikel);
                    }
                    else
                    {
                        //Ändern
                        GebuchterArtikel.List_Gebuchte_Bemerkungen = PopupArtikel.List_Gebuchte_Bemerkungen;
                        GebuchterArtikel.Verkaufsmenge = PopupArtikel.Verkaufsmenge;
                        GebuchterArtikel.Verkaufspreis = PopupArtikel.Verkaufspreis;
                    }
                }

                // Rebuilds Gesamtmenge and Gesamtpreis from the bookings that remain, using the
                // same sum of quantity times price as in Show_GebuchteArtikel.
                classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Sum(f => f.Verkaufsmenge);
                classContext.Aktuelles_ArtikelItem.Gesamtpreis = 0;
                foreach (classBon.BuchungItem GebuchterArtikel in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                {
                    classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + (GebuchterArtikel.Verkaufsmenge * GebuchterArtikel.Verkaufspreis);
                }


                return;
            }
            catch (Exception ex)
            {
                // Exceptions only produce an alert, and any changes already written to bookings
                // before the failure are kept.
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
