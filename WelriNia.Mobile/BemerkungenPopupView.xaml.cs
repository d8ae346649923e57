/*
 * Lets the user pick remarks for one article in a popup and hand the picks back to whoever opened
 * it. Each time the page appears, it rebuilds the bound classBemerkungen list from the matching
 * global article, with every entry unassigned. Tapping an entry toggles its Zugeordnet flag. An
 * entry with an empty Guid first opens a free-text popup and waits for its close task. The opener
 * awaits PageClosedTask: Uebernehmen completes it with this page, and Abbrechen completes it with
 * null.
 */
using WelriNia.Mobile.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BemerkungenPopupView : PopupPage
    {
        /// <summary>
        /// Completes once per page instance. The result is the page itself on accept, so the caller
        /// can read the chosen items from its BindingContext, or null on cancel.
        /// </summary>
        public Task<BemerkungenPopupView> PageClosedTask { get { return PageClosedTaskCompletionSource.Task; } }
        public TaskCompletionSource<BemerkungenPopupView> PageClosedTaskCompletionSource { get; set; }

        public BemerkungenPopupView()
        {
            try
            {
                InitializeComponent();

                PageClosedTaskCompletionSource = new TaskCompletionSource<BemerkungenPopupView>();
            }
            catch (Exception ex)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        protected async override void OnAppearing()
        {
            try
            {
                // The caller must set a classBemerkungen as BindingContext before the page
                // appears. Otherwise the cast yields null, the next line throws, and the catch
                // block reports it.
                classBemerkungen classContext = this.BindingContext as classBemerkungen;

                Label_Titel.Text = classContext.Artikel;

                // A fresh collection replaces the old one every time OnAppearing runs, so
                // Zugeordnet choices made earlier are lost.
                classContext.List_Bemerkungen = new System.Collections.ObjectModel.ObservableCollection<classBemerkungen.BemerkungItem>();

                // If no global article has this Artikel_ID, FirstOrDefault returns null, the loop
                // throws, and the error is shown by the catch.
                foreach (var item in classGemeinsameVariablen.List_Artikel_Global.FirstOrDefault(f => f.Guid_Artikel == classContext.Artikel_ID).List_Bemerkungen)
                {
                    classBemerkungen.BemerkungItem bemerkungItem = new classBemerkungen.BemerkungItem();
                    bemerkungItem.dZuschlag_Abschlag = item.dZuschlag_Abschlag;
                    bemerkungItem.Guid_Bemerkung = item.Guid_Bemerkung;
                    bemerkungItem.sBezeichnung = item.sBezeichnung;
                    bemerkungItem.Zugeordnet = false;

                    classContext.List_Bemerkungen.Add(bemerkungItem);
                }
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                classBemerkungen classContext = this.BindingContext as classBemerkungen;

                ListView listView = (ListView)sender;
                // The item is taken from the ListView's SelectedItem rather than from the event
                // args.
                classContext.Aktuelles_BemerkungItem = listView.SelectedItem as classBemerkungen.BemerkungItem;

                // A Guid.Empty entry is the free-text slot and needs text entered first; any other
                // entry just toggles.
                if (classContext.Aktuelles_BemerkungItem.Guid_Bemerkung == Guid.Empty)
                {
                    FreiBemerkungPopupView freiBemerkungPage = new FreiBemerkungPopupView();

                    classFreiBemerkung classFreiBemerkung = freiBemerkungPage.BindingContext as classFreiBemerkung;

                    classFreiBemerkung.Artikel = classContext.Artikel;
                    classFreiBemerkung.Artikel_ID = classContext.Artikel_ID;

                    // This page opens the free-text popup and also pops it after its close task
                    // completes.
                    await PopupNavigation.Instance.PushAsync(freiBemerkungPage, true);

                    FreiBemerkungPopupView resultFreiBemerkungPopupView = await freiBemerkungPage.PageClosedTask;

                    await PopupNavigation.Instance.PopAsync(true);

                    // A null result means the free-text popup was cancelled, so the entry stays as
                    // it was.
                    if(resultFreiBemerkungPopupView != null)
                    {
                        classFreiBemerkung = resultFreiBemerkungPopupView.BindingContext as classFreiBemerkung;

                        // Blank input changes nothing. Non-empty input toggles the entry and
                        // overwrites its text. For example, entering text on an already assigned
                        // free entry unassigns it while still replacing the text.
                        if(classFreiBemerkung.Bemerkung != null && classFreiBemerkung.Bemerkung != "")
                        {
                            if (!classContext.Aktuelles_BemerkungItem.Zugeordnet)
                                classContext.Aktuelles_BemerkungItem.Zugeordnet = true;
                            else
                                classContext.Aktuelles_BemerkungItem.Zugeordnet = false;

                            classContext.Aktuelles_BemerkungItem.sBezeichnung = classFreiBemerkung.Bemerkung;
                        }
                    }
                }
                else
                {
                    if (!classContext.Aktuelles_BemerkungItem.Zugeordnet)
                        classContext.Aktuelles_BemerkungItem.Zugeordnet = true;
                    else
                        classContext.Aktuelles_BemerkungItem.Zugeordnet = false;
                }
            }        
            catch (Exception ex)
            {
                await this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private void Button_Uebernehmen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A second SetResult on the same source throws InvalidOperationException, so any
                // later button tap only shows the error alert.
                PageClosedTaskCompletionSource.SetResult(this);
            }
            catch (Exception ex)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }

        private void Button_Abbrechen_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The null result tells the opener to ignore this page's selections.
                PageClosedTaskCompletionSource.SetResult(null);
            }
            catch (Exception ex)
            {
                this.DisplayAlert("Fehler (" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "/" + System.Reflection.MethodBase.GetCurrentMethod().Name + ")", ex.Message, "OK");
            }
        }
    }
}
