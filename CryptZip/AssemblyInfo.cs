using System.Reflection;

[assembly: System.Reflection.AssemblyVersionAttribute("1.0.1970.9527")]
[assembly: System.Reflection.AssemblyTitleAttribute("CryptZip")]
