// Stand-in for the Android platform: does what MainActivity does (German culture, the device, new App())
// and lets the user drive the app by typed commands, shown as numbered text lines.
using System;
using WelriNia.Host;
using WelriNia.Mobile;

using var runner = new Runner(() => new App(), Console.WriteLine);
Console.WriteLine("Befehle: tap N | type N Text | toggle N | tab N | back | show | quit");
Console.WriteLine(runner.Screen);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim() == "")
        continue;
    Console.WriteLine(runner.Execute(line));
}
