/*
 * Lets the user pick quantities of the articles in one article group for a table and guest, then
 * posts them to the server in one request. The constructor stores the table, guest and group on
 * the classArtikel binding context and builds one toggle button per course. OnAppearing fills the
 * article list once from the global article cache. The plus, minus, remark and price buttons edit
 * each article's list of BuchungItem entries and keep Gesamtmenge and Gesamtpreis in step with
 * that list, opening popups for remarks, prices or the booked-entries list where needed.
 * Button_Uebernehmen_Clicked or the back button sends every entry through Set_Artikel and leaves
 * the page only after the server answers ok; Button_Abbrechen_Clicked leaves without sending.
 */
using WelriNia.Mobile.Converter;
using WelriNia.Mobile.Models;
using WelriNia.MobileInterfaces;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArtikelPage : ContentPage
    {
        public System.Windows.Input.ICommand NavigateCommand { get; private set; }

        /// <summary>
        /// Receives the article group to list, its picture name, the table and the guest number;
        /// these go onto the binding context, where Get_Artikel and Set_Artikel read them later.
        /// </summary>
        public ArtikelPage(Guid Artikelgruppe_ID, string Artikelgruppe, string Bild, Guid Tisch_ID, int Gast)
        {
            try
            {
                Title = Artikelgruppe;
                InitializeComponent();

                // The binding context is expected to be a classArtikel created by
                // InitializeComponent, which is why this read comes after that call; any other
                // context makes the cast null and the next line throws into the catch below.
                classArtikel classArtikel = BindingContext as classArtikel;
                classArtikel.Artikelgruppe_ID = Artikelgruppe_ID;
                classArtikel.Tisch_ID = Tisch_ID;
                classArtikel.Gast = Gast;

                // A null or empty picture name leaves Bild as the binding context set it; any
                // other name gets the prefix, e.g. "Kaffee" becomes "w_Kaffee".
                if (Bild != null && Bild != "")
                {
                    classArtikel.Bild = "w_" + Bild;
                }

                // Course buttons are built once here rather than in OnAppearing, so showing the
                // page again does not add a second set.
                Get_Gaenge();
            }
            catch (Exception ex)
            {
                // DisplayAlert cannot be awaited in a constructor, so construction completes while
                // the alert is still open.
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Treats the hardware back button like the Übernehmen button: entries are sent, and the
        /// page leaves only on success.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Button_Uebernehmen_Clicked is async void, so this call returns at its first
                // await and the booking and any PopAsync finish later; it never reads its sender
                // or event arguments, so null is enough here.
                Button_Uebernehmen_Clicked(null, null);

                base.OnBackButtonPressed();

                // Returning true marks the press as handled, so the platform does not pop the page
                // itself; leaving is left to the PopAsync after a successful booking.
                return true;
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        protected override async void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Runs each time the page becomes visible, but Get_Artikel fills the list only on the
        /// first call.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // The wait indicator is shown around the load; Get_Artikel catches its own
                // exceptions and returns false, so the indicator is hidden again on failure too.
                ActivityIndicator_Warte.IsVisible = true;
                ActivityIndicator_Warte.IsRunning = true;

                await Get_Artikel();

                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        #region PageModul

        /// <summary>
        /// Adds one button per course from the global course list to StackLayout_Gaenge, each
        /// carrying its GangDTO as BindingContext so Button_Gang_Clicked can tell which course was
        /// tapped; with no courses the whole strip is hidden.
        /// </summary>
        private void Get_Gaenge()
        {
            try
            {
                if (classGemeinsameVariablen.List_Gaenge_Global.Count == 0)
                {
                    StackLayout_Gaenge.IsVisible = false;
                    return;
                }

                foreach (GangDTO gang in classGemeinsameVariablen.List_Gaenge_Global)
                {
                    Button btn = new Button();
                    btn.BindingContext = gang;
                    btn.Text = gang.Name;
                    btn.Style = (Style)Application.Current.Resources["Button_Gang"];

                    btn.Clicked += Button_Gang_Clicked;

                    StackLayout_Gaenge.Children.Add(btn);
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }

        /// <summary>
        /// Toggles the selected course: tapping the active course clears Gang_ID to Guid.Empty,
        /// tapping another selects it, and at most one button ends with the active style.
        /// Button_Menge_Plus_Clicked stamps the current Gang_ID into each new entry, so the choice
        /// applies only to entries added afterwards.
        /// </summary>
        private void Button_Gang_Clicked(object sender, EventArgs e)
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;
                GangDTO gang = (sender as Button).BindingContext as GangDTO;

                // Every child is cast to Button; all are reset first so the previous highlight
                // disappears in both branches.
                foreach (Button b in StackLayout_Gaenge.Children)
                {
                    b.Style = (Style)Application.Current.Resources["Button_Gang"];
                }

                if (gang.Id == classContext.Gang_ID)
                {
                    classContext.Gang_ID = Guid.Empty;
                }
                else
                {
                    classContext.Gang_ID = gang.Id;
                    foreach (Button b in StackLayout_Gaenge.Children)
                    {
                        // gang is reused as the loop variable here; only the button whose course
                        // matches the new Gang_ID gets the active style.
                        gang = b.BindingContext as GangDTO;

                        if (gang.Id == classContext.Gang_ID)
                        {
                            b.Style = (Style)Application.Current.Resources["Button_Gang_Aktiv"];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Builds List_Artikel from the global article cache, keeping only articles whose group
        /// matches Artikelgruppe_ID, each with an empty entry list.
        /// </summary>
        private async Task<bool> Get_Artikel()
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;

                // An existing list is kept, so quantities entered before the page was covered and
                // shown again survive later OnAppearing calls.
                if (classContext.List_Artikel != null)
                {
                    return true;
                }

                classContext.List_Artikel = new System.Collections.ObjectModel.ObservableCollection<classArtikel.ArtikelItem>();

                foreach (ArtikelDTO dto in classGemeinsameVariablen.List_Artikel_Global.Where(f => f.Guid_Artikelgruppe == classContext.Artikelgruppe_ID))
                {
                    classArtikel.ArtikelItem artikel = new classArtikel.ArtikelItem();
                    artikel.Artikel_ID = dto.Guid_Artikel;
                    artikel.Bezeichnung = dto.sBezeichnung;
                    artikel.Preis = dto.dVerkaufspreis;
                    artikel.Mehrwertsteuer = dto.dMehrwertsteuer;
                    artikel.Mehrwertsteuer_Verringert = dto.dMehrwertsteuer_Verringert;
                    artikel.In_Umsatz = dto.bInUmatz;
                    artikel.Info = dto.sInfo;
                    artikel.Nummer = dto.iNummer;
                    artikel.Bemerkung_Pflicht = dto.bBemerkungPflicht;
                    // Each article starts with no entries; the button handlers derive Gesamtmenge
                    // and Gesamtpreis from this list.
                    artikel.List_Gebuchte_Artikel = new List<classArtikel.BuchungItem>();
                    classContext.List_Artikel.Add(artikel);
                }

                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        /// <summary>
        /// Takes one unit off an article. When all of its entries are alike, the last entry loses
        /// one unit; when entries differ in course, quantity, price or remarks, the booked-entries
        /// popup lets the user pick which to change. At one unit or less, all entries are cleared.
        /// </summary>
        private async void Button_Menge_Minus_Clicked(object sender, EventArgs e)
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;
                Button Button_Artikel = (Button)sender;

                // The tapped button's BindingContext is the ArtikelItem of its row; it becomes
                // Aktuelles_ArtikelItem, which Show_GebuchteArtikel also reads.
                classContext.Aktuelles_ArtikelItem = (classArtikel.ArtikelItem)Button_Artikel.BindingContext;

                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge > 1)
                {
                    // Builds the same display rows as Show_GebuchteArtikel so entries can be
                    // compared on their shown values.
                    List<classKlassen.GebuchteArtikel> liste = new List<classKlassen.GebuchteArtikel>();

                    foreach (classArtikel.BuchungItem item in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                    {
                        classKlassen.GebuchteArtikel gebuchteArtikel = new classKlassen.GebuchteArtikel();
                        gebuchteArtikel.Buchung_ID = item.ID;
                        gebuchteArtikel.Verkaufsmenge = item.Verkaufsmenge;
                        gebuchteArtikel.Verkaufspreis = item.Verkaufspreis;
                        gebuchteArtikel.Bezeichnung = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                        gebuchteArtikel.List_Gebuchte_Bemerkungen = item.List_Gebuchte_Bemerkungen;
                        
                        // Each booked course id has to be present in the global course list, since
                        // the lookup result is used without a null check.
                        if (item.Gang != Guid.Empty)
                        {
                            GangDTO gang = classGemeinsameVariablen.List_Gaenge_Global.FirstOrDefault(f => f.Id == item.Gang);
                            gebuchteArtikel.Gang_Bezeichnung = gang.Kuerzel;
                        }
                        else
                        {
                            gebuchteArtikel.Gang_Bezeichnung = "";
                        }

                        if (item.List_Gebuchte_Bemerkungen != null && item.List_Gebuchte_Bemerkungen.Count > 0)
                        {
                            foreach (classBemerkung bem in item.List_Gebuchte_Bemerkungen)
                            {
                                // Joins remark names, e.g. "ohne Eis" and "extra Zitrone" give
                                // "ohne Eis, extra Zitrone, ", which Trim and TrimEnd below reduce
                                // to "ohne Eis, extra Zitrone".
                                gebuchteArtikel.Bemerkungen = gebuchteArtikel.Bemerkungen + bem.sBezeichnung + ", ";
                            }

                            gebuchteArtikel.Bemerkungen = gebuchteArtikel.Bemerkungen.Trim();
                            gebuchteArtikel.Bemerkungen = gebuchteArtikel.Bemerkungen.TrimEnd(',');
                        }
                        else
                        {
                            gebuchteArtikel.Bemerkungen = "";
                        }

                        liste.Add(gebuchteArtikel);
                    }

                    // The comparison uses course short name, quantity, price and joined remarks
                    // only; the entry id plays no part.
                    List<classKlassen.GebuchteArtikel> liste_Vergleich = liste.Select(s => new classKlassen.GebuchteArtikel { Gang_Bezeichnung = s.Gang_Bezeichnung, Verkaufsmenge = s.Verkaufsmenge, Verkaufspreis = s.Verkaufspreis, Bemerkungen = s.Bemerkungen }).ToList();

                    // The loop body always ends in break or return, so only the first row is
                    // checked: all rows are alike exactly when the number of rows equal to the
                    // first matches the number of entries.
                    foreach (classKlassen.GebuchteArtikel item in liste_Vergleich)
                    {
                        // Example: two entries of 1 × 3.50 with no course or remarks give a count
                        // of 2 against 2, so the last entry drops to 0 and is removed; if one had
                        // a remark the count is 1, the loop breaks and the popup opens.
                        if (liste_Vergleich.Count(c => c.Gang_Bezeichnung == item.Gang_Bezeichnung && c.Verkaufsmenge == item.Verkaufsmenge && c.Verkaufspreis == item.Verkaufspreis && c.Bemerkungen == item.Bemerkungen) != liste.Count)
                        {
                            break;
                        }

                        classContext.Aktuelles_ArtikelItem.Gesamtmenge--;
                        // Only the last entry changes, and it is removed once its quantity reaches
                        // 0. Example: a single entry of 2 × 4.00 becomes 1 × 4.00, with
                        // Gesamtmenge going from 2 to 1 and Gesamtpreis becoming 4.00.
                        if (--classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Last().Verkaufsmenge == 0)
                            classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.RemoveAt(classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Count() - 1);
                        classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Sum(f => f.Verkaufsmenge * f.Verkaufspreis);

                        // The tapped minus button flashes red by growing to double size and back,
                        // 200 ms each way.
                        Button_Artikel.TextColor = Color.Red;
                        await Button_Artikel.ScaleTo(2, 200);
                        await Button_Artikel.ScaleTo(1, 200);
                        Button_Artikel.TextColor = Color.Black;

                        return;
                    }

                    // Reached only when entries differ or the entry list is empty;
                    // Show_GebuchteArtikel is async void and not awaited.
                    Show_GebuchteArtikel();
                }
                else
                {
                    // With Gesamtmenge of 1 or less all entries are dropped, so the last unit
                    // takes its remarks and entered price with it.
                    classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Clear();
                    classContext.Aktuelles_ArtikelItem.Gesamtpreis = Decimal.Zero;

                    // At 0 nothing is decremented and no animation runs, so Gesamtmenge does not
                    // go below zero here.
                    if (classContext.Aktuelles_ArtikelItem.Gesamtmenge > 0)
                    {
                        classContext.Aktuelles_ArtikelItem.Gesamtmenge--;

                        Button_Artikel.TextColor = Color.Red;
                        await Button_Artikel.ScaleTo(2, 200);
                        await Button_Artikel.ScaleTo(1, 200);
                        Button_Artikel.TextColor = Color.Black;
                    }
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Adds one entry for the tapped article with quantity 1, the catalogue price and the
        /// currently selected course. A required remark and a zero price can each open a popup
        /// first, and cancelling either one discards the entry entirely, including remarks already
        /// chosen.
        /// </summary>
        private async void Button_Menge_Plus_Clicked(object sender, EventArgs e)
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;
                Button Button_Artikel = (Button)sender;

                classContext.Aktuelles_ArtikelItem = (classArtikel.ArtikelItem)Button_Artikel.BindingContext;

                classArtikel.BuchungItem BuchungItem_Temp = new classArtikel.BuchungItem();
                BuchungItem_Temp.ID = Guid.NewGuid();
                BuchungItem_Temp.Verkaufsmenge = 1;
                BuchungItem_Temp.Verkaufspreis = classContext.Aktuelles_ArtikelItem.Preis;
                BuchungItem_Temp.Gang = classContext.Gang_ID;

                // The remarks popup opens only when the article requires a remark and its global
                // record offers at least one; the article has to exist in the global cache, since
                // the lookup result is used directly.
                if (classContext.Aktuelles_ArtikelItem.Bemerkung_Pflicht && classGemeinsameVariablen.List_Artikel_Global.FirstOrDefault(f => f.Guid_Artikel == classContext.Aktuelles_ArtikelItem.Artikel_ID).List_Bemerkungen.Count() > 0)
                {
                    BemerkungenPopupView bemerkungenPopupView = new BemerkungenPopupView();

                    classBemerkungen classContext_Bemerkungen = bemerkungenPopupView.BindingContext as classBemerkungen;
                    classContext_Bemerkungen.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    classContext_Bemerkungen.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;

                    // Pushes the popup, waits for PageClosedTask, then pops it; a null result ends
                    // the method before anything is added.
                    await PopupNavigation.Instance.PushAsync(bemerkungenPopupView, true);
                    BemerkungenPopupView result = await bemerkungenPopupView.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync(true);

                    if (result == null)
                    {
                        return;
                    }

                    classBemerkungen classContext_Bemerkungen_Result = result.BindingContext as classBemerkungen;

                    BuchungItem_Temp.List_Gebuchte_Bemerkungen = new List<classBemerkung>();

                    // Only remarks marked Zugeordnet are copied into the new entry, together with
                    // their surcharge or discount value.
                    foreach (classBemerkungen.BemerkungItem item in classContext_Bemerkungen_Result.List_Bemerkungen)
                    {
                        if (item.Zugeordnet == true)
                        {
                            classBemerkung item_Temp = new classBemerkung();
                            item_Temp.dZuschlag_Abschlag = item.dZuschlag_Abschlag;
                            item_Temp.Guid_Bemerkung = item.Guid_Bemerkung;
                            item_Temp.sBezeichnung = item.sBezeichnung;

                            BuchungItem_Temp.List_Gebuchte_Bemerkungen.Add(item_Temp);
                        }
                    }
                }

                // A zero catalogue price opens the price popup only when the VK0Zahlenblock
                // setting is on; otherwise the entry is booked at 0.
                if (classContext.Aktuelles_ArtikelItem.Preis == Decimal.Zero && classGemeinsameVariablen.Einstellungen_Global.VK0Zahlenblock)
                {
                    ArtikelPreisPopupView artikelPreisPopupView = new ArtikelPreisPopupView();

                    classArtikelPreis classContext_ArtikelPreis = artikelPreisPopupView.BindingContext as classArtikelPreis;
                    classContext_ArtikelPreis.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    classContext_ArtikelPreis.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;

                    // The popup starts at quantity 1 and the catalogue price, passed both as a
                    // decimal and as its current-culture string in Verkaufspreis1.
                    classContext_ArtikelPreis.Verkaufsmenge = 1;
                    classContext_ArtikelPreis.Verkaufspreis = classContext.Aktuelles_ArtikelItem.Preis;
                    classContext_ArtikelPreis.Verkaufspreis1 = classContext.Aktuelles_ArtikelItem.Preis.ToString();

                    await PopupNavigation.Instance.PushAsync(artikelPreisPopupView, true);
                    ArtikelPreisPopupView result = await artikelPreisPopupView.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync(true);

                    if (result == null)
                    {
                        return;
                    }

                    classArtikelPreis classContext_ArtikelPreis_Result = result.BindingContext as classArtikelPreis;

                    // The popup can change the quantity too, so one tap may add several units,
                    // e.g. 3 × 2.50.
                    BuchungItem_Temp.Verkaufsmenge = classContext_ArtikelPreis_Result.Verkaufsmenge;
                    BuchungItem_Temp.Verkaufspreis = classContext_ArtikelPreis_Result.Verkaufspreis;
                }

                classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Add(BuchungItem_Temp);

                // Gesamtmenge grows by the entry's quantity, not by one; Gesamtpreis is then
                // rebuilt from all entries, e.g. entries 1 × 3.00 and 3 × 2.50 give 10.50.
                classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.Gesamtmenge + BuchungItem_Temp.Verkaufsmenge;

                classContext.Aktuelles_ArtikelItem.Gesamtpreis = Decimal.Zero;
                foreach (classArtikel.BuchungItem item in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                {
                    classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + item.Verkaufsmenge * item.Verkaufspreis;
                }

                // The row's CommandParameter has to hold the button that shows the article total;
                // that button flashes green after each addition.
                Button Button_Gesamtsumme = (Button)Button_Artikel.CommandParameter;

                Button_Gesamtsumme.TextColor = Color.Green;
                await Button_Gesamtsumme.ScaleTo(2, 200);
                await Button_Gesamtsumme.ScaleTo(1, 200);
                Button_Gesamtsumme.TextColor = Color.Black;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Turns every entry of every article with a positive Gesamtmenge into one ArtikelDTO and
        /// posts them together to the server's Set_Artikel function. Returns true when there is
        /// nothing to send or the server answers with status ok; any other answer, HTTP error or
        /// exception shows an alert and returns false.
        /// </summary>
        private async Task<bool> Set_Artikel()
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;

                List<ArtikelDTO> l_Artikel = new List<ArtikelDTO>();

                // dGebuchteSumme is reset and rebuilt before any request is made, so it holds the
                // entered sum even when the request fails afterwards.
                classGemeinsameVariablen.dGebuchteSumme = 0;

                foreach (classArtikel.ArtikelItem item in classContext.List_Artikel)
                {
                    // Articles with Gesamtmenge of zero or less are skipped whatever their entry
                    // lists hold.
                    if (item.Gesamtmenge <= 0)
                    {
                        continue;
                    }

                    foreach (classArtikel.BuchungItem item_buchung in item.List_Gebuchte_Artikel)
                    {
                        ArtikelDTO artikel = new ArtikelDTO();
                        artikel.Guid_Artikel = item.Artikel_ID;
                        artikel.iMenge = item_buchung.Verkaufsmenge;
                        artikel.dVerkaufspreis = item_buchung.Verkaufspreis;
                        artikel.Guid_Gang = item_buchung.Gang;
                        artikel.List_Bemerkungen = item_buchung.List_Gebuchte_Bemerkungen;

                        // Tax rates and the turnover flag come from the article, not from the
                        // entry.
                        artikel.dMehrwertsteuer = item.Mehrwertsteuer;
                        artikel.dMehrwertsteuer_Verringert = item.Mehrwertsteuer_Verringert;
                        artikel.bInUmatz = item.In_Umsatz;

                        l_Artikel.Add(artikel);

                        // The sum uses quantity times entry price only, e.g. 2 × 3.50 and 1 × 4.00
                        // give 11.00; remark surcharges travel in List_Bemerkungen but are not
                        // added here.
                        classGemeinsameVariablen.dGebuchteSumme = classGemeinsameVariablen.dGebuchteSumme + artikel.iMenge * artikel.dVerkaufspreis;
                    }
                }

                // With no entries no request is sent, and true lets the caller leave the page.
                if (l_Artikel.Count == 0)
                {
                    return true;
                }

                string serialisiertesResultat = JsonConvert.SerializeObject(new Parameter_Set_Artikel
                {
                    Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID,
                    Kasse_Id = classGemeinsameVariablen.Kasse_ID,

                    Token = classGemeinsameVariablen.Security_Token,
                    List_Artikel = l_Artikel,
                    Tisch_Id = classContext.Tisch_ID,
                    Gast = classContext.Gast,
                    GastAnzahl = classGemeinsameVariablen.AnzahlGaeste
                });

                // The JSON is not sent as the request body but URL-encoded as the single form
                // field Parameter.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Parameter", serialisiertesResultat)
                });

                HttpClient httpClient = new HttpClient();
                var httpResponse = await httpClient.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Set_Artikel", formContent);

                if (httpResponse.IsSuccessStatusCode == true)
                {
                    string sAntwort = await httpResponse.Content.ReadAsStringAsync();
                    Answer_Set_Artikel answer = JsonConvert.DeserializeObject<Answer_Set_Artikel>(sAntwort);

                    // Only the exact status string ok counts as booked; any other status shows the
                    // server's Meldung and keeps the page open.
                    if (answer.Status == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", answer.Meldung, "OK");
                        return false;
                    }
                }

                // A non-success HTTP code is shown as its enum name, e.g. InternalServerError.
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", httpResponse.StatusCode.ToString(), "OK");
                return false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        /// <summary>
        /// Wraps Set_Artikel with the wait indicator; Set_Artikel catches its own exceptions, so
        /// the indicator is hidden again on failure too.
        /// </summary>
        private async Task<bool> Book_Artikel()
        {
            try
            {
                ActivityIndicator_Warte.IsVisible = true;
                ActivityIndicator_Warte.IsRunning = true;

                bool bGebucht = await Set_Artikel();

                ActivityIndicator_Warte.IsRunning = false;
                ActivityIndicator_Warte.IsVisible = false;

                return bGebucht;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        /// <summary>
        /// Leaves the page only when Book_Artikel reports success, so on failure the entered
        /// quantities stay on screen for another attempt.
        /// </summary>
        private async void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await Book_Artikel())
                    await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Leaves without calling Set_Artikel, so nothing entered on this page is sent; PopAsync is
        /// not awaited.
        /// </summary>
        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Nichts gebucht: die Bon-Seite zählt nichts hinzu.
                classGemeinsameVariablen.dGebuchteSumme = 0;
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Edits the remarks of an article's entries. With no units nothing happens; with exactly
        /// one unit the remarks popup edits entry 0 directly; with more units the booked-entries
        /// popup lets the user choose an entry.
        /// </summary>
        private async void Button_Bemerkung_Clicked(object sender, EventArgs e)
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;
                Button Button_Artikel = (Button)sender;

                classContext.Aktuelles_ArtikelItem = (classArtikel.ArtikelItem)Button_Artikel.BindingContext;

                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 0)
                {
                    return;
                }

                // Gesamtmenge of 1 is taken to mean that entry 0 exists; its previous remarks are
                // not passed to the popup and are replaced by the new selection.
                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 1)
                {
                    BemerkungenPopupView bemerkungenPopupView = new BemerkungenPopupView();

                    classBemerkungen classContext_Bemerkungen = bemerkungenPopupView.BindingContext as classBemerkungen;
                    classContext_Bemerkungen.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    classContext_Bemerkungen.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;

                    await PopupNavigation.Instance.PushAsync(bemerkungenPopupView, true);
                    BemerkungenPopupView result = await bemerkungenPopupView.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync(true);

                    // A null result leaves the entry's remarks unchanged.
                    if (result == null)
                    {
                        return;
                    }

                    classBemerkungen classContext_Bemerkungen_Result = result.BindingContext as classBemerkungen;

                    classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].List_Gebuchte_Bemerkungen = new List<classBemerkung>();

                    foreach (classBemerkungen.BemerkungItem item in classContext_Bemerkungen_Result.List_Bemerkungen)
                    {
                        if (item.Zugeordnet == true)
                        {
                            classBemerkung item_Temp = new classBemerkung();
                            item_Temp.dZuschlag_Abschlag = item.dZuschlag_Abschlag;
                            item_Temp.Guid_Bemerkung = item.Guid_Bemerkung;
                            item_Temp.sBezeichnung = item.sBezeichnung;

                            classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].List_Gebuchte_Bemerkungen.Add(item_Temp);
                        }
                    }

                        return;
                }

                Show_GebuchteArtikel();
            }
            catch (Exception ex)
            {

                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }

        }
        #endregion

        /// <summary>
        /// Shows the current article's entries in a popup, one row each with course short name,
        /// quantity, price and joined remark names, and writes the user's changes back by matching
        /// Buchung_ID. It is async void, so callers return before the popup closes.
        /// </summary>
        private async void Show_GebuchteArtikel()
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;

                List<classKlassen.GebuchteArtikel> liste = new List<classKlassen.GebuchteArtikel>();

                foreach (classArtikel.BuchungItem item in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                {
                    classKlassen.GebuchteArtikel gebuchteArtikel = new classKlassen.GebuchteArtikel();
                    gebuchteArtikel.Buchung_ID = item.ID;
                    gebuchteArtikel.Verkaufsmenge = item.Verkaufsmenge;
                    gebuchteArtikel.Verkaufspreis = item.Verkaufspreis;
                    gebuchteArtikel.Bezeichnung = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    gebuchteArtikel.List_Gebuchte_Bemerkungen = item.List_Gebuchte_Bemerkungen;

                    if (item.Gang != Guid.Empty)
                    {
                       GangDTO gang = classGemeinsameVariablen.List_Gaenge_Global.FirstOrDefault(f => f.Id == item.Gang);
                        gebuchteArtikel.Gang_Bezeichnung = gang.Kuerzel;
                    }
                    else
                    {
                        gebuchteArtikel.Gang_Bezeichnung = "";
                    }

                    if (item.List_Gebuchte_Bemerkungen != null && item.List_Gebuchte_Bemerkungen.Count > 0)
                    {
                        foreach (classBemerkung bem in item.List_Gebuchte_Bemerkungen)
                        {
                            gebuchteArtikel.Bemerkungen = gebuchteArtikel.Bemerkungen + bem.sBezeichnung + ", ";
                        }

                        gebuchteArtikel.Bemerkungen = gebuchteArtikel.Bemerkungen.Trim();
                        gebuchteArtikel.Bemerkungen = gebuchteArtikel.Bemerkungen.TrimEnd(',');
                    }
                    else
                    {
                        gebuchteArtikel.Bemerkungen = "";
                    }
                    liste.Add(gebuchteArtikel);
                }

                GebuchteArtikelPopupView gebuchteArtikelPopupView = new GebuchteArtikelPopupView();

                classGebuchteArtikel classContext_GebuchteArtikel = gebuchteArtikelPopupView.BindingContext as classGebuchteArtikel;
                classContext_GebuchteArtikel.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                classContext_GebuchteArtikel.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;
                // The popup gets its own ObservableCollection of the rows, so removing rows there
                // does not touch List_Gebuchte_Artikel; changes come back only through the loop
                // below.
                classContext_GebuchteArtikel.List_Gebuchte_Artikel =  new System.Collections.ObjectModel.ObservableCollection<classKlassen.GebuchteArtikel>(liste);

                await PopupNavigation.Instance.PushAsync(gebuchteArtikelPopupView, true);
                GebuchteArtikelPopupView result = await gebuchteArtikelPopupView.PageClosedTask;
                await PopupNavigation.Instance.PopAsync(true);

                if (result == null)
                {
                    return;
                }

                classGebuchteArtikel classContext_GebuchteArtikel_Result = result.BindingContext as classGebuchteArtikel;

                // ToList takes a snapshot of the returned rows. Rows flagged Geloescht remove
                // their entry, and the others copy remarks, quantity and price back; the course is
                // not copied back, so it cannot change here.
                foreach (classKlassen.GebuchteArtikel item in classContext_GebuchteArtikel_Result.List_Gebuchte_Artikel.ToList())
                {
                    // Entry ids come from Guid.NewGuid in Button_Menge_Plus_Clicked, so each
                    // Buchung_ID matches at most one entry.
                    classArtikel.BuchungItem buchungitem = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.FirstOrDefault(f => f.ID == item.Buchung_ID);

                    if (item.Geloescht == true)
                    {
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Remove(buchungitem);
                    }
                    else
                    {
                        buchungitem.List_Gebuchte_Bemerkungen = item.List_Gebuchte_Bemerkungen;
                        buchungitem.Verkaufsmenge = item.Verkaufsmenge;
                        buchungitem.Verkaufspreis = item.Verkaufspreis;
                    }
                }

                // Both totals are rebuilt from the remaining entries, e.g. entries 2 × 3.00 and 1
                // × 4.50 left after deleting a third give Gesamtmenge 3 and Gesamtpreis 10.50.
                classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel.Sum(f => f.Verkaufsmenge);

                classContext.Aktuelles_ArtikelItem.Gesamtpreis = Decimal.Zero;
                foreach (classArtikel.BuchungItem item in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                {
                    classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + item.Verkaufsmenge * item.Verkaufspreis;
                }
            }
            catch (Exception ex)
            {

                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Edits the price of an article's entries. With no units nothing happens; with one unit
        /// the price popup edits entry 0 directly; with more units the booked-entries popup opens
        /// instead.
        /// </summary>
        private async void Button_Preis_Clicked(object sender, EventArgs e)
        {
            try
            {
                classArtikel classContext = BindingContext as classArtikel;
                Button Button_Artikel = (Button)sender;

                classContext.Aktuelles_ArtikelItem = (classArtikel.ArtikelItem)Button_Artikel.BindingContext;

                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 0)
                {
                    return;
                }

                if (classContext.Aktuelles_ArtikelItem.Gesamtmenge == 1)
                {
                    ArtikelPreisPopupView artikelPreisPopupView = new ArtikelPreisPopupView();

                    classArtikelPreis classContext_ArtikelPreis = artikelPreisPopupView.BindingContext as classArtikelPreis;
                    classContext_ArtikelPreis.Artikel = classContext.Aktuelles_ArtikelItem.Bezeichnung;
                    classContext_ArtikelPreis.Artikel_ID = classContext.Aktuelles_ArtikelItem.Artikel_ID;

                    // The popup is prefilled with quantity 1 and the catalogue price Preis, not
                    // with the price stored in entry 0.
                    classContext_ArtikelPreis.Verkaufsmenge = 1;
                    classContext_ArtikelPreis.Verkaufspreis = classContext.Aktuelles_ArtikelItem.Preis;
                    classContext_ArtikelPreis.Verkaufspreis1 = classContext.Aktuelles_ArtikelItem.Preis.ToString();

                    await PopupNavigation.Instance.PushAsync(artikelPreisPopupView, true);
                    ArtikelPreisPopupView result = await artikelPreisPopupView.PageClosedTask;
                    await PopupNavigation.Instance.PopAsync(true);

                    // A null result skips this block and leaves the entry as it was.
                    if (result != null)
                    {
                        classArtikelPreis classContext_ArtikelPreis_Result = result.BindingContext as classArtikelPreis;

                        // The popup may also change the quantity, e.g. a result of 3 × 2.00 sets
                        // Gesamtmenge to 3 and Gesamtpreis to 6.00.
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].Verkaufsmenge = classContext_ArtikelPreis_Result.Verkaufsmenge;
                        classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].Verkaufspreis = classContext_ArtikelPreis_Result.Verkaufspreis;

                        classContext.Aktuelles_ArtikelItem.Gesamtmenge = classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel[0].Verkaufsmenge;

                        classContext.Aktuelles_ArtikelItem.Gesamtpreis = Decimal.Zero;

                        foreach (classArtikel.BuchungItem item in classContext.Aktuelles_ArtikelItem.List_Gebuchte_Artikel)
                        {
                            classContext.Aktuelles_ArtikelItem.Gesamtpreis = classContext.Aktuelles_ArtikelItem.Gesamtpreis + (item.Verkaufsmenge * item.Verkaufspreis);
                        }

                        return;
                    }
                }
                else
                {
                    Show_GebuchteArtikel();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
