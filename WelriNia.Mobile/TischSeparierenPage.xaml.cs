/*
 * A Xamarin.Forms page that splits part of one guest's items at a table onto a separate bill. The
 * constructor puts the table, guest and starting sum into the classTischSeparieren binding
 * context. Each time the page appears, Get_Verkauf posts to the web service, and Get_Positionen
 * rebuilds the row list with nothing moved yet. The row buttons shift one unit at a time between
 * the remaining quantity (MengeVon) and the split quantity (MengeAuf), and move the price between
 * Summe_Von and Summe_Auf. Abrechnen sends the changed rows to BezahlenPage. The shared flag
 * classGemeinsameVariablen.bTischSchliessen decides whether an empty reload closes the page.
 */
using WelriNia.MobileInterfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TischSeparierenPage : ContentPage
    {
        // =================================================================
        // Erzeuge Object
        // =================================================================
        public TischSeparierenPage(Guid Tisch_ID, string Tisch, int Gast, decimal Summe_Von, List<VerkaufDTO> List_Verkauf)
        {
            // Any failure during setup shows an alert instead of crashing the page. This includes
            // a null context, which the "as" cast below yields when BindingContext is not a
            // classTischSeparieren.
            try
            {
                // Setze Titel
                this.Title = Tisch + " separieren";

                // The context is read only after InitializeComponent, which loads the page markup.
                // The cast below relies on that markup having set a classTischSeparieren as
                // BindingContext.
                InitializeComponent();

                // Hole das Context auf der XAML-Seite
                var classContext = BindingContext as Models.classTischSeparieren;

                // Gast and Tisch_ID are the keys Get_Verkauf sends to the server. Summe_Von is
                // only a starting value, because every load replaces it with the server's sum.
                classContext.Gast = Gast;
                classContext.Tisch_ID = Tisch_ID;
                classContext.Summe_Von = Summe_Von;
                classContext.Tisch = Tisch;
            }
            catch (Exception ex)
            {
                // The alert title is built by reflection from the declaring type and method name,
                // here the constructor. The call is not awaited because a constructor cannot
                // await.
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        // =================================================================
        // Back-Button behandeln
        // =================================================================
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning false tells Xamarin.Forms the back press was not handled, so the
                // default back navigation still takes place.
                base.OnBackButtonPressed();
                return false;
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        // =================================================================
        // Wird ausgefürt wenn Seite verschwindet
        // =================================================================
        protected async override void OnDisappearing()
        {
            // Only the base call runs here; the try block keeps the same alert-on-error handling
            // as the other members.
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        // =================================================================
        // Wird ausgefürt wenn Seite angezeigt wird
        // =================================================================
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // bTischSchliessen is shared through classGemeinsameVariablen. When it is set, the
                // page reloads and closes itself if the guest has no items left. Otherwise it
                // clears the flag and stays open.
                if (classGemeinsameVariablen.bTischSchliessen == true)
                {
                    // The wait indicator is shown only while the server call is awaited.
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;
                    await Get_Verkauf();
                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;

                    Models.classTischSeparieren classContext = BindingContext as Models.classTischSeparieren;
                    // Every row comes back from Get_Positionen with MengeAuf 0, so the split total
                    // must be reset to match.
                    classContext.Summe_Auf = 0;
                    // Nothing left to split means the page pops. The return skips clearing the
                    // flag, so bTischSchliessen stays true for the page below.
                    if (classContext.List_Positionen.Count == 0)
                    {
                        // Null sender and arguments are fine here because the cancel handler uses
                        // neither.
                        Button_Abbrechen_Clicked(null, null);
                        return;
                    }
                    else
                        classGemeinsameVariablen.bTischSchliessen = false;
                }
                else
                {
                    // Without the flag, the page still reloads on every appearance. Any split the
                    // user had not yet paid is discarded and replaced with the current server
                    // state.
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;
                    await Get_Verkauf();
                    ActivityIndicator_Warte.IsRunning = false;
                    ActivityIndicator_Warte.IsVisible = false;
                    (BindingContext as Models.classTischSeparieren).Summe_Auf = 0;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        // ==========================================================================================
        // Holt die Verkaufsartikel von WebDienst und zeigt sie dann auf
        // ==========================================================================================
        async Task<bool> Get_Verkauf()
        {
            // The result is true even when the server returns an error status or a non-ok answer.
            // It is false only when an exception is thrown.
            try
            {
                Models.classTischSeparieren classContext = BindingContext as Models.classTischSeparieren;

                // Employee id and token come from the shared variables, and table and guest come
                // from the page context.
                Parameter_Get_Verkauf myParameter = new Parameter_Get_Verkauf() { Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID, Token = classGemeinsameVariablen.Security_Token, Tisch_Id = classContext.Tisch_ID, Gast = classContext.Gast };
                string sMyParameter = JsonConvert.SerializeObject(myParameter);
                // The serialized JSON is sent as one form field named "Parameter" in a
                // form-url-encoded POST.
                var content = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("Parameter", sMyParameter) });
                var client = new HttpClient();
                HttpResponseMessage response = await client.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Get_Verkauf_TischSeparieren", content);

                // On a non-success HTTP status, the status code is shown and the current rows stay
                // as they were.
                if (response.IsSuccessStatusCode == true)
                {
                    string sAnswer = await response.Content.ReadAsStringAsync();
                    Answer_Get_Verkauf answerGet_Verkauf = JsonConvert.DeserializeObject<Answer_Get_Verkauf>(sAnswer);
                    // Only Status "ok" replaces the rows. Any other status shows the server's
                    // Meldung text.
                    if (answerGet_Verkauf.Status == "ok")
                    {
                        // Get_Positionen runs synchronously up to its first await, which appears
                        // only in its catch block. The row list is therefore already rebuilt
                        // before the sum below is computed.
                        Get_Positionen(answerGet_Verkauf.List_Verkauf);
                        // Summe_Von is the sum of GESAMTPREIS over all returned items. For
                        // example, items at 7.00 and 4.00 give 11.00.
                        classContext.Summe_Von = answerGet_Verkauf.List_Verkauf.Sum(s => s.GESAMTPREIS);
                    }
                    else
                        await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", answerGet_Verkauf.Meldung, "OK");
                }
                else
                    await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", response.StatusCode.ToString(), "OK");

                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        // ==========================================================================================
        // Übernimmt die Verkaufsartikel in die Positionsliste
        // ==========================================================================================
        async Task<bool> Get_Positionen(List<VerkaufDTO> List_Verkauf)
        {
            try
            {
                Models.classTischSeparieren classContext = BindingContext as Models.classTischSeparieren;
                // A fresh collection replaces the old one, so rows and quantities moved before
                // this reload are dropped.
                classContext.List_Positionen = new ObservableCollection<Models.classTischSeparieren.SeparierenItem>();

                foreach (var verkauf in List_Verkauf)
                {
                    Models.classTischSeparieren.SeparierenItem obj = new Models.classTischSeparieren.SeparierenItem();
                    obj.Artikel_ID = verkauf.ARTIKELSTAMM_ID;
                    obj.Bemerkungen = verkauf.BEMERKUNGEN;
                    obj.Bezeichnung = verkauf.BEZEICHNUNG;
                    obj.MengeVon = verkauf.MENGE;
                    obj.Preis = verkauf.PREIS;
                    obj.Verkauf_ID = verkauf.TEMPVERKAUF_ID;
                    obj.Nummer = verkauf.NUMMER;
                    // Each row starts with its full quantity in MengeVon and nothing moved to the
                    // split.
                    obj.MengeAuf = 0;

                    classContext.List_Positionen.Add(obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
                return false;
            }
        }

        // ==========================================================================================
        // Veränderung der Artikelliste Von
        // ==========================================================================================
        async void Button_Menge_Von_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Models.classTischSeparieren classContext = BindingContext as Models.classTischSeparieren;

                // The handler expects a Button inside a row whose BindingContext is that row's
                // SeparierenItem. A different sender makes the cast throw, and an alert is shown.
                Button myButton = (Button)sender;
                classContext.Aktuelles_SeparierenItem = (Models.classTischSeparieren.SeparierenItem)myButton.BindingContext;
                // A row with MengeVon 0 has nothing left to move, so the click does nothing.
                if (classContext.Aktuelles_SeparierenItem.MengeVon != 0)
                {
                    // A negative MengeVon moves one step toward zero. With MengeVon -2, MengeAuf 0
                    // and Preis 3.00, the result is MengeVon -1, MengeAuf -1, Summe_Auf lower by
                    // 3.00 and Summe_Von higher by 3.00.
                    if (classContext.Aktuelles_SeparierenItem.MengeVon < 0)
                    {
                        classContext.Aktuelles_SeparierenItem.MengeAuf = classContext.Aktuelles_SeparierenItem.MengeAuf - 1;
                        classContext.Aktuelles_SeparierenItem.MengeVon = classContext.Aktuelles_SeparierenItem.MengeVon + 1;
                        classContext.Summe_Auf = classContext.Summe_Auf - classContext.Aktuelles_SeparierenItem.Preis;
                        classContext.Summe_Von = classContext.Summe_Von + classContext.Aktuelles_SeparierenItem.Preis;
                    }
                    else
                    {
                        // One unit moves from the remaining side to the split. With MengeVon 3,
                        // MengeAuf 0 and Preis 2.50, the result is 2 and 1, Summe_Von down 2.50
                        // and Summe_Auf up 2.50. In both branches, MengeVon+MengeAuf and
                        // Summe_Von+Summe_Auf stay unchanged.
                        classContext.Aktuelles_SeparierenItem.MengeAuf = classContext.Aktuelles_SeparierenItem.MengeAuf + 1;
                        classContext.Aktuelles_SeparierenItem.MengeVon = classContext.Aktuelles_SeparierenItem.MengeVon - 1;
                        classContext.Summe_Auf = classContext.Summe_Auf + classContext.Aktuelles_SeparierenItem.Preis;
                        classContext.Summe_Von = classContext.Summe_Von - classContext.Aktuelles_SeparierenItem.Preis;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        // ==========================================================================================
        // Veränderung der Artikelliste Auf
        // ==========================================================================================
        async void Button_Menge_Auf_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Models.classTischSeparieren classContext = BindingContext as Models.classTischSeparieren;

                Button myButton = (Button)sender;
                classContext.Aktuelles_SeparierenItem = (Models.classTischSeparieren.SeparierenItem)myButton.BindingContext;
                // This mirrors the Von button and moves one unit back from the split to the
                // remaining side. A row with MengeAuf 0 is ignored.
                if (classContext.Aktuelles_SeparierenItem.MengeAuf != 0)
                {
                    // A negative split quantity moves back toward zero. With MengeAuf -1, MengeVon
                    // -1 and Preis 3.00, the result is 0 and -2, Summe_Auf up 3.00 and Summe_Von
                    // down 3.00.
                    if (classContext.Aktuelles_SeparierenItem.MengeAuf < 0)
                    {
                        classContext.Aktuelles_SeparierenItem.MengeAuf = classContext.Aktuelles_SeparierenItem.MengeAuf + 1;
                        classContext.Aktuelles_SeparierenItem.MengeVon = classContext.Aktuelles_SeparierenItem.MengeVon - 1;
                        classContext.Summe_Auf = classContext.Summe_Auf + classContext.Aktuelles_SeparierenItem.Preis;
                        classContext.Summe_Von = classContext.Summe_Von - classContext.Aktuelles_SeparierenItem.Preis;
                    }
                    else
                    {
                        // A positive split returns one unit. With MengeAuf 1, MengeVon 2 and Preis
                        // 2.50, the result is 0 and 3, Summe_Auf down 2.50 and Summe_Von up 2.50.
                        classContext.Aktuelles_SeparierenItem.MengeAuf = classContext.Aktuelles_SeparierenItem.MengeAuf - 1;
                        classContext.Aktuelles_SeparierenItem.MengeVon = classContext.Aktuelles_SeparierenItem.MengeVon + 1;
                        classContext.Summe_Auf = classContext.Summe_Auf - classContext.Aktuelles_SeparierenItem.Preis;
                        classContext.Summe_Von = classContext.Summe_Von + classContext.Aktuelles_SeparierenItem.Preis;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        // ==========================================================================================
        // Abrechnen/Rechnungsdruck auslösen
        // ==========================================================================================
        async void Button_Abrechnen_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Models.classTischSeparieren classContext = BindingContext as Models.classTischSeparieren;

                List<TischSeparierenDTO> List_Artikel = new List<TischSeparierenDTO>();

                // Only rows with something moved are sent. Each carries its item id with both the
                // remaining and the split quantity.
                foreach (Models.classTischSeparieren.SeparierenItem position in classContext.List_Positionen)
                {
                    if (position.MengeAuf != 0)
                    {
                        TischSeparierenDTO myVerkauf = new TischSeparierenDTO();
                        myVerkauf.VerkaufId = position.Verkauf_ID;
                        myVerkauf.MengeVon = position.MengeVon;
                        myVerkauf.MengeAuf = position.MengeAuf;

                        List_Artikel.Add(myVerkauf);
                    }
                }

                // If no row was changed, the click ends silently without opening the payment page.
                if (List_Artikel.Count == 0)
                    return;
                else
                    await Navigation.PushAsync(new BezahlenPage(classContext.Tisch_ID, classContext.Tisch, 99, classContext.Summe_Auf, List_Artikel));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        // ==========================================================================================
        // Abbrechen
        // ==========================================================================================
        void Button_Abbrechen_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The pop is started but not awaited. This handler also serves OnAppearing when
                // the reloaded list is empty.
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
