/*
 * Code-behind for a popup that edits the booked items of one article, with a classGebuchteArtikel
 * view model as BindingContext. Each row button first stores its row item in the view model's
 * Aktuelles_BuchungItem, then toggles its delete flag or opens a nested remark or price popup and
 * copies the results back. Nested popups are pushed through Rg.Plugins.Popup, awaited through
 * their PageClosedTask and popped here. The opener awaits PageClosedTask: Übernehmen completes it
 * with this page, Abbrechen with null. Each handler shows any exception as an alert titled with
 * type and method name.
 */
using System;
using System.Threading.Tasks;
using WelriNia.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GebuchteArtikelPopupView
    {
        /// <summary>
        /// Reads the current completion source on every access, so the opener's await finishes only
        /// when Button_Uebernehmen_Clicked or Button_Abbrechen_Clicked sets the result.
        /// </summary>
        public Task<GebuchteArtikelPopupView> PageClosedTask => PageClosedTaskCompletionSource.Task;
        public TaskCompletionSource<GebuchteArtikelPopupView> PageClosedTaskCompletionSource { get; set; }



        public GebuchteArtikelPopupView()
        {
            try
            {
                InitializeComponent();

                // Created after InitializeComponent, so if that call throws, the source is never
                // created and stays null.
                PageClosedTaskCompletionSource = new TaskCompletionSource<GebuchteArtikelPopupView>();
            }
            catch (Exception ex)
            {
                // The constructor cannot await, so the alert is started without waiting for it.
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                                        + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }


        protected override async void OnAppearing()
        {
            try
            {
                // The opener must set BindingContext before the page appears; with any other type,
                // as yields null and the next line throws into the catch below.
                classGebuchteArtikel classGebuchtePopup = BindingContext as classGebuchteArtikel;
                Label_Titel.Text = classGebuchtePopup.Artikel;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                                        + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }


        private void Button_Loeschen_Clicked(object sender, EventArgs e)
        {
            try
            {
                classGebuchteArtikel classGebuchtePopup = BindingContext as classGebuchteArtikel;
                Button button = (Button)sender;

                // The row template hands each button its row item as BindingContext; a different
                // type makes the cast throw. Storing it in Aktuelles_BuchungItem lets the other
                // handlers and bindings work on the same item.
                classGebuchtePopup.Aktuelles_BuchungItem = (classKlassen.GebuchteArtikel)button.BindingContext;

                // Works as a toggle: true becomes false, and any other value becomes true.
                if(classGebuchtePopup.Aktuelles_BuchungItem.Geloescht == true)
                {
                    classGebuchtePopup.Aktuelles_BuchungItem.Geloescht = false;
                }
                else
                {
                    classGebuchtePopup.Aktuelles_BuchungItem.Geloescht = true;
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                                        + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }


        private async void Button_Bemerkung_Clicked(object sender, EventArgs e)
        {
            try
            {
                classGebuchteArtikel classGebuchtePopup = BindingContext as classGebuchteArtikel;
                Button button = (Button)sender;

                classGebuchtePopup.Aktuelles_BuchungItem = (classKlassen.GebuchteArtikel)button.BindingContext;


                // The new popup supplies its own classBemerkungen view model; only the article
                // name and ID are passed in, taken from this page's view model, not from the row.
                BemerkungenPopupView bemerkungenPopupView = new BemerkungenPopupView();

                var bemerkungenPopupVM = bemerkungenPopupView.BindingContext as classBemerkungen;
                bemerkungenPopupVM.Artikel = classGebuchtePopup.Artikel;
                bemerkungenPopupVM.Artikel_ID = classGebuchtePopup.Artikel_ID;


                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(bemerkungenPopupView);

                // The child popup only completes its task; this page pops it, so the child must
                // not pop itself too.
                var result = await bemerkungenPopupView.PageClosedTask;

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                // A null result means the remark popup was cancelled, and the item keeps its
                // earlier remarks.
                if (result != null)
                {
                    var bemerkungenPopupVM_Return = result.BindingContext as classBemerkungen;

                    // Both are rebuilt from scratch, so remarks no longer marked Zugeordnet are
                    // dropped.
                    classGebuchtePopup.Aktuelles_BuchungItem.List_Gebuchte_Bemerkungen = new System.Collections.Generic.List<WelriNia.MobileInterfaces.classBemerkung>();
                    classGebuchtePopup.Aktuelles_BuchungItem.Bemerkungen = "";

                    foreach (var bemerkungItem in bemerkungenPopupVM_Return.List_Bemerkungen)
                    {
                        if (bemerkungItem.Zugeordnet == true)
                        {
                            var bemerkung = new WelriNia.MobileInterfaces.classBemerkung();
                            bemerkung.dZuschlag_Abschlag = bemerkungItem.dZuschlag_Abschlag;
                            bemerkung.Guid_Bemerkung = bemerkungItem.Guid_Bemerkung;
                            bemerkung.sBezeichnung = bemerkungItem.sBezeichnung;

                            classGebuchtePopup.Aktuelles_BuchungItem.List_Gebuchte_Bemerkungen.Add(bemerkung);
                            classGebuchtePopup.Aktuelles_BuchungItem.Bemerkungen += bemerkungItem.sBezeichnung + ", ";
                        }
                    }

                    // Example: "Extra, Scharf, " becomes "Extra, Scharf," here, and TrimEnd then
                    // gives "Extra, Scharf". Trim must come first, because the trailing space
                    // would otherwise stop TrimEnd from reaching the comma. With no assigned
                    // remarks the text stays empty.
                    classGebuchtePopup.Aktuelles_BuchungItem.Bemerkungen = classGebuchtePopup.Aktuelles_BuchungItem.Bemerkungen.Trim();
                    classGebuchtePopup.Aktuelles_BuchungItem.Bemerkungen = classGebuchtePopup.Aktuelles_BuchungItem.Bemerkungen.TrimEnd(',');
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                                        + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }


        private async void Button_Preis_Clicked(object sender, EventArgs e)
        {
            try
            {
                classGebuchteArtikel classGebuchtePopup = BindingContext as classGebuchteArtikel;
                Button button = (Button)sender;

                classGebuchtePopup.Aktuelles_BuchungItem = (classKlassen.GebuchteArtikel)button.BindingContext;


                ArtikelPreisPopupView artikelPreisPopupView = new ArtikelPreisPopupView();

                var artikelPreisPopupVM = artikelPreisPopupView.BindingContext as classArtikelPreis;
                artikelPreisPopupVM.Artikel = classGebuchtePopup.Artikel;
                artikelPreisPopupVM.Artikel_ID = classGebuchtePopup.Artikel_ID;
                artikelPreisPopupVM.Verkaufsmenge = classGebuchtePopup.Aktuelles_BuchungItem.Verkaufsmenge;
                artikelPreisPopupVM.Verkaufspreis = classGebuchtePopup.Aktuelles_BuchungItem.Verkaufspreis;
                // Also passes the price as text, formatted with the current culture by ToString.
                artikelPreisPopupVM.Verkaufspreis1 = classGebuchtePopup.Aktuelles_BuchungItem.Verkaufspreis.ToString();


                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(artikelPreisPopupView);

                // Same push, await and pop sequence as the remark popup; a null result leaves
                // quantity and price unchanged.
                var result = await artikelPreisPopupView.PageClosedTask;

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                if (result != null)
                {
                    // Quantity and price are read back from the returned page's view model, not
                    // from the one filled in before the push.
                    artikelPreisPopupVM = result.BindingContext as classArtikelPreis;
                    classGebuchtePopup.Aktuelles_BuchungItem.Verkaufsmenge = artikelPreisPopupVM.Verkaufsmenge;
                    classGebuchtePopup.Aktuelles_BuchungItem.Verkaufspreis = artikelPreisPopupVM.Verkaufspreis;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                                        + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }


        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Completes the opener's await with this page, so the opener can read the edited
                // view model. A second tap calls SetResult on a completed task, and the resulting
                // InvalidOperationException is shown by the catch.
                PageClosedTaskCompletionSource.SetResult(this);
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                                        + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }


        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Null signals cancellation, the same convention this page applies to the results
                // of its own child popups.
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                                        + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
