using MineRo.Utility;

namespace MineRo.Model
{
    /// <summary>
    /// The table information of a persistent object.
    /// </summary>
    public class POInfo
    {
        private int _AD_Table_ID;

        public static POInfo GetPOInfo(Ctx ctx, int AD_Table_ID)
        {
            return new POInfo { _AD_Table_ID = AD_Table_ID };
        }
    }
}
