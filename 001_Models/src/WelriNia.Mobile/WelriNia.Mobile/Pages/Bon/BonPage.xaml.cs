using System;
using System.Linq;

using Newtonsoft.Json;

using WelriNia.Base;
using WelriNia.Base.Bon;
using WelriNia.Base.Katalog;

using WelriNia.Communication;

using WelriNia.Mobile.Models.Bon;
using WelriNia.Mobile.Models.Bon.MenDat;
using WelriNia.Mobile.Models.Bon.Abwicklung;
using WelriNia.Mobile.Models.Bon.Abo;
using WelriNia.Mobile.Models.Katalog;
using WelriNia.Mobile.Models.Navigation;
using WelriNia.Mobile.Models.Sonder;
using WelriNia.Mobile.Models.DependencyServices;

using WelriNia.Mobile.Utility;
using WelriNia.MobileInterfaces;
using WelriNia.MobileInterfaces.BonClasses;
using WelriNia.MobileInterfaces.CateringClasses;
using Rg.Plugins.Popup.Extensions;
using WelriNia.Mobile.Popups;
using WelriNia.Mobile.Popups.ActionPopups;
using static WelriNia.Mobile.Variable;
using static WelriNia.Mobile.Models.Navigation.Navigation;
using WelriNia.Mobile.Models.Device;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelriNia.Mobile.Models.Catering;

namespace WelriNia.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BonPage : TabbedPage
    {
      #region Templates

      private DataTemplate Create_ArtikelgruppeTemplate()
      {
        return new DataTemplate(() =>
        {
          var button = new WelriNia.Mobile.Utility.CustomButtonArtikelgruppe();
          button.StyleId = "Button_Artikelgruppe";

          button.SetBinding(Button.TextProperty, "sAbweichendeBezeichnung");
          button.SetBinding(WelriNia.Mobile.Utility.CustomButtonArtikelgruppe.CustomImageColorProperty, "sFarbe_Schrift");
          button.SetBinding(WelriNia.Mobile.Utility.CustomButtonArtikelgruppe.CustomImageProperty, "sBild");
          button.SetBinding(VisualElement.BackgroundColorProperty, "sFarbe_Hintergrund");
          button.SetBinding(Button.TextColorProperty, "sFarbe_Schrift");

          button.Style = Find_Style("Button_Artikelgruppe");
          button.Clicked += Button_Artikelgruppe_Clicked;

          return button;
        });
      }

      private Style Find_Style(string sKey)
      {
        if (Resources != null && Resources.TryGetValue(sKey, out object oValue))
          return oValue as Style;

        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(sKey, out oValue))
          return oValue as Style;

        return null;
      }

      #endregion

      #region Events

      private async void Button_Artikelgruppe_Clicked(object sender, EventArgs e)
      {
        Select_Artikelgruppe(((WelriNia.Mobile.Utility.CustomButtonArtikelgruppe)sender).Index, 1);
      }
      #endregion

    }
}
