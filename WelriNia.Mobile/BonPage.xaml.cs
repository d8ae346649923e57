/*
 * Builds the order screen for one guest at one table as a tabbed page. It has tabs for the current
 * bill, the article groups and an optional tab of direct keys. All tabs share one classBon binding
 * context, which holds the table, the guest, the selected course and the loaded items. Switching
 * tabs drives the work: Book_Artikel runs before the bill or the article groups are shown, the
 * bill is reloaded from the server, and the direct keys and course buttons are rebuilt from global
 * lists. The plus and minus buttons on a direct key change that key's pending bookings locally,
 * asking for remarks or a price through popups where needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using WelriNia.MobileInterfaces;
using WelriNia.Mobile.Models;

namespace WelriNia.Mobile
{
    public partial class BonPage : TabbedPage
    {
        /// <summary>
        /// Takes the table id, the table's display name and the guest number, and stores them in
        /// the classBon binding context that the XAML already set. For example, Tisch "5" and Gast
        /// 2 give the title "5 - Gast 2". Any exception, including a missing binding context, is
        /// shown as an alert that is not awaited, and the page is still created.
        /// </summary>
        public BonPage(Guid Tisch_Id, string Tisch, int Gast)
        {
            try
            {
                InitializeComponent();

                // Die Seite mit den Direkttasten ausblenden, wenn keine Direkttasten vorhanden sind.

                if (classGemeinsameVariablen.List_Direkttasten_Global.Count == 0)
                {
                    // Index 1 must be the direct-keys tab in the XAML child order; if that order
                    // changes, a different tab would be removed here.
                    Children.RemoveAt(1);
                }

                // Die Abrechnen-Schaltfläche ausblenden, falls diese von der Schaltfläche Tisch schliessen abgedeckt wird.

                if (classGemeinsameVariablen.Einstellungen_Global.TischSchließenIstGleichAbrechnen)
                {
                    // A column width of zero hides the pay button without removing it from the
                    // grid, so the other columns keep their positions.
                    ColumnDefinition_Abrechnen.Width = new GridLength(0, GridUnitType.Absolute);
                }
                
                // BindingContext erstellen.

                classBon classContext = BindingContext as classBon;

                classContext.Tisch_ID = Tisch_Id;
                classContext.Tisch = Tisch;
                classContext.Gast = Gast;
                // The article groups are not copied: the context points at the same global list.
                classContext.List_Artikelgruppen = classGemeinsameVariablen.List_Artikelgruppe_Global;
                Title = Tisch + " - Gast " + classContext.Gast;
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")",ex.Message, "OK");
            }
        }

        /// <summary>
        /// Loads the sales positions booked so far for this employee, table and guest, and sets the
        /// bill total. The result is true in every case except an exception. A server error status
        /// or a non-"ok" answer only shows an alert and leaves the previous List_Verkauf and Summe
        /// in place.
        /// </summary>
        private async Task<bool> Get_Verkauf()
        {
            try
            {
                classBon classContext = BindingContext as classBon;

                // Im aktuell gewählten Tisch über Mitarbeiter, Tisch und Gast nach Verkaufspositionen suchen.

                Parameter_Get_Verkauf Parameter = new Parameter_Get_Verkauf();
                Parameter.Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID;
                Parameter.Token = classGemeinsameVariablen.Security_Token;
                Parameter.Tisch_Id = classContext.Tisch_ID;
                Parameter.Gast = classContext.Gast;

                // The server expects the whole parameter object as one JSON string inside a single
                // form field named "Parameter", rather than as separate form fields.
                string sParameter_JSON = JsonConvert.SerializeObject(Parameter);

                Dictionary<string, string> dParameter = new Dictionary<string, string>
                {
                    { "Parameter", sParameter_JSON }
                };

                FormUrlEncodedContent content = new FormUrlEncodedContent(dParameter);

                HttpClient client = new HttpClient();

                HttpResponseMessage response = await client.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Get_Verkauf", content);

                if (response.IsSuccessStatusCode == true)
                {
                    string sResponse = await response.Content.ReadAsStringAsync();

                    Answer_Get_Verkauf answer = JsonConvert.DeserializeObject<Answer_Get_Verkauf>(sResponse);

                    if (answer.Status == "ok")
                    {
                        classContext.List_Verkauf = answer.List_Verkauf;
                        // The total is the plain sum of each position's GESAMTPREIS. For example,
                        // positions of 7.00 and 3.50 give Summe 10.50, which the pay button later
                        // passes on.
                        classContext.Summe = classContext.List_Verkauf.Sum(s => s.GESAMTPREIS);
                    }
                    else
                    {
                        await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", answer.Meldung, "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", response.StatusCode.ToString(), "OK");
                }

                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        /// <summary>
        /// Runs each time the user changes tabs and picks its work from the StyleId of the new tab.
        /// The three checks exclude each other, because a page has one StyleId.
        /// </summary>
        private async void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            try
            {
                // Die Seite "Position bearbeiten" unsichtbar machen.

                Grid_Position_Bearbeiten.IsVisible = false;

                // Wenn es die Rechnung ist, den Rechnungszustand aktualisieren.

                if (CurrentPage.StyleId == "ContentPage_Bon")
                {
                    // Awaited before the indicator is shown and before Get_Verkauf starts, so the
                    // bill is only read after Book_Artikel has finished.
                    await Book_Artikel();
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;

                    await Get_Verkauf();

                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;
                }

                // Prüfen ob es die Direkttasten-Seite ist.

                if (CurrentPage.StyleId == "ContentPage_Direkttasten")
                {
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;

                    // Both lists are rebuilt on every visit to this tab. Get_Gaenge also clears
                    // the selected course, so a course chosen earlier has to be chosen again.
                    await Get_Direkttasten();
                    await Get_Gaenge();

                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;
                }

                // Wenn es die Artikelseite ist, die gebuchten Artikel buchen.

                if (CurrentPage.StyleId == "ContentPage_Artikelgruppen")
                {
                    await Book_Artikel();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// The sender's binding context must be an ArtikelgruppeDTO. Table and guest are taken from
        /// the shared context so that the article page books for the same guest.
        /// </summary>
        private async void Button_Artikelgruppe_Clicked(object sender, EventArgs e)
        {
            try
            {
                ArtikelgruppeDTO oArtikelgruppe = (ArtikelgruppeDTO)((Button)sender).BindingContext;

                classBon classContext = this.BindingContext as classBon;

                await Navigation.PushAsync(new ArtikelPage(oArtikelgruppe.Guid_Artikelgruppe, oArtikelgruppe.sBezeichnung, oArtikelgruppe.sBild, classContext.Tisch_ID, classContext.Gast));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private async void Button_Abrechnen_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = BindingContext as classBon;

                // Cleared before navigating, so the pay page opens as a plain payment and not as
                // closing the table.
                classGemeinsameVariablen.bTischSchliessen = false;

                // The total passed here is whatever Get_Verkauf loaded last; it is not recomputed
                // from pending direct-key bookings.
                await Navigation.PushAsync(new BezahlenPage(classContext.Tisch_ID, classContext.Tisch, classContext.Gast, classContext.Summe, null));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }

        /// <summary>
        /// Rebuilds the course buttons from the global course list. Returns false when there are no
        /// courses, in which case the row is hidden and no course can be selected. Each button
        /// carries its GangDTO as binding context, and Button_Gang_Clicked reads it from there.
        /// </summary>
        private async Task<bool> Get_Gaenge()
        {
            try
            {
                // Die Gang-Nummer zurückstellen.

                classBon classContext = BindingContext as classBon;

                // Resetting the course keeps the selection in step with the buttons, which are all
                // recreated below in their inactive style.
                classContext.Gang_ID = Guid.Empty;

                // Die Anzeige der Gänge vorbereiten.

                StackLayout_Gaenge.Children.Clear();

                // Wenn keine Gänge vorhanden sind, dann die Anzeige ausblenden.

                if (classGemeinsameVariablen.List_Gaenge_Global.Count == 0)
                {
                    StackLayout_Gaenge.IsVisible = false;

                    return false;
                }

                // Gänge anzeigen, wenn Gänge vorhanden sind.

                foreach (GangDTO obj in classGemeinsameVariablen.List_Gaenge_Global)
                {
                    // Gang-Button erstellen.

                    Button Button_Gang = new Button();
                    Button_Gang.BindingContext = obj;
                    Button_Gang.Text = obj.Name;
                    // The style is looked up by key in the application resources; a missing key
                    // throws and ends up in the alert below.
                    Button_Gang.Style = (Style)Application.Current.Resources["Button_Gang"];

                    // Methode der Click-Ereignisse verbinden.

                    Button_Gang.Clicked += Button_Gang_Clicked;

                    StackLayout_Gaenge.Children.Add(Button_Gang);
                }

                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        /// <summary>
        /// Toggles the selected course. Clicking the active course clears the selection back to
        /// Guid.Empty, and clicking any other course selects it. Plus-button bookings take this
        /// value as their course. The method is not async, so the error alert is not awaited.
        /// </summary>
        private void Button_Gang_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = BindingContext as classBon;

                GangDTO oGang = ((Button)sender).BindingContext as GangDTO;

                // Zuerst alle Gang-Schaltflächen deselektieren.

                foreach (Button obj in StackLayout_Gaenge.Children)
                {
                    // Every child of the layout is cast to Button. This holds because Get_Gaenge
                    // adds nothing else to this layout.
                    obj.Style = (Style)Application.Current.Resources["Button_Gang"];
                }

                // Dann den aktuellen Gang selektieren.

                if (oGang.Id == classContext.Gang_ID)
                {
                    classContext.Gang_ID = Guid.Empty;
                }
                else
                {
                    classContext.Gang_ID = oGang.Id;

                    // The active style is applied by comparing ids and not by using the sender
                    // directly. oGang is reused here as the loop variable.
                    foreach (Button obj in StackLayout_Gaenge.Children)
                    {
                        oGang = obj.BindingContext as GangDTO;

                        if (oGang.Id == classContext.Gang_ID)
                        {
                            obj.Style = (Style)Application.Current.Resources["Button_Gang_Aktiv"];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Replaces the direct-key collection with new ArtikelItem objects built from the global
        /// article list, each with an empty booking list. Pending bookings held by the previous
        /// items are not carried over, because the old collection is discarded.
        /// </summary>
        private async Task<bool> Get_Direkttasten()
        {
            try
            {
                classBon classContext = BindingContext as classBon;

                // Die Seite Direkttasten mit den Direkttaste-Artikeln füllen.

                classContext.List_Direkttasten = new ObservableCollection<classBon.ArtikelItem>();
     
                foreach (ArtikelDTO obj in classGemeinsameVariablen.List_Direkttasten_Global)
                {
                    classBon.ArtikelItem temp = new classBon.ArtikelItem();

                    temp.Artikel_ID = obj.Guid_Artikel;
                    temp.Bezeichnung = obj.sBezeichnung;
                    temp.Preis = obj.dVerkaufspreis;
                    temp.Mehrwertsteuer = obj.dMehrwertsteuer;
                    temp.Mehrwertsteuer_Verringert = obj.dMehrwertsteuer_Verringert;
                    temp.In_Umsatz = obj.bInUmatz;
                    temp.Info = obj.sInfo;
                    temp.Nummer = obj.iNummer;
                    temp.Bemerkung_Pflicht = obj.bBemerkungPflicht;
                    temp.Farbe_Hintergrund = obj.sFarbe_Hintergrund;
                    temp.Farbe_Schrift = obj.sFarbe_Schrift;
                    temp.List_Gebuchte_Artikel = new List<classBon.BuchungItem>();

                    classContext.List_Direkttasten.Add(temp);
                }

                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");

                return false;
            }

        }

        /// <summary>
        /// Takes one unit off a direct key. With more than one unit, it only does this when all
        /// pending bookings are alike; otherwise Show_GebuchteArtikel is called. With one unit or
        /// none, it clears every booking.
        /// </summary>
        private async void Button_Menge_Minus_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = BindingContext as classBon;

                Button Button_Artikel = (Button)sender;

                classContext.Aktuelles_ArtikelItem = (classBon.ArtikelItem)Button_Artikel.BindingContext;

                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge > 1)
                {
                    // This list stores each booking in a comparable form, with the course given by
                    // its short name and the remarks joined into one string.
                    List<classKlassen.GebuchteArtikel> List_Gebuchte_Artikel = new List<classKlassen.GebuchteArtikel>();

                    foreach (classBon.BuchungItem item in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                    {
                        classKlassen.GebuchteArtikel temp = new classKlassen.GebuchteArtikel();

                        temp.Buchung_ID = item.ID;
                        temp.Verkaufsmenge = item.Verkaufsmenge;
                        temp.Verkaufspreis = item.Verkaufspreis;
                        temp.Bezeichnung = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                        temp.List_Gebuchte_Bemerkungen = item.List_Gebuchte_Bemerkungen;

                        // Das Kürzel des Gangs ermitteln.

                        if (item.Gang != Guid.Empty)
                        {
                            GangDTO obj = classGemeinsameVariablen.List_Gaenge_Global.FirstOrDefault(f => f.Id == item.Gang);

                            // The course is looked up by id in the global course list, and its
                            // short name is what gets compared.
                            temp.Gang_Bezeichnung = obj.Kuerzel;
                        }
                        else
                        {
                            temp.Gang_Bezeichnung = "";
                        }

                        // Gebuchte Bemerkungen separieren.

                        if (item.List_Gebuchte_Bemerkungen != null && item.List_Gebuchte_Bemerkungen.Count > 0)
                        {
                            foreach (classBemerkung zk in item.List_Gebuchte_Bemerkungen)
                            {
                                temp.Bemerkungen = temp.Bemerkungen + zk.sBezeichnung + ", ";
                            }

                            // Each remark is followed by ", ". For example, "scharf, ohne
                            // Zwiebeln, " becomes "scharf, ohne Zwiebeln," after Trim and "scharf,
                            // ohne Zwiebeln" after TrimEnd.
                            temp.Bemerkungen = temp.Bemerkungen.Trim();
                            temp.Bemerkungen = temp.Bemerkungen.TrimEnd(new char[] { ',' });
                        }
                        else
                        {
                            temp.Bemerkungen = "";
                        }

                        List_Gebuchte_Artikel.Add(temp);
                    }

                    // Die Vergleichsliste erstellen.

                    List<classKlassen.GebuchteArtikel> List_Gebuchte_Artikel_Vergleich;
                    // The comparison copy keeps only course, quantity, price and remarks.
                    // Buchung_ID, which is a new Guid for each booking, plays no part in whether
                    // two bookings count as equal.
                    List_Gebuchte_Artikel_Vergleich = List_Gebuchte_Artikel.Select(s => new classKlassen.GebuchteArtikel
                    {
                        Gang_Bezeichnung = s.Gang_Bezeichnung,
                        Verkaufsmenge = s.Verkaufsmenge,
                        Verkaufspreis = s.Verkaufspreis,
                        Bemerkungen = s.Bemerkungen
                    }).ToList();

                    // Prüfen ob alle Buchungen gleich sind.

                    foreach (classKlassen.GebuchteArtikel item in List_Gebuchte_Artikel_Vergleich)
                    {
                        // The first element either breaks out or returns, so the loop body only
                        // ever runs for that element. Bookings are all alike when the number of
                        // matches for it equals the list count. For example, two bookings of 1 ×
                        // 3.50 with the same course and remarks give 2 == 2; if one of them has
                        // the remark "scharf", the count is 1 and the loop breaks.
                        if (List_Gebuchte_Artikel_Vergleich.Count(c => c.Gang_Bezeichnung == item.Gang_Bezeichnung && c.Verkaufsmenge == item.Verkaufsmenge && c.Verkaufspreis == item.Verkaufspreis && c.Bemerkungen == item.Bemerkungen) != List_Gebuchte_Artikel_Vergleich.Count)
                        {
                            break;
                        }

                        classContext.Aktuelles_ArtikelItem.Gesamtmenge--;
                        // Only the last booking is reduced. Worked through: bookings 1 × 3.50 and
                        // 1 × 3.50 with Gesamtmenge 2 lose the last booking, giving Gesamtmenge 1
                        // and Gesamtpreis 3.50. A single booking of 3 × 2.00 instead drops to 2 ×
                        // 2.00, giving 4.00.
                        if (--classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Last().Verkaufsmenge == 0)
                            classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.RemoveAt(classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Count - 1);
                        classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Sum(f => f.Verkaufsmenge * f.Verkaufspreis);

                        Button_Artikel.TextColor = Color.Red;
                        await Button_Artikel.ScaleTo(2, 200);
                        await Button_Artikel.ScaleTo(1, 200);
                        Button_Artikel.TextColor = Color.Black;

                        return;
                    }

                    // Die Buchungen sind unterschiedlich.

                    Show_GebuchteArtikel();

                    return;
                }

                // Alle Artikel löschen - Es sind nur maximal 1 Artikel buchbar.

                classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Clear();
                // Here Gesamtmenge is 1 or lower, so every booking goes and the price becomes 0.
                // The count drops only from 1 to 0 and never below 0.
                classContext.Aktuelles_ArtikelItem.Gesamtpreis = 0m;

                // Letztes Artikel löschen.

                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge > 0)
                {
                    classContext.Aktuelles_ArtikelItem.Gesamtmenge--;

                    Button_Artikel.TextColor = Color.Red;
                    await Button_Artikel.ScaleTo(2, 200);
                    await Button_Artikel.ScaleTo(1, 200);
                    Button_Artikel.TextColor = Color.Black;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Adds one pending booking to a direct key, with a new id, quantity 1, the key's price and
        /// the selected course. It may first ask for remarks and then for a price. Closing either
        /// popup with no result ends the method without booking anything, which also drops any
        /// remarks already chosen.
        /// </summary>
        private async void Button_Menge_Plus_Clicked(object sender, EventArgs e)
        {
            try
            {
                classBon classContext = BindingContext as classBon;

                Button Button_Artikel = (Button)sender;

                classContext.Aktuelles_ArtikelItem = (classBon.ArtikelItem)Button_Artikel.BindingContext;

                // Den Artikel in den gebuchten Artikeln hinzufügen.

                classBon.BuchungItem item = new classBon.BuchungItem();

                item.ID = Guid.NewGuid();
                item.Verkaufsmenge = 1;
                item.Verkaufspreis = classContext.Aktuelles_ArtikelItem.Preis;
                item.Gang = classContext.Gang_ID;

                // Die Bemerkungen anzeigen.

                if (classContext.Aktuelles_ArtikelItem.Bemerkung_Pflicht == true && classGemeinsameVariablen.List_Direkttasten_Global.FirstOrDefault(f => f.Guid_Artikel == classContext.Aktuelles_ArtikelItem.Artikel_ID).List_Bemerkungen.Count > 0)
                {
                    BemerkungenPopupView BemerkungenPopupView = new BemerkungenPopupView();

                    classBemerkungen obj = BemerkungenPopupView.BindingContext as classBemerkungen;

                    obj.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    obj.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;

                    await PopupNavigation.Instance.PushAsync(BemerkungenPopupView);

                    BemerkungenPopupView result = await BemerkungenPopupView.PageClosedTask;
                    // The popup page's result is awaited first and the page is removed from the
                    // popup stack afterwards, whether it was confirmed or cancelled.
                    await PopupNavigation.Instance.PopAsync();
                    if (result == null)
                    {
                        return;
                    }

                    classBemerkungen oBemerkungen = result.BindingContext as classBemerkungen;

                    // Gebuchte Bemerkungen aus der Popup-Page holen.

                    item.List_Gebuchte_Bemerkungen = new List<classBemerkung>();

                    foreach (classBemerkungen.BemerkungItem zk in oBemerkungen.List_Bemerkungen)
                    {
                        // Only remarks marked as assigned are copied to the booking. Their
                        // surcharge or discount is stored with the remark, and this method does
                        // not change the booking's price because of it.
                        if (zk.Zugeordnet == true)
                        {
                            classBemerkung classTemp = new classBemerkung();

                            classTemp.dZuschlag_Abschlag = zk.dZuschlag_Abschlag;
                            classTemp.Guid_Bemerkung = zk.Guid_Bemerkung;
                            classTemp.sBezeichnung = zk.sBezeichnung;

                            item.List_Gebuchte_Bemerkungen.Add(classTemp);
                        }
                    }
                }


                // Den Preis anzeigen.

                if (classContext.Aktuelles_ArtikelItem.Preis == 0 && classGemeinsameVariablen.Einstellungen_Global.VK0Zahlenblock == true)
                {
                    ArtikelPreisPopupView Popup = new ArtikelPreisPopupView();

                    classArtikelPreis obj = Popup.BindingContext as classArtikelPreis;

                    obj.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    obj.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;
                    obj.Verkaufsmenge = 1;
                    obj.Verkaufspreis = classContext.Aktuelles_ArtikelItem.Preis;
                    obj.Verkaufspreis1 = classContext.Aktuelles_ArtikelItem.Preis.ToString();

                    await PopupNavigation.Instance.PushAsync(Popup);

                    ArtikelPreisPopupView result = await Popup.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync();
                    if (result == null)
                    {
                        return;
                    }

                    obj = result.BindingContext as classArtikelPreis;

                    // Den Artikel in den gebuchten Artikeln hinzufügen.

                    item.Verkaufsmenge = obj.Verkaufsmenge;
                    item.Verkaufspreis = obj.Verkaufspreis;
                }

                // Die aktuelle Position hinzufügen.

                classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Add(item);

                // Die Gesamtmenge des Artikels im Button anpassen.

                classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.Gesamtmenge + item.Verkaufsmenge;

                // Den Gesamtpeis berechnen.

                classContext.Aktuelles_ArtikelItem.Gesamtpreis = 0m;
                // The total is recomputed over all bookings. For example, bookings of 1 × 3.50 and
                // 2 × 4.00 give 11.50.
                foreach (classBon.BuchungItem obj in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                {
                    classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + (obj.Verkaufsmenge * obj.Verkaufspreis);
                }

                // Den Effekt auf dem Summe-Button anzeigen, falls Buchen ausgeführt wurde.

                Button Button_Gesamtsumme = (Button)Button_Artikel.CommandParameter;
                Button_Gesamtsumme.TextColor = Color.Green;
                await Button_Gesamtsumme.ScaleTo(2, 200);
                await Button_Gesamtsumme.ScaleTo(1, 200);
                Button_Gesamtsumme.TextColor = Color.Black;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodInfo.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }
    }
}
