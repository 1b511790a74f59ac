// The company's libraries that the scripts import but use no type of: empty stand-ins.
namespace ABResource
{
}

namespace ABResourceBase
{
}

namespace BestHTTP
{
}

namespace UICore
{
}

namespace TORRADORUnity
{
}

namespace TORRADORUnity.Sound
{
}
