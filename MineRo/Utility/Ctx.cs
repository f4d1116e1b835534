/*
 * Holds the signed-in session's values as string pairs, where a missing key is never an error, and
 * the typed getters turn the stored text into IDs through Util.GetValueOfInt.
 */
using System.Collections.Generic;

namespace MineRo.Utility
{
    /// <summary>
    /// Signed-in context: string keys such as #AD_Client_ID or Report_Lang with string values.
    /// </summary>
    public class Ctx
    {
        private readonly Dictionary<string, string> _map = new Dictionary<string, string>();

        public Ctx()
        {
        }

        public string GetContext(string key)
        {
            string value;
            // A null key, an absent key and a stored null all read as "", so the ID getters below
            // return 0 for each of them.
            return key != null && _map.TryGetValue(key, out value) && value != null ? value : "";
        }

        public void SetContext(string key, string value)
        {
            // Overwrites any earlier value for the key, and a stored null later reads as "".
            _map[key] = value;
        }

        public string GetAD_Language()
        {
            return GetContext("#AD_Language");
        }

        public int GetAD_Role_ID()
        {
            return Util.GetValueOfInt(GetContext("#AD_Role_ID"));
        }

        public int GetAD_Client_ID()
        {
            return Util.GetValueOfInt(GetContext("#AD_Client_ID"));
        }

        public int GetAD_Org_ID()
        {
            return Util.GetValueOfInt(GetContext("#AD_Org_ID"));
        }

        public int GetAD_User_ID()
        {
            return Util.GetValueOfInt(GetContext("#AD_User_ID"));
        }

        public void Clear()
        {
            _map.Clear();
        }
    }
}
