// The namespace COC.Data, imported by AvatarPredefinedData and AchievementPreData. Nothing of it is used by the
// game code that is kept, so it is declared empty for the using to resolve.
namespace COC.Data
{
}
