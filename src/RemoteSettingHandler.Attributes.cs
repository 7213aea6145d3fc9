public partial class RemoteSettingHandler
{
    public struct userAttributes
    {
    }

    public struct appAttributes
    {
    }
}
