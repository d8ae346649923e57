/*
 * Supplies a device identifier string to the shared Xamarin.Forms code through the IMyDevice
 * dependency registration. Get_IMEI starts with the IMEI of slot 0 and uses the build serial if
 * that IMEI is null or empty. If the result is blank, "unknown" or "0", it uses the Android ID
 * from secure settings. An IMEI of "0" therefore goes straight to the Android ID without trying
 * the serial. If the telephony lookup throws, control moves to a shorter chain of serial and then
 * Android ID.
 */
using System;
using Android.Net;
using Android.Net.Http;
using Android.Provider;
using Android.Telephony;
using WelriNia.Mobile.Droid;
using WelriNia.Mobile.Interfaces;
using Xamarin.Forms;
using static Android.Provider.Settings;

[assembly: Xamarin.Forms.Dependency(typeof(GeraeteID))]
namespace WelriNia.Mobile.Droid
{
    public class GeraeteID : IMyDevice
    {
        public string Get_IMEI()
        {
            try
            {
                TelephonyManager mngr = (TelephonyManager)Forms.Context.GetSystemService(Android.Content.Context.TelephonyService);
                // Slot index 0 is the first SIM slot. Without the phone-state permission this call
                // throws a SecurityException, which sends control to the outer catch.
                var imei = mngr.GetImei(0);
                var deviceid = mngr.GetDeviceId(0);

                if (imei == null || imei == "")
                {
                    imei = Android.OS.Build.Serial;
                }
                // "unknown" is the value Android reports for Build.Serial when the serial can't be
                // read.
                if (string.IsNullOrWhiteSpace(imei) || imei == "unknown" || imei == "0")
                {
                    try
                    {
                        Android.Content.Context context = Android.App.Application.Context;
                        imei = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    }
                    catch(Exception ex)
                    {
                        // If reading the Android ID throws, a fixed literal is returned, so every
                        // device on this path gets the same identifier.
                        imei = "1234567890";
                    }
                }
                return imei;
            }
            catch
            {
                // Ohne Recht auf die IMEI: Seriennummer, sonst wie oben die Android-ID.
                string serial = Android.OS.Build.Serial;
                if (string.IsNullOrWhiteSpace(serial) || serial == "unknown" || serial == "0")
                {
                    // This lookup has no try block of its own, so an exception here reaches the
                    // caller.
                    serial = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }
                return serial;
            }
        }
    }
}
