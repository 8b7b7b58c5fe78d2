// Stands in for the namespaces of the Scut client that scripts import (scut.network, ScutUnity, scutUnity).
namespace scut.network
{
    public static class NetVersion { public const string Value = "stand-in"; }
}

namespace ScutUnity
{
    public static class ScutVersion { public const string Value = "stand-in"; }
}

namespace scutUnity
{
    public static class UnityVersion { public const string Value = "stand-in"; }
}
