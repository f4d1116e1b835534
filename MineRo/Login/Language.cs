using MineRo.DataBase;
using MineRo.Utility;

namespace MineRo.Login
{
    public class Language
    {
        private string _adLanguage;

        /// <summary>
        /// The language of that AD_Language code; the base language when the code is empty.
        /// </summary>
        public static Language GetLanguage(string adLanguage)
        {
            if (string.IsNullOrEmpty(adLanguage))
                adLanguage = Util.GetValueOfString(DB.ExecuteScalar("SELECT AD_Language FROM AD_Language WHERE IsBaseLanguage='Y'"));
            return new Language { _adLanguage = adLanguage };
        }

        public string GetAD_Language()
        {
            return _adLanguage;
        }
    }
}
