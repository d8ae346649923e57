/*
 * Holds data for one Tisch_ID and Gast: lists of ZahlartDTO and TischSeparierenDTO entries, the
 * chosen Zahlart as its Guid, a Summe, an address text and four bool flags. Every property with a
 * backing field announces its changes through RaisePropertyChanged; Tisch_ID, Tisch and Gast do
 * not.
 */
using WelriNia.MobileInterfaces;
using System.Collections.Generic;


namespace WelriNia.Mobile.Models
{
    public class classBezahlen: classWPFPropertyChanged
    {
        private List<TischSeparierenDTO> _List_Umbuchen;
        private List<ZahlartDTO> _List_Zahlarten;
        private System.Guid _Zahlart_Id;
        private decimal _Summe;
        private string _Rechnungsadresse;
        private bool _Quittung;
        private bool _Bewirtungsbeleg;
        private bool _Vorort;
        private bool _Ausserhaus;

        public System.Guid Tisch_ID { get; set; }
        public string Tisch { get; set; }
        public int Gast { get; set; }

        /// <summary>
        /// A List&lt;T&gt;, not an ObservableCollection, so adding to it in place raises no event;
        /// assign a new list to have the change announced.
        /// </summary>
        public List<TischSeparierenDTO> List_Umbuchen
        {
            get { return _List_Umbuchen; }
            set { _List_Umbuchen = value; RaisePropertyChanged("List_Umbuchen"); }
        }

        public List<ZahlartDTO> List_Zahlarten
        {
            get { return _List_Zahlarten; }
            set { _List_Zahlarten = value; RaisePropertyChanged("List_Zahlarten"); }
        }
        /// <summary>
        /// Only the Guid is stored, so matching it to an entry of List_Zahlarten is left to the
        /// caller.
        /// </summary>
        public System.Guid Zahlart_Id
        {
            get { return _Zahlart_Id; }
            set { _Zahlart_Id = value; RaisePropertyChanged("Zahlart_Id"); }
        }
        public decimal Summe
        {
            get { return _Summe; }
            set { _Summe = value; RaisePropertyChanged("Summe"); }
        }
        public string Rechnungsadresse
        {
            get { return _Rechnungsadresse; }
            set { _Rechnungsadresse = value; RaisePropertyChanged("Rechnungsadresse"); }
        }
        public bool Quittung
        {
            get { return _Quittung; }
            set { _Quittung = value; RaisePropertyChanged("Quittung"); }
        }
        public bool Bewirtungsbeleg
        {
            get { return _Bewirtungsbeleg; }
            set { _Bewirtungsbeleg = value; RaisePropertyChanged("Bewirtungsbeleg"); }
        }
        /// <summary>
        /// Vorort and Ausserhaus are independent flags; nothing in this class prevents both being
        /// true or both being false.
        /// </summary>
        public bool Vorort
        {
            get { return _Vorort; }
            set { _Vorort = value; RaisePropertyChanged("Vorort"); }
        }
        public bool Ausserhaus
        {
            get { return _Ausserhaus; }
            set { _Ausserhaus = value; RaisePropertyChanged("Ausserhaus"); }
        }
    }
}
