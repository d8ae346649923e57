using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using WelriNia.Mobile.Funktionen;
using WelriNia.Mobile.Interfaces;
using WelriNia.Mobile.Models;
using WelriNia.Mobile.Models.classKlassen;
using WelriNia.MobileInterfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Runs on every appearance, including return from TischplanPage, so the password is
        /// cleared and the staff list reloaded each time.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                Entry_Passwort.Text = "";

                // Ohne gespeicherte Serveradresse zuerst nach ihr fragen.

                classEinstellungen Einstellungen = classMobileFunktionen.Get_Einstellungen();

                if (string.IsNullOrEmpty(Einstellungen.Server_Adresse))
                {
                    // On cancel the dialog returns the value passed in, here an empty string.
                    Einstellungen.Server_Adresse = await Get_ServerAdresse("");

                    if (string.IsNullOrEmpty(Einstellungen.Server_Adresse))
                    {
                        // Without an address no server call can work, so nothing is loaded.
                        return;
                    }

                    classMobileFunktionen.Save_Einstellungen(Einstellungen);
                }

                // Aufruf reads the address from this shared variable, so it must be set before
                // Get_Mitarbeiter.
                classGemeinsameVariablen.sServer_Adresse = Einstellungen.Server_Adresse;

                await Get_Mitarbeiter(Einstellungen.Mitarbeiter_Guid);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private async void ToolbarItem_ServerAdresse_Clicked(object sender, EventArgs e)
        {
            try
            {
                classEinstellungen Einstellungen = classMobileFunktionen.Get_Einstellungen();

                // On cancel the current address comes back unchanged, so saving just rewrites the
                // same value.
                Einstellungen.Server_Adresse = await Get_ServerAdresse(classGemeinsameVariablen.sServer_Adresse);
                classMobileFunktionen.Save_Einstellungen(Einstellungen);

                classGemeinsameVariablen.sServer_Adresse = Einstellungen.Server_Adresse;

                // Reload the staff list from the new server and preselect the last saved staff
                // member if present.
                await Get_Mitarbeiter(Einstellungen.Mitarbeiter_Guid);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private async void Button_Anmelden_Clicked(object sender, EventArgs e)
        {
            try
            {
                classLogin classContext = BindingContext as classLogin;

                // Null when nothing is selected or the saved staff member was not in the list.
                if (classContext.Mitarbeiter == null)
                {
                    await DisplayAlert("Anmeldung", "Bitte einen Mitarbeiter auswählen.", "OK");
                    return;
                }

                // Bei falschem Passwort zeigt der Aufruf die Meldung des Servers an.

                Answer_Check_Login answer = await Aufruf<Answer_Check_Login>("Check_Login", new Parameter_Check_Login { Mitarbeiter_Id = classContext.Mitarbeiter.Id, Passwort = Entry_Passwort.Text });

                // Null means Aufruf has already shown the error.
                if (answer == null)
                {
                    return;
                }

                // Get_Stammdaten reads ID and token from these shared variables, so they must be
                // set first.
                classGemeinsameVariablen.Mitarbeiter_ID = classContext.Mitarbeiter.Id;
                classGemeinsameVariablen.Security_Token = answer.Token;

                // Settings are saved only after all master data loaded; any failure leaves the
                // previous settings in place.
                if (!await Get_Stammdaten())
                {
                    return;
                }

                // Serveradresse, Kasse und Mitarbeiter für die nächste Anmeldung merken.

                classEinstellungen Einstellungen = classMobileFunktionen.Get_Einstellungen();
                Einstellungen.Server_Adresse = classGemeinsameVariablen.sServer_Adresse;
                // Kasse_ID was set by Check_Geraet in Get_Mitarbeiter.
                Einstellungen.Kasse_Guid = classGemeinsameVariablen.Kasse_ID;
                Einstellungen.Mitarbeiter_Guid = classContext.Mitarbeiter.Id;
                Einstellungen.Mitarbeiter_Bezeichnung = classContext.Mitarbeiter.Anzeige;
                classMobileFunktionen.Save_Einstellungen(Einstellungen);

                await Navigation.PushAsync(new TischplanPage());
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler (" + MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private async Task<string> Get_ServerAdresse(string sServerAdresse)
        {
            ServerAdressePopupView Popup = new ServerAdressePopupView();

            classServerAdresse obj = Popup.BindingContext as classServerAdresse;
            obj.ServerAdresse = sServerAdresse;

            await PopupNavigation.Instance.PushAsync(Popup);

            // The popup is removed only after one of its buttons completed the task.
            ServerAdressePopupView result = await Popup.PageClosedTask;
            await PopupNavigation.Instance.PopAsync();

            // Cancel or an empty entry keeps the previous address.
            if (result == null || string.IsNullOrEmpty(obj.ServerAdresse))
            {
                return sServerAdresse;
            }

            // Aufruf appends "/funktionen/...", so surrounding blanks and all trailing slashes are
            // cut: " srv// " becomes "srv".
            return obj.ServerAdresse.Trim().TrimEnd('/');
        }

        // Das Gerät an der Kasse prüfen, dann die Mitarbeiter laden und den zuletzt angemeldeten vorauswählen.
        private async Task Get_Mitarbeiter(Guid Guid_Letzter_Mitarbeiter)
        {
            // BindingContext must be the classLogin set by the XAML.
            classLogin classContext = BindingContext as classLogin;

            // The server maps the device ID to a register; every later call needs its Kasse_ID.
            Answer_Check_Geraet answer_Geraet = await Aufruf<Answer_Check_Geraet>("Check_Geraet", new Parameter_Check_Geraet { IMEI = DependencyService.Get<IMyDevice>().Get_IMEI() });

            if (answer_Geraet == null)
            {
                return;
            }

            // Guid.Parse throws FormatException on a malformed value; the caller's catch shows it.
            classGemeinsameVariablen.Kasse_ID = Guid.Parse(answer_Geraet.Kasse);

            Answer_Get_Mitarbeiter answer_Mitarbeiter = await Aufruf<Answer_Get_Mitarbeiter>("Get_Mitarbeiter", new Parameter_Get_Mitarbeiter { Kasse_Id = classGemeinsameVariablen.Kasse_ID });

            if (answer_Mitarbeiter == null)
            {
                return;
            }

            classContext.List_Mitarbeiter = answer_Mitarbeiter.List_Mitarbeiter;
            // Null when the saved ID is not in the list, so no one is preselected.
            classContext.Mitarbeiter = classContext.List_Mitarbeiter.FirstOrDefault(f => f.Id == Guid_Letzter_Mitarbeiter);
        }

        // Die Stammdaten des angemeldeten Mitarbeiters laden.
        private async Task<bool> Get_Stammdaten()
        {
            // Read once so every call uses the same login.
            Guid Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID;
            Guid Token = classGemeinsameVariablen.Security_Token;
            Guid Kasse_Id = classGemeinsameVariablen.Kasse_ID;

            // Stops at the first failed call; lists already stored stay set.
            Answer_Get_Einstellungen answer_Einstellungen = await Aufruf<Answer_Get_Einstellungen>("Get_Einstellungen", new Parameter_Get_Einstellungen { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token, Kasse_Id = Kasse_Id });
            if (answer_Einstellungen == null) return false;
            classGemeinsameVariablen.Einstellungen_Global = answer_Einstellungen.Einstellungen;

            Answer_Get_Artikelgruppen answer_Artikelgruppen = await Aufruf<Answer_Get_Artikelgruppen>("Get_Artikelgruppen", new Parameter_Get_Artikelgruppen { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token, Kasse_Id = Kasse_Id });
            if (answer_Artikelgruppen == null) return false;
            classGemeinsameVariablen.List_Artikelgruppe_Global = answer_Artikelgruppen.List_Artikelgruppen;

            Answer_Get_Artikel answer_Artikel = await Aufruf<Answer_Get_Artikel>("Get_Artikel", new Parameter_Get_Artikel { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token, Kasse_Id = Kasse_Id });
            if (answer_Artikel == null) return false;
            classGemeinsameVariablen.List_Artikel_Global = answer_Artikel.List_Artikel;

            Answer_Get_Direkttasten answer_Direkttasten = await Aufruf<Answer_Get_Direkttasten>("Get_Direkttasten", new Parameter_Get_Direkttasten { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token, Kasse_Id = Kasse_Id });
            if (answer_Direkttasten == null) return false;
            classGemeinsameVariablen.List_Direkttasten_Global = answer_Direkttasten.List_Direkttasten;

            Answer_Get_Tischplaene answer_Tischplaene = await Aufruf<Answer_Get_Tischplaene>("Get_Tischplaene", new Parameter_Get_Tischplaene { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token, Kasse_Id = Kasse_Id });
            if (answer_Tischplaene == null) return false;
            classGemeinsameVariablen.List_Tischplan_Global = answer_Tischplaene.List_Tischplan;

            // Gänge, Zahlarten and Stornogründe are requested without Kasse_Id.
            Answer_Get_Gaenge answer_Gaenge = await Aufruf<Answer_Get_Gaenge>("Get_Gaenge", new Parameter_Get_Gaenge { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token });
            if (answer_Gaenge == null) return false;
            classGemeinsameVariablen.List_Gaenge_Global = answer_Gaenge.List_Gaenge;

            Answer_Get_Zahlarten answer_Zahlarten = await Aufruf<Answer_Get_Zahlarten>("Get_Zahlarten", new Parameter_Get_Zahlarten { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token });
            if (answer_Zahlarten == null) return false;
            classGemeinsameVariablen.List_Zahlarten_Global = answer_Zahlarten.List_Zahlarten;

            Answer_Get_Stornogruende answer_Stornogruende = await Aufruf<Answer_Get_Stornogruende>("Get_Stornogruende", new Parameter_Get_Stornogruende { Mitarbeiter_Id = Mitarbeiter_Id, Token = Token });
            if (answer_Stornogruende == null) return false;
            classGemeinsameVariablen.List_Stornogruende_Global = answer_Stornogruende.List_Stornogruende;

            return true;
        }

        // Eine Funktion des Kassenservers aufrufen; bei einem Fehler die Meldung anzeigen und null liefern.
        private async Task<T> Aufruf<T>(string sFunktion, object Parameter) where T : class
        {
            // The server expects the parameter object as JSON in the form field "Parameter".
            FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string> { { "Parameter", JsonConvert.SerializeObject(Parameter) } });

            HttpClient client = new HttpClient();

            // The address must have no trailing slash; Get_ServerAdresse ensures that.
            HttpResponseMessage response = await client.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/" + sFunktion, content);

            if (response.IsSuccessStatusCode == false)
            {
                await DisplayAlert("Fehler (" + GetType().Name + "/" + sFunktion + ")", response.StatusCode.ToString(), "OK");
                return null;
            }

            // A body that is not JSON makes Parse throw; the exception reaches the caller's catch.
            JObject answer = JObject.Parse(await response.Content.ReadAsStringAsync());

            // Any Status other than "ok", including a missing one, counts as failure and shows
            // Meldung.
            if ((string)answer["Status"] != "ok")
            {
                await DisplayAlert("Fehler (" + GetType().Name + "/" + sFunktion + ")", (string)answer["Meldung"], "OK");
                return null;
            }

            // The whole answer, including Status and Meldung, is mapped onto T.
            return answer.ToObject<T>();
        }
    }
}
