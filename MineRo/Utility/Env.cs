/*
 * Gives the one process-wide Context and tells whether a language is the base one by counting
 * AD_Language rows with that code and IsBaseLanguage 'Y'.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using MineRo.Classes;
using MineRo.DataBase;
using MineRo.Login;

namespace MineRo.Utility
{
    public static class Env
    {
        private static readonly Context _ctx = new Context(new Dictionary<string, string>());

        /// <summary>
        /// The process-wide context.
        /// </summary>
        public static Context GetContext()
        {
            return _ctx;
        }

        public static bool IsBaseLanguage(Ctx ctx, string tableName)
        {
            return IsBaseLanguage(Language.GetLanguage(ctx.GetAD_Language()), tableName);
        }

        public static bool IsBaseLanguage(Language language, string tableName)
        {
            // A null language code is sent as an empty string rather than a null parameter.
            SqlParameter[] param = new SqlParameter[] { new SqlParameter("@language", language.GetAD_Language() ?? "") };
            // Any count above zero means the language is a base language.
            return Util.GetValueOfInt(DB.ExecuteScalar("SELECT COUNT(*) FROM AD_Language WHERE AD_Language=@language AND IsBaseLanguage='Y'", param, null)) > 0;
        }
    }
}
