// The project's own namespaces that the game's files name in `using` lines but whose contents they do not use.
namespace BRALEZA.Misc_Functions
{
}

namespace Avatar_Rumble_2.FastCollision
{
}

namespace Avatar_Rumble_2.BRALEZA
{
}

namespace Avatar_Rumble_2.Util
{
}
