/*
 * Carries the identifiers and parameters of a process run through plain virtual getters and
 * setters that subclasses may override. ProcessInfoUtil.SetParameterFromDB fills the parameters
 * using the instance id, so SetAD_PInstance_ID must be called first.
 */
namespace MineRo.ProcessEngine
{
    public class ProcessInfo
    {
        /// <summary>
        /// Each id is 0 until its setter is called.
        /// </summary>
        protected int _AD_PInstance_ID;
        protected int _AD_Process_ID;
        protected int _Record_ID;
        protected int _Table_ID;
        /// <summary>
        /// Null until SetParameter is called.
        /// </summary>
        protected ProcessInfoParameter[] _parameter;

        public virtual void SetAD_PInstance_ID(int AD_PInstance_ID)
        {
            _AD_PInstance_ID = AD_PInstance_ID;
        }

        public virtual int GetAD_PInstance_ID()
        {
            return _AD_PInstance_ID;
        }

        public virtual void SetAD_Process_ID(int AD_Process_ID)
        {
            _AD_Process_ID = AD_Process_ID;
        }

        public virtual int GetAD_Process_ID()
        {
            return _AD_Process_ID;
        }

        public virtual void SetRecord_ID(int Record_ID)
        {
            _Record_ID = Record_ID;
        }

        public virtual int GetRecord_ID()
        {
            return _Record_ID;
        }

        public virtual void SetTable_ID(int Table_ID)
        {
            _Table_ID = Table_ID;
        }

        public virtual int GetTable_ID()
        {
            return _Table_ID;
        }

        public virtual void SetParameter(ProcessInfoParameter[] parameter)
        {
            // Stores the array reference as given; GetParameter returns that same array.
            _parameter = parameter;
        }

        public virtual ProcessInfoParameter[] GetParameter()
        {
            return _parameter;
        }
    }
}
