/*
 * Resolves assemblies the runtime fails to find by loading them from deflate-compressed manifest
 * resources of the executing assembly. Attach subscribes ResolveAssembly to the current
 * AppDomain's AssemblyResolve event once. The handler then tries, in order, a cache of names that
 * already failed, assemblies already loaded with the same simple name and culture, and the
 * embedded resource tables, whose keys are lowercase simple names. When an embedded symbol file
 * exists, it is loaded along with the assembly. A name that fails is cached, so later requests for
 * it return null at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;

namespace Costura
{
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [CompilerGenerated]
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Lock object for nullCache, which the handler holds only around cache reads and writes,
        /// never while loading.
        /// </summary>
        private static object nullCacheLock;
        /// <summary>
        /// Holds full requested names, as given in ResolveEventArgs.Name, whose resolution failed;
        /// only the presence of a key matters.
        /// </summary>
        private static Dictionary<string, bool> nullCache;
        /// <summary>
        /// Maps lowercase simple names, with an optional culture prefix, to resource names, and
        /// symbolNames does the same for symbol files.
        /// </summary>
        private static Dictionary<string, string> assemblyNames;
        private static Dictionary<string, string> symbolNames;
        /// <summary>
        /// Stays 0 until Attach runs, then becomes 1.
        /// </summary>
        private static int isAttached;

        static AssemblyLoader()
        {
            AssemblyLoader.nullCacheLock = new object();
            AssemblyLoader.nullCache = new Dictionary<string, bool>();
            AssemblyLoader.assemblyNames = new Dictionary<string, string>();
            AssemblyLoader.symbolNames = new Dictionary<string, string>();
            // Five assemblies are listed, four of them with symbol files, and
            // system.windows.interactivity has none.
            AssemblyLoader.assemblyNames.Add("controlzex", "costura.controlzex.dll.compressed");
            AssemblyLoader.symbolNames.Add("controlzex", "costura.controlzex.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("mahapps.metro", "costura.mahapps.metro.dll.compressed");
            AssemblyLoader.symbolNames.Add("mahapps.metro", "costura.mahapps.metro.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("materialdesigncolors", "costura.materialdesigncolors.dll.compressed");
            AssemblyLoader.symbolNames.Add("materialdesigncolors", "costura.materialdesigncolors.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("materialdesignthemes.wpf", "costura.materialdesignthemes.wpf.dll.compressed");
            AssemblyLoader.symbolNames.Add("materialdesignthemes.wpf", "costura.materialdesignthemes.wpf.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("system.windows.interactivity", "costura.system.windows.interactivity.dll.compressed");
        }

        private static string CultureToString(CultureInfo culture)
        {
            // A null culture counts as the empty neutral name, so it matches an assembly whose
            // culture name is empty.
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length; i++)
            {
                Assembly assembly = assemblies[i];
                AssemblyName name2 = assembly.GetName();
                // Version and public key are ignored, so any loaded assembly with the same simple
                // name and culture satisfies the request.
                if (string.Equals(name2.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(AssemblyLoader.CultureToString(name2.CultureInfo), AssemblyLoader.CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }
            return null;
        }

        private static void CopyTo(Stream source, Stream destination)
        {
            // Copies in 81920-byte chunks until Read returns 0 at the end of the stream.
            byte[] array = new byte[81920];
            int count;
            while ((count = source.Read(array, 0, array.Length)) != 0)
            {
                destination.Write(array, 0, count);
            }
        }

        private static Stream LoadStream(string fullName)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Resources ending in .compressed are inflated entirely into memory. The resource and
            // deflate streams are disposed on return, while the caller owns the returned
            // MemoryStream.
            if (fullName.EndsWith(".compressed"))
            {
                using (Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(fullName))
                using (DeflateStream deflateStream = new DeflateStream(manifestResourceStream, CompressionMode.Decompress))
                {
                    MemoryStream memoryStream = new MemoryStream();
                    AssemblyLoader.CopyTo(deflateStream, memoryStream);
                    // Rewinds the stream so ReadStream starts from the first byte.
                    memoryStream.Position = 0L;
                    return memoryStream;
                }
            }
            // Other names return the raw resource stream, or null when no such resource exists.
            return executingAssembly.GetManifestResourceStream(fullName);
        }

        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string fullName;
            // A name missing from the table gives null, which the callers treat as not embedded.
            if (resourceNames.TryGetValue(name, out fullName))
            {
                return AssemblyLoader.LoadStream(fullName);
            }
            return null;
        }

        private static byte[] ReadStream(Stream stream)
        {
            // The buffer is sized from Length, so the stream must be seekable, as the MemoryStream
            // above is, and it is filled with a single Read call.
            byte[] array = new byte[stream.Length];
            stream.Read(array, 0, array.Length);
            return array;
        }

        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            string text = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                // Satellite requests are looked up as culture plus name. A request for
                // mahapps.metro with culture de uses the key "de.mahapps.metro", which the tables
                // do not hold, so it gives null.
                text = requestedAssemblyName.CultureInfo.Name + "." + text;
            }
            byte[] rawAssembly;
            using (Stream stream = AssemblyLoader.LoadStream(assemblyNames, text))
            {
                if (stream == null)
                {
                    return null;
                }
                rawAssembly = AssemblyLoader.ReadStream(stream);
            }
            using (Stream stream2 = AssemblyLoader.LoadStream(symbolNames, text))
            {
                if (stream2 != null)
                {
                    byte[] rawSymbolStore = AssemblyLoader.ReadStream(stream2);
                    // Symbols are optional, and when present they are loaded together with the
                    // assembly bytes.
                    return Assembly.Load(rawAssembly, rawSymbolStore);
                }
            }
            return Assembly.Load(rawAssembly);
        }

        [SecurityCritical, SecurityTreatAsSafe]
        [SecurityPermission(SecurityAction.Assert, Unrestricted = true)]
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            object obj = AssemblyLoader.nullCacheLock;
            lock (obj)
            {
                // The lock covers only the cache lookup, and the loading below runs unlocked.
                if (AssemblyLoader.nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }
            AssemblyName assemblyName = new AssemblyName(e.Name);
            // An assembly already in the AppDomain is reused before any embedded copy is loaded.
            Assembly assembly = AssemblyLoader.ReadExistingAssembly(assemblyName);
            if (assembly != null)
            {
                return assembly;
            }
            assembly = AssemblyLoader.ReadFromEmbeddedResources(assemblyNames, symbolNames, assemblyName);
            if (assembly == null)
            {
                obj = AssemblyLoader.nullCacheLock;
                lock (obj)
                {
                    // The failure is recorded before the Assembly.Load below. If that load raises
                    // AssemblyResolve again for the same name, the nested call returns null at
                    // once instead of repeating this work.
                    AssemblyLoader.nullCache[e.Name] = true;
                }
                // Only retargetable names get one more plain load by name, and all others return
                // null.
                if ((assemblyName.Flags & AssemblyNameFlags.Retargetable) != AssemblyNameFlags.None)
                {
                    assembly = Assembly.Load(assemblyName);
                }
            }
            return assembly;
        }

        public static void Attach()
        {
            // Interlocked.Exchange sets the flag and returns its old value, so of several calls,
            // even concurrent ones, only the first subscribes the handler.
            if (Interlocked.Exchange(ref AssemblyLoader.isAttached, 1) == 1)
            {
                return;
            }
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyLoader.ResolveAssembly);
        }
    }
}
