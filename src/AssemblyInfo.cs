using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ValvaRex")]
[assembly: AssemblyDescription("SRS Server")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Belmevel")]
[assembly: AssemblyProduct("SRS Server")]
[assembly: AssemblyCopyright("Copyright © 2010 Belmevel")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: Guid("809cc06f-2804-4933-9aa5-3e30cc794ae6")]
[assembly: AssemblyVersion("7.0.0.6")]
[assembly: AssemblyFileVersion("7.0.0.6")]
