// What every test file uses (each file names the rest itself).
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using DorteRiaStart;
global using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
