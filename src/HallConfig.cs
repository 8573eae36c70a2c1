public static class HallConfig
{
    public static string packageName = (string)GameConfig.Settings["packageName"];
}
