// Imported by Loader.cs and Lobby.cs; no type of it is used.
namespace DorteRia.Log
{
}
