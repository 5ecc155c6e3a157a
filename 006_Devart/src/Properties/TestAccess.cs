using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Tests")]
