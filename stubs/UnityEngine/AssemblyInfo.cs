// Stand-in engine assembly attributes (not the real engine): lets the scripts, the host, the servers and the
// tests reach the stand-in's internal hooks.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Assembly-CSharp")]
[assembly: InternalsVisibleTo("example")]
[assembly: InternalsVisibleTo("Servers")]
[assembly: InternalsVisibleTo("Tests")]
