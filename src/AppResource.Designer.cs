using System.Globalization;
using System.Resources;

namespace ZensaLin
{
    /// <summary>
    /// Strongly typed access to the strings of AppResource.resx.
    /// </summary>
    public class AppResource
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("ZensaLin.AppResource", typeof(AppResource).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string addNewFaSession => ResourceManager.GetString("addNewFaSession", Culture);
        public static string addNewPtSessionButton => ResourceManager.GetString("addNewPtSessionButton", Culture);
        public static string administrator => ResourceManager.GetString("administrator", Culture);
        public static string AvailablePts => ResourceManager.GetString("AvailablePts", Culture);
        public static string roleClient => ResourceManager.GetString("roleClient", Culture);
        public static string roleSales => ResourceManager.GetString("roleSales", Culture);
        public static string roleTrainer => ResourceManager.GetString("roleTrainer", Culture);
    }
}
