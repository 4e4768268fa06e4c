/*
 * Opens an embedded resource from the executing assembly, named as the namespace, a dot, then the
 * name; a missing resource gives null.
 */
using System;
using System.IO;
using System.Reflection;

namespace Legends.Common
{
    public class ResourceHelper
    {
        public static Stream GetEmbeddedStream(String nameSpace, String name)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            String fullName = string.Format("{0}.{1}", nameSpace, name);
            return assembly.GetManifestResourceStream(fullName);
        }
    }
}
