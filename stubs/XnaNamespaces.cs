// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net (Xbox LIVE networking) and Microsoft.Xna.Framework.Storage
// (Xbox storage devices), which MonoGame does not have: the game's files only name them in `using` lines.
namespace Microsoft.Xna.Framework.Net
{
}

namespace Microsoft.Xna.Framework.Storage
{
}
