/*
 * Holds a plain settings record persisted as XML, and a booked-article entry whose quantity
 * announces its changes.
 */
using System;
using System.Collections.Generic;

namespace WelriNia.Mobile.Models
{
    namespace classKlassen
    {
        /// <summary>
        /// Read and written with XmlSerializer by Get_Einstellungen and Save_Einstellungen, so it
        /// needs its implicit parameterless constructor and public get/set properties. Renaming a
        /// property changes its XML element name, and an older file then loads that value as the
        /// default: null, Guid.Empty or false.
        /// </summary>
        public class classEinstellungen
        {
            public string Server_Adresse { get; set; }
            public string Login { get; set; }
            public string Passwort { get; set; }
            public string Kasse_Bezeichnung { get; set; }
            public Guid Kasse_Guid{ get; set; }
            public string Mitarbeiter_Bezeichnung { get; set; }
            public Guid Mitarbeiter_Guid { get; set; }
            public bool Autologin { get; set; }
        }        
        public class GebuchteArtikel: classWPFPropertyChanged
        {
            public Guid Artikel_ID { get; set; }
            public Guid ID { get; set; }
            //***********************************UI****************************************
            public string Bezeichnung { get; set; }
            public decimal Verkaufspreis { get; set; }
            /// <summary>
            /// Only Verkaufsmenge notifies; the other members of GebuchteArtikel change silently.
            /// </summary>
            private int _Verkaufsmenge;
            public int Verkaufsmenge
            {
                get { return _Verkaufsmenge; }
                set { _Verkaufsmenge = value; RaisePropertyChanged("Verkaufsmenge"); }
            }
            public List<WelriNia.MobileInterfaces.classBemerkung> list_Gebuchte_Bemerkungen { get; set; }
        }
    }
}
