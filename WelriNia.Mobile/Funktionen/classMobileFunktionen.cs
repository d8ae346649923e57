/*
 * Loads and stores the app settings as XML text in a file named WelriNia.Mobile.ini in the local
 * application data folder, using generic XmlSerializer helpers for the string conversion in both
 * directions. Get_Einstellungen reads the file through Convert_StringZuKlasse. When no file exists
 * yet, it writes a default instance through Save_Einstellungen and Convert_KlasseZuString. Every
 * method catches its own exceptions and returns defaults, null or an empty string instead of
 * throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WelriNia.Mobile.Models.classKlassen;

namespace WelriNia.Mobile.Funktionen
{
    public class classMobileFunktionen
    { 
        /// <summary>
        /// Never throws: a missing file yields defaults that are also saved, while unreadable or
        /// unparsable content yields defaults and leaves the file untouched.
        /// </summary>
        public static classEinstellungen Get_Einstellungen()
        {
            try
            {
                string sDatei = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelriNia.Mobile.ini");
                if (!File.Exists(sDatei))
                {
                    classEinstellungen classEinstellungen = new classEinstellungen();
                    Save_Einstellungen(classEinstellungen);
                    return classEinstellungen;
                }
                else
                {
                    string sDaten = File.ReadAllText(sDatei);
                    // Convert_StringZuKlasse returns null on any deserialization failure, so the
                    // ?? fallback means callers never receive null.
                    return Convert_StringZuKlasse<classEinstellungen>(sDaten) ?? new classEinstellungen();
                }
            }
            catch (Exception)
            {
                return new classEinstellungen();
            }
        }

        /// <summary>
        /// Write errors are swallowed, so a caller can't tell whether the file was actually
        /// written.
        /// </summary>
        public static void Save_Einstellungen(classEinstellungen classEinstellungen)
        {
            try
            {
                string sDatei = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelriNia.Mobile.ini");
                string sDaten = Convert_KlasseZuString<classEinstellungen>(classEinstellungen);
                File.WriteAllText(sDatei, sDaten);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null for null input, malformed XML or a root element that doesn't match T,
        /// because each of these throws inside the try.
        /// </summary>
        public static T Convert_StringZuKlasse<T>(string sXMLDaten)  where T: class
        {
            try 
            {
                using (System.IO.StreamReader sStreamReader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(sXMLDaten))))
                {
                    XmlSerializer xSerializer = new XmlSerializer(typeof(T));
                    T objRueckgabe = (T)xSerializer.Deserialize(sStreamReader);
                    return objRueckgabe;
                }
             }
             catch (Exception)
             {
                 return null;
            }
        }

        /// <summary>
        /// Serializes by the runtime type of obj rather than T, and returns "" for a null obj or
        /// any serialization error.
        /// </summary>
        public static string Convert_KlasseZuString<T>(T obj) where T : class
        {
            try
            {
                MemoryStream xMSResult = new MemoryStream();
                // With Encoding.UTF8 the writer emits a byte order mark, so the returned string
                // starts with U+FEFF; StreamReader in Convert_StringZuKlasse detects and skips it
                // on the way back.
                using (StreamWriter xSTWriter = new StreamWriter(xMSResult, Encoding.UTF8))
                {
                    XmlSerializer xSerializer = new XmlSerializer(obj.GetType());
                    xSerializer.Serialize(xSTWriter, obj);
                }
                // Read only after the using block, because disposing the writer flushes its buffer
                // into the stream; ToArray still works on the closed MemoryStream.
                return Encoding.UTF8.GetString(xMSResult.ToArray());
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
