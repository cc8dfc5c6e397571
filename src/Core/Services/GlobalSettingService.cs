using ElroVan.Models;

namespace ElroVan.Core.Services
{
    internal class GlobalSettingService
    {
        public static Task<IEnumerable<GlobalSettingsModel>> GetSettings()
        {
            throw new NotImplementedException("#4");
        }

        public static int Update(GlobalSettingsModel model)
        {
            throw new NotImplementedException("#4");
        }
    }
}
