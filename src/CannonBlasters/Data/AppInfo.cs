namespace CannonBlasters.Data
{
    /// <summary>
    /// Volume settings the TV sends with app_info_updated.
    /// </summary>
    public class AppInfo
    {
        public int musicVolume;
        public int fxVolume;
    }
}
