// Stand-in for regasm and Internet Explorer: "register" / "unregister" call the add-on's COM
// registration functions; each URL is then loaded in one window by every registered add-on.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using JalriRex;
using Microsoft.Win32;

namespace IEHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var types = typeof(BHO).Assembly.GetTypes();
            var command = args.FirstOrDefault();
            if (command == "register" || command == "unregister")
            {
                var function = command == "register" ? typeof(ComRegisterFunctionAttribute) : typeof(ComUnregisterFunctionAttribute);
                foreach (var type in types)
                    foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(m => m.IsDefined(function)))
                        method.Invoke(null, new object[] { type });
                args = args.Skip(1).ToArray();
            }
            if (args.Length == 0) return;

            var window = new Window();
            var registered = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects")?.GetSubKeyNames() ?? new string[0];
            var addOns = types.Where(t => t.IsClass && registered.Contains(t.GUID.ToString("B"), StringComparer.OrdinalIgnoreCase))
                .Select(t => (IObjectWithSite)Activator.CreateInstance(t)).ToList();
            addOns.ForEach(a => a.SetSite(window));
            foreach (var url in args)
            {
                Console.WriteLine(url);
                Console.WriteLine(window.Navigate(url));
            }
            addOns.ForEach(a => a.SetSite(null));
        }
    }
}
