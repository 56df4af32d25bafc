// Stand-in for the WPF host assembly at run time under Mono (WPF is not in Mono); compile time uses the real reference assemblies.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]
