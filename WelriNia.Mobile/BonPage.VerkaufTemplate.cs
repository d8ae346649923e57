/*
 * Builds the row template for the sale items listed on the bon page, one grid per item. Row 0
 * shows quantity, description, course, unit price and total price, and row 1 shows remarks under
 * the text columns. Every label takes its text color from the item's KUECHEN_BELEG value through a
 * shared converter, so one value recolors the whole row. Styles and the converter are looked up in
 * the application resources each time a row is built.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriNia.Mobile
{
    public partial class BonPage : TabbedPage
    {
        /// <summary>
        /// Returns a template rather than a cell, so the list view can call the factory below
        /// whenever it needs a new row, with each row bound to its own item.
        /// </summary>
        private DataTemplate CreateVerkaufTemplate()
        {
            // The lambda runs once per created cell, so a missing or mistyped resource key fails
            // when the first row is built, not when the template is created.
            return new DataTemplate(() =>
            {
                ViewCell cell = new ViewCell();
                Grid grid = new Grid();

                // Fixed widths of 20, 50 and 50 units leave all remaining width to the star-sized
                // column 1, so long descriptions squeeze only that column.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                // Both rows are auto-sized, so an empty remarks row collapses to the height of an
                // empty label and long text grows the cell.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Label artikelMengeLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["Label_Bon"],
                };
                artikelMengeLabel.SetBinding(Label.TextProperty, new Binding("MENGE"));
                // The converter receives the raw KUECHEN_BELEG value and its result becomes the
                // text color; this same binding is repeated on every label so the row is colored
                // uniformly.
                artikelMengeLabel.SetBinding(Label.TextColorProperty, new Binding("KUECHEN_BELEG", BindingMode.Default, (IValueConverter)Application.Current.Resources["KuechenbelegArtikelTextColorConverter"]));
                artikelMengeLabel.SetValue(Grid.ColumnProperty, 0);
                artikelMengeLabel.SetValue(Grid.RowProperty, 0);
                grid.Children.Add(artikelMengeLabel);

                Label artikelBezeichnungLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["Label_Bon"],
                    
                };
                artikelBezeichnungLabel.SetBinding(Label.TextProperty, new Binding("BEZEICHNUNG"));
                artikelBezeichnungLabel.SetBinding(Label.TextColorProperty, new Binding("KUECHEN_BELEG", BindingMode.Default, (IValueConverter)Application.Current.Resources["KuechenbelegArtikelTextColorConverter"]));
                artikelBezeichnungLabel.SetValue(Grid.ColumnProperty, 1);
                artikelBezeichnungLabel.SetValue(Grid.RowProperty, 0);
                grid.Children.Add(artikelBezeichnungLabel);

                Label artikelGangLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["Label_Bon"],
                };
                artikelGangLabel.SetBinding(Label.TextProperty, new Binding("GANG"));
                artikelGangLabel.SetBinding(Label.TextColorProperty, new Binding("KUECHEN_BELEG", BindingMode.Default, (IValueConverter)Application.Current.Resources["KuechenbelegArtikelTextColorConverter"]));
                // The course shares column 1, row 0 with the description and is aligned to the
                // end, so it appears at the right edge of that column while the description starts
                // at the left.
                artikelGangLabel.SetValue(Grid.ColumnProperty, 1);
                artikelGangLabel.SetValue(Grid.RowProperty, 0);
                artikelGangLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
                grid.Children.Add(artikelGangLabel);

                Label artikelPreisLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["Label_Bon"],
                };
                // The F2 format gives two decimals, e.g. 3.5 becomes 3.50, using the current
                // culture's decimal separator.
                artikelPreisLabel.SetBinding(Label.TextProperty, new Binding("PREIS", stringFormat: "{0:F2}"));
                artikelPreisLabel.SetBinding(Label.TextColorProperty, new Binding("KUECHEN_BELEG", BindingMode.Default, (IValueConverter)Application.Current.Resources["KuechenbelegArtikelTextColorConverter"]));
                artikelPreisLabel.SetValue(Grid.ColumnProperty, 2);
                artikelPreisLabel.SetValue(Grid.RowProperty, 0);
                artikelPreisLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
                grid.Children.Add(artikelPreisLabel);

                Label artikelGesamtpreisLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["Label_Bon"],
                };
                artikelGesamtpreisLabel.SetBinding(Label.TextProperty, new Binding("GESAMTPREIS", stringFormat: "{0:F2}"));
                artikelGesamtpreisLabel.SetBinding(Label.TextColorProperty, new Binding("KUECHEN_BELEG", BindingMode.Default, (IValueConverter)Application.Current.Resources["KuechenbelegArtikelTextColorConverter"]));
                artikelGesamtpreisLabel.SetValue(Grid.ColumnProperty, 3);
                artikelGesamtpreisLabel.SetValue(Grid.RowProperty, 0);
                artikelGesamtpreisLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
                grid.Children.Add(artikelGesamtpreisLabel);

                // Unlike the other labels this one gets no Label_Bon style, so it keeps the
                // default label look; spanning three columns from column 1 places it under the
                // description, price and total.
                Label artikelBemerkungenLabel = new Label();
                artikelBemerkungenLabel.SetValue(Grid.ColumnProperty, 1);
                artikelBemerkungenLabel.SetValue(Grid.RowProperty, 1);
                artikelBemerkungenLabel.SetValue(Grid.ColumnSpanProperty, 3);
                artikelBemerkungenLabel.SetBinding(Label.TextProperty, new Binding("BEMERKUNGEN"));
                artikelBemerkungenLabel.SetBinding(Label.TextColorProperty, new Binding("KUECHEN_BELEG", BindingMode.Default, (IValueConverter)Application.Current.Resources["KuechenbelegArtikelTextColorConverter"]));
                grid.Children.Add(artikelBemerkungenLabel);

                // The grid is the cell's only view, and returning the cell hands it to the list
                // view that owns the template.
                cell.View = grid;

                return cell;
            });
        }
    }
}
