/*
 * Refreshes the tabbed bon page each time it appears, choosing its work by the StyleId of the
 * selected tab. On the bon tab, a pending shared close-table flag makes the page hand its table ID
 * to the shared state and leave. Otherwise the page loads the sales, takes the guest count from
 * the first sale, and may ask for a new count in a popup. The direct-keys tab loads its keys and
 * courses, and the article-groups tab folds a shared booked sum into the bon total. Any exception
 * ends in an alert naming the type and method.
 */
using System;
using System.Linq;
using System.Reflection;

using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using WelriNia.Mobile.Models;

namespace WelriNia.Mobile
{
    public partial class BonPage : TabbedPage
    {
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            classBon _classBon = this.BindingContext as classBon;

            try
            {
                Grid_Position_Bearbeiten.IsVisible = false;

                if (CurrentPage.StyleId == "ContentPage_Bon")
                {
                    if (classGemeinsameVariablen.bTischSchliessen)
                    {
                        // The flag is cleared before leaving so the next appearance loads the bon
                        // normally instead of closing again.
                        classGemeinsameVariablen.bTischSchliessen = false;

                        classGemeinsameVariablen.Tisch_ID = _classBon.Tisch_ID;

                        // The pop is not awaited; the return right after stops the loading below
                        // from running on a page that is being removed.
                        Navigation.PopAsync();

                        return;
                    }
                    else
                    {
                        //Busyindicator
                        ActivityIndicator_Warte.IsVisible = true;
                        ActivityIndicator_Warte.IsRunning = true;

                        // The busy indicator wraps this await, so it shows only while the sales
                        // load.
                        await Get_Verkauf();

                        //Busyindicator
                        ActivityIndicator_Warte.IsRunning = false;
                        ActivityIndicator_Warte.IsVisible = false;

                        //GastAnzahl
                        var verkauf = _classBon.List_Verkauf.FirstOrDefault();

                        if (verkauf != null)
                        {
                            // If this conversion fails, the exception goes to the catch below and
                            // ends the method with an alert.
                            classGemeinsameVariablen.AnzahlGaeste = Convert.ToInt32(verkauf.GAESTE);
                        }


                        // A total of zero is taken to mean nothing is booked yet, so the guest
                        // count is asked only then.
                        if (classGemeinsameVariablen.Einstellungen_Global.ZeigeFensterEingabeGaetseAnzahl && _classBon.Summe == 0)
                        {
                            var popup = new GastAnzahlPopupView();

                            classGastAnzahl _classGastAnzahl = popup.BindingContext as classGastAnzahl;

                            _classGastAnzahl.Tisch = _classBon.Tisch;
                            _classGastAnzahl.Tisch_ID = _classBon.Tisch_ID;
                            _classGastAnzahl.Anzahl = classGemeinsameVariablen.AnzahlGaeste;

                            await PopupNavigation.Instance.PushAsync(popup);

                            // Waits until the popup closes; a null result means no count was
                            // confirmed, and the method returns with the count read from the sale
                            // unchanged.
                            GastAnzahlPopupView t = await popup.PageClosedTask;

                            await PopupNavigation.Instance.PopAsync();

                            if (t == null)
                            {
                                return;
                            }

                            var _classGastAnzahl1 = t.BindingContext as classGastAnzahl;

                            classGemeinsameVariablen.AnzahlGaeste = _classGastAnzahl1.Anzahl;

                            popup = null;
                        }
                        //GastAnzahl
                    }
                }
                else if (CurrentPage.StyleId == "ContentPage_Direkttasten")
                {
                    //Busyindicator
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;

                    // The keys load before the courses because the second call is awaited only
                    // after the first finishes.
                    await Get_Direkttasten();
                    await Get_Gaenge();

                    //Busyindicator
                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;
                }



                if (CurrentPage.StyleId == "ContentPage_Artikelgruppen")
                {
                    _classBon.Summe = _classBon.Summe + classGemeinsameVariablen.dGebuchteSumme;
                    // Resetting to zero keeps the same booked amount from being added again on the
                    // next appearance of this tab.
                    classGemeinsameVariablen.dGebuchteSumme = 0;
                }

                _classBon = null;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
