// Stand-in for the SharpShell package, which NuGet does not serve: the server interface.
using System.ComponentModel.Composition;

namespace SharpShell
{
    /// <summary>
    /// A shell extension server. Every class that implements it is exported through MEF, so a
    /// CompositionContainer over a dll's AssemblyCatalog finds the server of that dll.
    /// </summary>
    [InheritedExport(typeof(ISharpShellServer))]
    public interface ISharpShellServer
    {
    }
}
