using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

[assembly: AssemblyTitle("Devart Schema Compare")]
[assembly: AssemblyDescription("Extends Microsoft SQL Server Management Studio with ability to compare databases and their schemas.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Devart")]
[assembly: AssemblyProduct("Devart Studio Extensions")]
[assembly: AssemblyCopyright("Copyright © Devart 1998-2024")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("0d30a645-d990-4108-915f-434ba9916656")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("4.2.35.0")]
[assembly: AssemblyFileVersion("4.2.35.0")]

[assembly: InternalsVisibleTo("Devart.Tests")]
