/*
 * An immutable value for one process parameter: its name, its value or range start, its range end,
 * and a display text for each end. ProcessInfoUtil builds these from AD_PInstance_Para rows and
 * passes null for an end that has no value.
 */
namespace MineRo.ProcessEngine
{
    public class ProcessInfoParameter
    {
        private readonly string _parameterName;
        private readonly object _parameter;
        private readonly object _parameter_To;
        private readonly string _info;
        private readonly string _info_To;

        public ProcessInfoParameter(string parameterName, object parameter, object parameter_To, string info, string info_To)
        {
            _parameterName = parameterName;
            _parameter = parameter;
            _parameter_To = parameter_To;
            _info = info;
            _info_To = info_To;
        }

        public string GetParameterName()
        {
            return _parameterName;
        }

        public object GetParameter()
        {
            // A string, number or date from the database, or null when it is unset.
            return _parameter;
        }

        public object GetParameter_To()
        {
            return _parameter_To;
        }

        public string GetInfo()
        {
            return _info;
        }

        public string GetInfo_To()
        {
            return _info_To;
        }
    }
}
