/*
 * Builds the item template for article-group buttons, binding each button's text, colours and
 * image to the item's properties, styling it from page or application resources and routing clicks
 * to the page's group click handler.
 */
using System;
using System.Linq;

using Newtonsoft.Json;

using WelriNia.Mobile.Utility;
using WelriNia.MobileInterfaces;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    public partial class BonPage : TabbedPage
    {
      #region Templates

      private DataTemplate Create_ArtikelgruppeTemplate()
      {
        // The factory runs once per templated item, so each button gets its own bindings and click
        // subscription.
        return new DataTemplate(() =>
        {
          var button = new WelriNia.Mobile.Utility.CustomButtonArtikelgruppe();
          button.StyleId = "Button_Artikelgruppe";

          button.SetBinding(Button.TextProperty, "sAbweichendeBezeichnung");
          // The same font-colour property also drives the button's custom image colour.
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
        // Page resources take precedence; a key found here whose value is not a Style returns null
        // without checking application resources.
        if (Resources != null && Resources.TryGetValue(sKey, out object oValue))
          return oValue as Style;

        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(sKey, out oValue))
          return oValue as Style;

        return null;
      }

      #endregion

    }
}
