// The namespace EZ.Data, imported by ResearchUI. Nothing of it is used by the
// game code that is kept, so it is declared empty for the using to resolve.
namespace EZ.Data
{
}
