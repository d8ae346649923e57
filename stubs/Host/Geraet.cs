// Stand-in for the Android device (GeraeteID in the Android head): the device id comes from the
// setting WELRINIA_GERAET (an environment variable) instead of the phone's IMEI.
using System;
using WelriNia.Mobile.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(WelriNia.Host.Geraet))]

namespace WelriNia.Host
{
    public class Geraet : IMyDevice
    {
        public string Get_IMEI() => Environment.GetEnvironmentVariable("WELRINIA_GERAET") ?? "";
    }
}
