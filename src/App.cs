/*
 * Loads assemblies the runtime cannot find from DLLs embedded in this assembly's resources, and
 * caches each one by simple name so repeat requests get the same Assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PokeCrafter
{
    public partial class App
    {
        private Dictionary<string, Assembly> _myLibs = new Dictionary<string, Assembly>();

        public App()
        {
            AppDomain.CurrentDomain.AssemblyResolve += FindDLL;
        }

        private Assembly FindDLL(object sender, ResolveEventArgs args)
        {
            // Only the simple name is kept, so requests that differ only in version or culture
            // share one cache entry.
            var asmName = new AssemblyName(args.Name).Name;

            if(_myLibs.ContainsKey(asmName))
                return _myLibs[asmName];

            const string format = "PokeCrafter.Resources.{0}.dll";

            using(var s = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format(format, asmName)))
            {
                // A null return tells the runtime that this handler has no match.
                if(s == null)
                    return null;

                byte[] data = new BinaryReader(s).ReadBytes((int)s.Length);
                var newAssembly = Assembly.Load(data);
                _myLibs[asmName] = newAssembly;
                return newAssembly;
            }
        }
    }
}
