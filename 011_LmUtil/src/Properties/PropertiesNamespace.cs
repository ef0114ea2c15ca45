namespace LmUtil.Properties
{
    // The project's Properties namespace, which several files import. LmUtil's texts are the
    // embedded files under LmUtil.Assets (read by EmbeddedTextFileReader), so it holds no members.
}
