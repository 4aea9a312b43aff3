// The namespace AppFrameWork, imported by LanternUI. Nothing of it is used by the
// game code that is kept, so it is declared empty for the using to resolve.
namespace AppFrameWork
{
}
