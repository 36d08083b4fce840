// Imported by ClearCondition.cs and Lobby.cs; no type of it is used.
namespace DorteRiaPlugin
{
}
