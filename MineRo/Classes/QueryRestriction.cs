/*
 * Holds one restriction's SQL fragment together with the name, operator and display texts shown to
 * readers, all set once at construction. In Query, InfoDisplay_to is set for BETWEEN restrictions
 * and is null for the others.
 */
namespace MineRo.Classes
{
    /// <summary>
    /// One restriction of a query: its SQL and the texts that describe it to a reader.
    /// </summary>
    public class QueryRestriction
    {
        private readonly string _sql;
        private readonly string _infoName;
        private readonly string _infoOperator;

        internal QueryRestriction(string sql, string infoName, string infoOperator, string infoDisplay, string infoDisplay_to)
        {
            _sql = sql;
            _infoName = infoName;
            _infoOperator = infoOperator;
            InfoDisplay = infoDisplay;
            InfoDisplay_to = infoDisplay_to;
        }

        public string InfoDisplay { get; private set; }

        internal string InfoDisplay_to { get; private set; }

        internal string GetSQL()
        {
            // Internal, so only this assembly reads the raw SQL; Query joins these fragments into
            // its where clause.
            return _sql;
        }

        public string GetInfoName()
        {
            return _infoName;
        }

        public string GetInfoOperator()
        {
            return _infoOperator;
        }
    }
}
