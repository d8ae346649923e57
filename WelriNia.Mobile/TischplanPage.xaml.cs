/*
 * Shows the table plans as tabs, loads each plan's tables from the server and opens the order page
 * for a tapped table. On first appearance it fills the bound classTischplan context with one plan
 * item per entry in the global plan list, each with an empty table list. Selecting a tab, or the
 * page appearing again, posts a request to the server's Get_Tische function through Get_Tische and
 * replaces that plan's table list with the answer. sTischplan_Id links the tab handler and
 * OnAppearing, holding the id of the plan whose tables were last requested. Errors go to an alert
 * titled with the class and method name.
 */
using WelriNia.Mobile.Models;
using WelriNia.MobileInterfaces;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TischplanPage : TabbedPage
    {
        /// <summary>
        /// ClassId of the last selected tab, set by TabbedPage_CurrentPageChanged; empty when that
        /// tab has no ClassId, and null before the first tab change, so OnAppearing loads no tables
        /// until then.
        /// </summary>
        string sTischplan_Id;
        /// <summary>
        /// Makes the plan list get built only on the first OnAppearing, so later appearances keep
        /// the existing collection and its loaded tables.
        /// </summary>
        bool bProgrammStart = true;

        public TischplanPage()
        {
            try
            {
                InitializeComponent();

               
            }
            catch (Exception exp)
            {
                DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", exp.Message, "OK");
            }
        }


        protected override bool OnBackButtonPressed()
        {
            //If back button pressed, just return true as we don't want to pop back to Login after moving to next page
            return true;
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();


                if (bProgrammStart)
                {
                    bProgrammStart = false;
                    // If BindingContext is not a classTischplan, classContext is null and the next
                    // line throws, which the catch reports as an alert.
                    var classContext = this.BindingContext as classTischplan;

                    // Tables are not loaded here; each plan's List_Tische starts empty and is
                    // filled by Get_Tische when its tab is shown.
                    classContext.List_Tischplan = new System.Collections.ObjectModel.ObservableCollection<classTischplan.TischplanItem>();

                    if (classGemeinsameVariablen.List_Tischplan_Global != null)
                    {
                        foreach (TischplanDTO dtoItem in classGemeinsameVariablen.List_Tischplan_Global)
                        {
                            classTischplan.TischplanItem item = new classTischplan.TischplanItem();

                            item.Id = dtoItem.Id;
                            item.sId = dtoItem.sId;
                            item.Name = dtoItem.Name;
                            item.List_Tische = new System.Collections.ObjectModel.ObservableCollection<classTischplan.TischItem>();

                            classContext.List_Tischplan.Add(item);
                        }
                    }
                }

                // Each time the page appears again, the tables of the last selected plan are
                // fetched again, so the shown data is current.
                if (!string.IsNullOrEmpty(sTischplan_Id))
                {
                    ActivityIndicator_Warte.IsVisible = true;
                    ActivityIndicator_Warte.IsRunning = true;

                    // Guid.Parse throws if the stored ClassId is not a GUID; the catch below then
                    // shows the message.
                    await Get_Tische(Guid.Parse(sTischplan_Id));

                    ActivityIndicator_Warte.IsVisible = false;
                    ActivityIndicator_Warte.IsRunning = false;
                }

                classGemeinsameVariablen.bTischSchliessen = false;

           
            }
            catch (Exception exp)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", "Fehlermeldung: " + exp.Message, "OK");
            }
        }

        async void Button_Tisch_Tapped(System.Object sender, System.EventArgs e)
        {
            try {
                
                int iAktuellerGast = 0;
                var stackLayout = (StackLayout)sender;

                classTischplan.TischItem Tisch = (classTischplan.TischItem)stackLayout.BindingContext;

                // Booking is refused only when the BonierenAlleTische setting is off and the table
                // carries an employee other than the current one; a table whose Mitarbeiter is
                // Guid.Empty is free for anyone.
                if (!classGemeinsameVariablen.Einstellungen_Global.BonierenAlleTische
                    && Tisch.Mitarbeiter != Guid.Empty 
                    && Tisch.Mitarbeiter != classGemeinsameVariablen.Mitarbeiter_ID)
                {
                    await DisplayAlert("Hinweis", "Auf diesen Tisch hat bereits ein anderer Mitarbeiter gebucht. Ein bonieren ist daher nicht möglich. Aktion wird abgebrochen. ", "OK");
                    return;
                }

 

                // With two or more guests the user picks one in a popup; with exactly one, that
                // guest is used directly, and with none, the index [0] throws and the catch shows
                // the error.
                if (Tisch.List_Gaeste.Count > 1)
                {
                    var PopupPage = new GastAuswahlPopupView();

                    var dc = (PopupPage.BindingContext as classGastAuswahl);
                    dc.Tisch = Tisch.Name;
                    dc.List_Gaeste = Tisch.List_Gaeste;

                    await PopupNavigation.Instance.PushAsync(PopupPage);

                    // Waits until the popup is closed; if it returns no page, iAktuellerGast stays
                    // 0 and BonPage is still opened with guest 0.
                    var result = await PopupPage.PageClosedTask;

                    if (result!=null)
                    {
                        dc = (result.BindingContext as classGastAuswahl);

                        if (dc != null)
                        {
                            iAktuellerGast = dc.Aktueller_Gast.GastNummer;
                        }
                    }

                    // The popup is popped only after its chosen guest has been read.
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    iAktuellerGast = Tisch.List_Gaeste[0].GastNummer;
                }

                // BonPage receives the table id and name plus the chosen guest number.
                await Navigation.PushAsync(new BonPage(Tisch.Id, Tisch.Name, iAktuellerGast));
            }
            catch (Exception exp)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", exp.Message, "OK");
            }
        }


        async void ToolbarItem_Logout_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Logout pushes LoginPage onto the stack instead of popping back to it.
                await Navigation.PushAsync(new LoginPage());
            }
            catch (Exception exp)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", exp.Message, "OK");
            }
        }

        async void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            try
            {
                if (CurrentPage.ClassId != null)
                {
                    // Tables are requested only when the tab differs from the one last loaded:
                    // moving from plan A to B loads B, and moving back to A loads A again because
                    // sTischplan_Id then holds B.
                    if (CurrentPage.ClassId != sTischplan_Id)
                    {
                        ActivityIndicator_Warte.IsVisible = true;
                        ActivityIndicator_Warte.IsRunning = true;

                        await Get_Tische(Guid.Parse(CurrentPage.ClassId));

                        ActivityIndicator_Warte.IsVisible = false;
                        ActivityIndicator_Warte.IsRunning = false;
                    }

                    // Stored after the load even if it failed, so reselecting the same tab does
                    // not retry until another tab was chosen.
                    sTischplan_Id = CurrentPage.ClassId;
                }
                else
                {
                    // A tab without ClassId clears the id, so OnAppearing skips the refresh.
                    sTischplan_Id = "";
                }
            }
            catch (Exception exp)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", exp.Message, "OK");
            }
        }


        /// <summary>
        /// Builds a request from the shared employee id, token and register id plus the plan id,
        /// and on an "ok" answer replaces the table list of the matching plan in the binding
        /// context.
        /// </summary>
        async System.Threading.Tasks.Task Get_Tische(Guid Guid_Tischplan)
        {
            try
            {
                classTischplan classContext = this.BindingContext as classTischplan;

               

                Parameter_Get_Tische parameter = new Parameter_Get_Tische();

                parameter.Mitarbeiter_Id = classGemeinsameVariablen.Mitarbeiter_ID;
                parameter.Token = classGemeinsameVariablen.Security_Token;
                parameter.Kasse_Id = classGemeinsameVariablen.Kasse_ID;
                parameter.Tischplan_Id = Guid_Tischplan;


                // The whole parameter object travels as JSON in one form-encoded field named
                // "Parameter".
                string sParameter = Newtonsoft.Json.JsonConvert.SerializeObject(parameter);

                var content = new FormUrlEncodedContent(new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, string>("Parameter",sParameter)
                });

                HttpClient httpclient = new HttpClient();

                var httpresponse = await httpclient.PostAsync(classGemeinsameVariablen.sServer_Adresse + "/funktionen/Get_Tische", content);

                // A non-success HTTP status shows its code; a successful response still needs
                // Status "ok", otherwise the server's Meldung is shown and no tables change.
                if (httpresponse.IsSuccessStatusCode == true)
                {
                    var jsonresponse = await httpresponse.Content.ReadAsStringAsync();

                    Answer_Get_Tische answer = Newtonsoft.Json.JsonConvert.DeserializeObject<Answer_Get_Tische>(jsonresponse);

                    if (answer.Status == "ok")
                    {

                        // If no plan with this id exists in the context, tischplanItem is null and
                        // the next line throws into the catch.
                        classTischplan.TischplanItem tischplanItem = classContext.List_Tischplan.FirstOrDefault(f => f.Id == Guid_Tischplan);

                        

                        // A new collection is assigned instead of clearing the old one, so tables
                        // from an earlier load are discarded.
                        tischplanItem.List_Tische = new System.Collections.ObjectModel.ObservableCollection<classTischplan.TischItem>();

                        foreach (TischDTO dtoTisch in answer.List_Tische)
                        {
                            classTischplan.TischItem item = new classTischplan.TischItem();

                            item.Hintergrundfarbe = dtoTisch.Hintergrundfarbe;
                            item.Id = dtoTisch.Id;
                            item.Letzte_Buchung = dtoTisch.Letzte_Buchung;
                            item.Name = dtoTisch.Name;
                            item.Nummer = dtoTisch.Nummer;
                            item.Saldo = dtoTisch.Saldo;
                            item.Schriftfarbe = dtoTisch.Schriftfarbe;
                            // The guest list is taken over from the DTO as is; Button_Tisch_Tapped
                            // uses it to choose the guest.
                            item.List_Gaeste = dtoTisch.List_Gaeste;
                            // The booking employee read here is what Button_Tisch_Tapped compares
                            // with the current employee.
                            item.Mitarbeiter = dtoTisch.Mitarbeiter;

                            tischplanItem.List_Tische.Add(item);
                        }
                    }
                    else
                    {
                        await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", answer.Meldung, "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", httpresponse.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception exp)
            {
                await DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", exp.Message, "OK");
            }
        }
    }
}
