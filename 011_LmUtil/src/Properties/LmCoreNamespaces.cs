namespace LmCore.Param
{
    // A namespace several LmUtil files import; the types they use from it are found in the other
    // LmCore namespaces they import, so it holds no members.
}

namespace LmCore.FilePaths
{
    // A namespace the marking file actions import; it holds no members.
}
