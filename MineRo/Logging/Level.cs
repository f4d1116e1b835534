/*
 * A named log level; SEVERE is the one predefined instance, and ToString gives the name that
 * VLogger.Log writes.
 */
namespace MineRo.Logging
{
    public class Level
    {
        public static readonly Level SEVERE = new Level("SEVERE");

        private readonly string _name;

        private Level(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
