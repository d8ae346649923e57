/*
 * Builds the row template for a list of articles on a tabbed page. Each row is a four-column grid
 * holding a quantity button, a name button, a price button and a remark image button, with thin
 * light lines between them. The background colour, text colour, quantity, name and price all come
 * from bindings on the row's item, so the template itself holds no per-item state. Taps are routed
 * to the page's minus, plus, price and remark handlers. Styles are resolved through FindStyle,
 * which checks the page resources first and then the application resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WelriNia.Mobile.Models;
using WelriNia.Mobile.Utility;

namespace WelriNia.Mobile
{
    public partial class BonPage : TabbedPage
    {
        private DataTemplate CreateArtikelTemplate()
        {
            // The factory runs once for each cell the list creates, so every row gets its own
            // grid, buttons and handler subscriptions.
            return new DataTemplate(() =>
            {
                Color linienFarbe = Color.FromHex("#F0F0F0");

                var grid = new Grid();
                grid.SetBinding(VisualElement.BackgroundColorProperty, "Farbe_Hintergrund");
                // Column widths are 40 for quantity, star for the name, 60 for price and 40 for
                // the remark button. The name column takes whatever is left, so a 360-wide row
                // gives it 220.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 60 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });

                // This 1-high line is bottom-aligned and spans all four columns, so it forms the
                // separator under each row.
                var linieUnten = new BoxView
                {
                    BackgroundColor = linienFarbe,
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(linieUnten, 0);
                Grid.SetColumnSpan(linieUnten, 4);
                grid.Children.Add(linieUnten);

                // This vertical line sits at the right edge of the quantity column.
                var linieMenge = new BoxView
                {
                    BackgroundColor = linienFarbe,
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetColumn(linieMenge, 0);
                grid.Children.Add(linieMenge);

                // This line and the next one frame the price column on its left and right edges.
                var liniePreisLinks = new BoxView
                {
                    BackgroundColor = linienFarbe,
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(liniePreisLinks, 2);
                grid.Children.Add(liniePreisLinks);

                var liniePreisRechts = new BoxView
                {
                    BackgroundColor = linienFarbe,
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetColumn(liniePreisRechts, 2);
                grid.Children.Add(liniePreisRechts);

                var buttonMenge = new CustomButton
                {
                    StyleId = "Button_Gesamtsumme",
                    Style = FindStyle("Button_Artikel_Menge"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                buttonMenge.SetBinding(Button.TextColorProperty, "Farbe_Schrift");
                // Tapping the quantity goes to the minus handler, while tapping the name, below,
                // goes to the plus handler.
                buttonMenge.Clicked += Button_Menge_Minus_Clicked;
                Grid.SetColumn(buttonMenge, 0);
                buttonMenge.SetBinding(Button.TextProperty, "Gesamtmenge");
                buttonMenge.SetValue(CustomButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
                buttonMenge.SetValue(CustomButton.VerticalTextAlignmentProperty, TextAlignment.Center);
                grid.Children.Add(buttonMenge);

                var buttonArtikel = new CustomButton
                {
                    Style = FindStyle("Button_Artikel"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                buttonArtikel.SetBinding(Button.TextColorProperty, "Farbe_Schrift");
                Grid.SetColumn(buttonArtikel, 1);
                buttonArtikel.Clicked += Button_Menge_Plus_Clicked;
                // The path "." with buttonMenge as its source makes the command parameter the
                // quantity button object itself. This lets a handler reached from the name button
                // get at the same row's quantity button.
                buttonArtikel.SetBinding(Button.CommandParameterProperty, new Binding(".", source: buttonMenge));
                buttonArtikel.SetBinding(Button.TextProperty, "Bezeichnung");
                buttonArtikel.SetValue(CustomButton.HorizontalTextAlignmentProperty, TextAlignment.Start);
                buttonArtikel.SetValue(CustomButton.VerticalTextAlignmentProperty, TextAlignment.Center);
                grid.Children.Add(buttonArtikel);

                var buttonPreis = new CustomButton
                {
                    StyleId = "Button_Preis",
                    Style = FindStyle("Button_Artikel"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                buttonPreis.SetBinding(Button.TextColorProperty, "Farbe_Schrift");
                buttonPreis.Clicked += Button_Preis_Clicked;
                Grid.SetColumn(buttonPreis, 2);
                // The price is shown with two decimals, so 3.5 becomes "3.50". The decimal
                // separator follows the current culture.
                buttonPreis.SetBinding(Button.TextProperty, new Binding("Preis", stringFormat: "{0:F2}"));
                buttonPreis.SetValue(CustomButton.HorizontalTextAlignmentProperty, TextAlignment.End);
                buttonPreis.SetValue(CustomButton.VerticalTextAlignmentProperty, TextAlignment.Center);
                grid.Children.Add(buttonPreis);

                // This is a plain Button rather than a CustomButton, with a fixed image and no
                // data bindings.
                var buttonBemerkung = new Button
                {
                    StyleId = "Button_Bemerkung",
                    Style = FindStyle("Button_Artikel"),
                    HeightRequest = 40,
                    Image = "bemerkung_grau_32.png",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                buttonBemerkung.Clicked += Button_Bemerkung_Clicked;
                Grid.SetColumn(buttonBemerkung, 3);
                grid.Children.Add(buttonBemerkung);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Page resources are checked first, so a page-level style wins over an application style
        /// with the same key. The method returns null when the key is missing in both places or its
        /// value is not a Style, because the as-casts yield null in that case.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;

            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            // The null checks let the lookup fall through safely when there is no current
            // Application or it has no resource dictionary.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }
    }
}
