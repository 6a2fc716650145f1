using System.Reflection;

// Name, version and copyright shown by Help > Version (Dialog_VersionInfo).
[assembly: AssemblyTitle("LogViewer")]
[assembly: AssemblyProduct("LogViewer")]
[assembly: AssemblyCompany("garlatix")]
[assembly: AssemblyCopyright("Copyright (C) garlatix")]
[assembly: AssemblyVersion("1.0.0.0")]
