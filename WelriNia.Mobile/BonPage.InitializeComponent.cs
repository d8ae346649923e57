/*
 * Builds the three-tab order page in code. The tabs are Bon, Direkttasten and Artikelgruppen, and
 * toolbar items sit above them. Event handlers are wired here, and a new classBon becomes the
 * BindingContext, so every binding reads from it.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelriNia.MobileInterfaces;
using WelriNia.Mobile.Models;
using Rg.Plugins.Popup.Services;
using System.Threading;
using WelriNia.Mobile.Utility;
using WelriNia.Mobile.Converter;
using Newtonsoft.Json;

namespace WelriNia.Mobile
{    
    public partial class BonPage : TabbedPage
    {
		private ToolbarItem ToolbarItem_Tisch;
		/// <summary>
		/// Text binds to Summe with two decimals, so 12.5 shows as 12.50.
		/// </summary>
		private ToolbarItem ToolbarItem_Betrag;
		private ToolbarItem ToolbarItem_Gast_Wechseln;
		private ToolbarItem ToolbarItem_Tisch_Separieren;
		private ToolbarItem ToolbarItem_Naechster_Gang;
		private ContentPage ContentPage_Bon;
		private ActivityIndicator ActivityIndicator_Warte;
		/// <summary>
		/// Starts hidden in row 0 of the end grid. Only its delete button is visible by default.
		/// </summary>
		private Grid Grid_Position_Bearbeiten;
		private CustomButton Button_Rabatt;
		private CustomButton Button_Bearbeiten;
		private CustomButton Button_Loeschen;
		private ColumnDefinition ColumnDefinition_Abrechnen;
		private CustomButtonEnde Button_Abrechnen;
		private CustomButtonEnde Button_Tisch_Schliessen;
		private ContentPage ContentPage_Direkttasten;
		/// <summary>
		/// Starts empty and sits in a horizontal scroll view above Buchen and Abbrechen.
		/// </summary>
		private StackLayout StackLayout_Gaenge;
		private CustomButtonEnde Button_Buchen;
		private CustomButtonEnde Button_Abbrechen;
		private ContentPage ContentPage_Artikelgruppen;

		// Oberfläche aufbauen
		private void InitializeComponent()
		{
			// Benannte Elemente anlegen
			ToolbarItem_Tisch = new ToolbarItem();
			ToolbarItem_Betrag = new ToolbarItem();
			ToolbarItem_Gast_Wechseln = new ToolbarItem();
			ToolbarItem_Tisch_Separieren = new ToolbarItem();
			ToolbarItem_Naechster_Gang = new ToolbarItem();
			ContentPage_Bon = new ContentPage();
			ActivityIndicator_Warte = new ActivityIndicator();
			Grid_Position_Bearbeiten = new Grid();
			Button_Rabatt = new CustomButton();
			Button_Bearbeiten = new CustomButton();
			Button_Loeschen = new CustomButton();
			ColumnDefinition_Abrechnen = new ColumnDefinition();
			Button_Abrechnen = new CustomButtonEnde();
			Button_Tisch_Schliessen = new CustomButtonEnde();
			ContentPage_Direkttasten = new ContentPage();
			StackLayout_Gaenge = new StackLayout();
			Button_Buchen = new CustomButtonEnde();
			Button_Abbrechen = new CustomButtonEnde();
			ContentPage_Artikelgruppen = new ContentPage();

			// Seite
			this.CurrentPageChanged += TabbedPage_CurrentPageChanged;
			NavigationPage.SetHasBackButton(this, false);
			this.BindingContext = new classBon();
			this.Resources.Add("BackgroundValueConverter", new BackgroundValueConverter());
			this.Resources.Add("KuechenbelegArtikelTextColorConverter", new KuechenbelegArtikelTextColorConverter());

			// Toolbar
			ToolbarItem_Tisch.Order = ToolbarItemOrder.Primary;
			ToolbarItem_Tisch.Icon = "tisch_schliessen.png";
			ToolbarItem_Tisch.Clicked += ToolbarItem_Tisch_Clicked;
			this.ToolbarItems.Add(ToolbarItem_Tisch);

			ToolbarItem_Betrag.Order = ToolbarItemOrder.Primary;
			ToolbarItem_Betrag.SetBinding(MenuItem.TextProperty, new Binding("Summe", stringFormat: "{0:F2}"));
			this.ToolbarItems.Add(ToolbarItem_Betrag);

			ToolbarItem_Gast_Wechseln.Clicked += ToolbarItem_Gast_Wechseln_Clicked;
			ToolbarItem_Gast_Wechseln.Order = ToolbarItemOrder.Secondary;
			ToolbarItem_Gast_Wechseln.Icon = "bon.png";
			ToolbarItem_Gast_Wechseln.Text = "Gast wechseln";
			ToolbarItem_Gast_Wechseln.Priority = 1;
			this.ToolbarItems.Add(ToolbarItem_Gast_Wechseln);

			ToolbarItem_Tisch_Separieren.Clicked += ToolbarItem_Tisch_Separieren_Clicked;
			ToolbarItem_Tisch_Separieren.Order = ToolbarItemOrder.Secondary;
			ToolbarItem_Tisch_Separieren.Icon = "bon.png";
			ToolbarItem_Tisch_Separieren.Text = "Tisch separieren";
			ToolbarItem_Tisch_Separieren.Priority = 2;
			this.ToolbarItems.Add(ToolbarItem_Tisch_Separieren);

			ToolbarItem_Naechster_Gang.Clicked += ToolbarItem_Naechster_Gang_Clicked;
			ToolbarItem_Naechster_Gang.Order = ToolbarItemOrder.Secondary;
			ToolbarItem_Naechster_Gang.Icon = "bon.png";
			ToolbarItem_Naechster_Gang.Text = "Nächster Gang";
			ToolbarItem_Naechster_Gang.Priority = 3;
			this.ToolbarItems.Add(ToolbarItem_Naechster_Gang);

			// Seite 1: Bon
			ContentPage_Bon.Title = "Bon";
			ContentPage_Bon.StyleId = "ContentPage_Bon";
			ContentPage_Bon.Icon = "bon_schwarz.png";

			var stackLayoutBon = new StackLayout();

			ActivityIndicator_Warte.VerticalOptions = LayoutOptions.Center;
			stackLayoutBon.Children.Add(ActivityIndicator_Warte);

			var listViewVerkauf = new ListView();
			listViewVerkauf.SetBinding(ListView.ItemsSourceProperty, "List_Verkauf");
			listViewVerkauf.VerticalOptions = LayoutOptions.FillAndExpand;
			listViewVerkauf.Margin = new Thickness(10, 0);
			listViewVerkauf.SelectionMode = ListViewSelectionMode.Single;
			listViewVerkauf.ItemTapped += ListView_ItemTapped;
			listViewVerkauf.SetBinding(ListView.SelectedItemProperty, "Aktuelles_VerkaufDTO");
			listViewVerkauf.ItemTemplate = CreateVerkaufTemplate();
			stackLayoutBon.Children.Add(listViewVerkauf);

			var contentViewBonEnde = new ContentView();
			contentViewBonEnde.Style = (Style)Application.Current.Resources["ContentView_End"];

			var gridBonEnde = new Grid();
			gridBonEnde.Style = (Style)Application.Current.Resources["Grid_End"];
			gridBonEnde.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			gridBonEnde.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
			gridBonEnde.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Positionen bearbeiten
			Grid_Position_Bearbeiten.VerticalOptions = LayoutOptions.FillAndExpand;
			Grid_Position_Bearbeiten.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(Grid_Position_Bearbeiten, 0);
			Grid_Position_Bearbeiten.RowSpacing = 0;
			Grid_Position_Bearbeiten.ColumnSpacing = 0;
			Grid_Position_Bearbeiten.IsVisible = false;
			Grid_Position_Bearbeiten.BackgroundColor = Color.FromRgb(240, 240, 240);
			Grid_Position_Bearbeiten.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			Grid_Position_Bearbeiten.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			Grid_Position_Bearbeiten.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			Button_Rabatt.Style = (Style)Application.Current.Resources["Button_Position_Bearbeiten"];
			Button_Rabatt.Image = "bemerkung_32.png";
			Button_Rabatt.HorizontalOptions = LayoutOptions.FillAndExpand;
			Button_Rabatt.VerticalOptions = LayoutOptions.FillAndExpand;
			Grid.SetColumn(Button_Rabatt, 0);
			Button_Rabatt.SetValue(CustomButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
			Button_Rabatt.IsVisible = false;
			Grid_Position_Bearbeiten.Children.Add(Button_Rabatt);

			Button_Bearbeiten.Style = (Style)Application.Current.Resources["Button_Position_Bearbeiten"];
			Button_Bearbeiten.Image = "bearbeiten_32.png";
			Button_Bearbeiten.HorizontalOptions = LayoutOptions.FillAndExpand;
			Button_Bearbeiten.VerticalOptions = LayoutOptions.FillAndExpand;
			Grid.SetColumn(Button_Bearbeiten, 1);
			Button_Bearbeiten.SetValue(CustomButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
			Button_Bearbeiten.Clicked += Button_Bearbeiten_Clicked;
			Button_Bearbeiten.IsVisible = false;
			Grid_Position_Bearbeiten.Children.Add(Button_Bearbeiten);

			Button_Loeschen.Style = (Style)Application.Current.Resources["Button_Position_Bearbeiten"];
			Button_Loeschen.Image = "loeschen_32.png";
			Button_Loeschen.HorizontalOptions = LayoutOptions.FillAndExpand;
			Button_Loeschen.VerticalOptions = LayoutOptions.FillAndExpand;
			Grid.SetColumn(Button_Loeschen, 2);
			Button_Loeschen.SetValue(CustomButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
			Button_Loeschen.Clicked += Button_Loeschen_Clicked;
			Grid_Position_Bearbeiten.Children.Add(Button_Loeschen);

			gridBonEnde.Children.Add(Grid_Position_Bearbeiten);

			// Gesamtsumme
			var stackLayoutSumme = new StackLayout();
			stackLayoutSumme.Orientation = StackOrientation.Horizontal;
			stackLayoutSumme.VerticalOptions = LayoutOptions.FillAndExpand;
			stackLayoutSumme.HorizontalOptions = LayoutOptions.FillAndExpand;
			stackLayoutSumme.Padding = new Thickness(10, 0);
			stackLayoutSumme.BackgroundColor = Color.LightGray;
			stackLayoutSumme.HeightRequest = 40;
			Grid.SetRow(stackLayoutSumme, 1);

			var labelGesamtsumme = new Label();
			labelGesamtsumme.FontAttributes = FontAttributes.Bold;
			labelGesamtsumme.Text = "Gesamtsumme";
			labelGesamtsumme.HorizontalOptions = LayoutOptions.Start;
			labelGesamtsumme.VerticalOptions = LayoutOptions.Center;
			stackLayoutSumme.Children.Add(labelGesamtsumme);

			var labelSumme = new Label();
			labelSumme.FontAttributes = FontAttributes.Bold;
			labelSumme.SetBinding(Label.TextProperty, new Binding("Summe", stringFormat: "{0:F2}"));
			labelSumme.HorizontalOptions = LayoutOptions.EndAndExpand;
			labelSumme.VerticalOptions = LayoutOptions.Center;
			stackLayoutSumme.Children.Add(labelSumme);

			gridBonEnde.Children.Add(stackLayoutSumme);

			// Abrechnen und Tisch schließen
			var gridBonFunktionen = new Grid();
			gridBonFunktionen.VerticalOptions = LayoutOptions.FillAndExpand;
			gridBonFunktionen.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(gridBonFunktionen, 2);
			gridBonFunktionen.Margin = new Thickness(0);
			gridBonFunktionen.Padding = new Thickness(0);
			gridBonFunktionen.RowSpacing = 0;
			gridBonFunktionen.ColumnSpacing = 0;
			ColumnDefinition_Abrechnen.Width = new GridLength(1, GridUnitType.Star);
			gridBonFunktionen.ColumnDefinitions.Add(ColumnDefinition_Abrechnen);
			gridBonFunktionen.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			Button_Abrechnen.SetValue(CustomButtonEnde.CustomImageProperty, "abrechnen_32.png");
			Button_Abrechnen.SetValue(CustomButtonEnde.InnenAbstandProperty, new Thickness(10, 5));
			Grid.SetColumn(Button_Abrechnen, 0);
			Button_Abrechnen.Text = "Rechnung";
			Button_Abrechnen.Style = (Style)Application.Current.Resources["Button_Bon_Funktion"];
			Button_Abrechnen.Clicked += Button_Abrechnen_Clicked;
			gridBonFunktionen.Children.Add(Button_Abrechnen);

			Button_Tisch_Schliessen.SetValue(CustomButtonEnde.CustomImageProperty, "tisch_schliessen_32.png");
			Button_Tisch_Schliessen.SetValue(CustomButtonEnde.InnenAbstandProperty, new Thickness(10, 5));
			Button_Tisch_Schliessen.Text = "Tisch schließen";
			Grid.SetColumn(Button_Tisch_Schliessen, 1);
			Button_Tisch_Schliessen.Style = (Style)Application.Current.Resources["Button_Bon_Funktion"];
			Button_Tisch_Schliessen.Clicked += Button_Tisch_Schliessen_Clicked;
			gridBonFunktionen.Children.Add(Button_Tisch_Schliessen);

			gridBonEnde.Children.Add(gridBonFunktionen);
			contentViewBonEnde.Content = gridBonEnde;
			stackLayoutBon.Children.Add(contentViewBonEnde);
			ContentPage_Bon.Content = stackLayoutBon;
			this.Children.Add(ContentPage_Bon);

			// Seite 2: Direkttasten
			ContentPage_Direkttasten.Title = "Direkttasten";
			ContentPage_Direkttasten.StyleId = "ContentPage_Direkttasten";
			ContentPage_Direkttasten.Icon = "favoriten_schwarz.png";

			var stackLayoutDirekttasten = new StackLayout();

			var listViewDirekttasten = new ListView();
			listViewDirekttasten.SetBinding(ListView.ItemsSourceProperty, "List_Direkttasten");
			listViewDirekttasten.VerticalOptions = LayoutOptions.FillAndExpand;
			listViewDirekttasten.Margin = new Thickness(0, 0);
			listViewDirekttasten.HasUnevenRows = true;
			listViewDirekttasten.ItemTemplate = CreateArtikelTemplate();
			stackLayoutDirekttasten.Children.Add(listViewDirekttasten);

			var contentViewDirekttastenEnde = new ContentView();
			contentViewDirekttastenEnde.Style = (Style)Application.Current.Resources["ContentView_End"];

			var gridDirekttastenEnde = new Grid();
			gridDirekttastenEnde.Style = (Style)Application.Current.Resources["Grid_End"];
			gridDirekttastenEnde.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			gridDirekttastenEnde.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			gridDirekttastenEnde.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			gridDirekttastenEnde.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
			gridDirekttastenEnde.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Gänge
			var scrollViewGaenge = new ScrollView();
			scrollViewGaenge.Orientation = ScrollOrientation.Horizontal;
			scrollViewGaenge.VerticalOptions = LayoutOptions.FillAndExpand;
			scrollViewGaenge.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(scrollViewGaenge, 0);
			Grid.SetColumnSpan(scrollViewGaenge, 2);
			scrollViewGaenge.HeightRequest = 40;

			StackLayout_Gaenge.Orientation = StackOrientation.Horizontal;
			StackLayout_Gaenge.VerticalOptions = LayoutOptions.FillAndExpand;
			StackLayout_Gaenge.HorizontalOptions = LayoutOptions.FillAndExpand;
			scrollViewGaenge.Content = StackLayout_Gaenge;
			gridDirekttastenEnde.Children.Add(scrollViewGaenge);

			Button_Buchen.SetValue(CustomButtonEnde.InnenAbstandProperty, new Thickness(10, 5));
			Grid.SetColumn(Button_Buchen, 0);
			Button_Buchen.SetValue(CustomButtonEnde.CustomImageProperty, "uebernehmen_32.png");
			Button_Buchen.Text = "Buchen";
			Button_Buchen.Style = (Style)Application.Current.Resources["Button_Bon_Funktion"];
			Button_Buchen.Clicked += Button_Buchen_Clicked;
			Grid.SetRow(Button_Buchen, 2);
			gridDirekttastenEnde.Children.Add(Button_Buchen);

			Button_Abbrechen.SetValue(CustomButtonEnde.InnenAbstandProperty, new Thickness(10, 5));
			Grid.SetColumn(Button_Abbrechen, 1);
			Button_Abbrechen.SetValue(CustomButtonEnde.CustomImageProperty, "abbrechen_32.png");
			Button_Abbrechen.Text = "Abbrechen";
			Button_Abbrechen.Style = (Style)Application.Current.Resources["Button_Bon_Funktion"];
			Button_Abbrechen.Clicked += Button_Abbrechen_Clicked;
			Grid.SetRow(Button_Abbrechen, 2);
			gridDirekttastenEnde.Children.Add(Button_Abbrechen);

			contentViewDirekttastenEnde.Content = gridDirekttastenEnde;
			stackLayoutDirekttasten.Children.Add(contentViewDirekttastenEnde);
			ContentPage_Direkttasten.Content = stackLayoutDirekttasten;
			this.Children.Add(ContentPage_Direkttasten);

			// Seite 3: Artikelgruppen
			ContentPage_Artikelgruppen.Title = "Artikelgruppen";
			ContentPage_Artikelgruppen.StyleId = "ContentPage_Artikelgruppen";
			ContentPage_Artikelgruppen.Icon = "artikelgruppen_schwarz.png";

			var scrollViewArtikelgruppen = new ScrollView();
			var stackLayoutArtikelgruppen = new StackLayout();

			var itemsControlArtikelgruppen = new ItemsControl();
			itemsControlArtikelgruppen.SetBinding(ItemsControl.ItemsSourceProperty, "List_Artikelgruppen");
			var flexLayoutArtikelgruppen = new FlexLayout();
			flexLayoutArtikelgruppen.Wrap = FlexWrap.Wrap;
			flexLayoutArtikelgruppen.JustifyContent = FlexJustify.Start;
			itemsControlArtikelgruppen.SetValue(ItemsControl.ItemsPanelProperty, flexLayoutArtikelgruppen);
			itemsControlArtikelgruppen.SetValue(ItemsControl.ItemTemplateProperty, Create_ArtikelgruppeTemplate());
			stackLayoutArtikelgruppen.Children.Add(itemsControlArtikelgruppen);

			scrollViewArtikelgruppen.Content = stackLayoutArtikelgruppen;
			ContentPage_Artikelgruppen.Content = scrollViewArtikelgruppen;
			this.Children.Add(ContentPage_Artikelgruppen);
		}
    }
}
