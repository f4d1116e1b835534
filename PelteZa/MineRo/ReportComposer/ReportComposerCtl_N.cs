/*
 * Wraps the standard report engine. Start logs the report info and hands off to
 * StartStandardReport. That method runs ReportComposerEngine_N and returns the engine's query and
 * row count through out parameters. A null result is replaced with a summary message and a zero
 * count.
 */
using MineRo.Utility;
using MineRo.Classes;
using MineRo.Logging;
using System.Data;

namespace MineRo.ReportComposer
{
    internal class ReportComposerCtl_N
    {
        private static VLogger s_log = VLogger.GetVLogger(typeof(ReportComposerCtl_N).FullName);


        public static DataSet Start(Ctx ctx, ReportInfo pi, bool IsDirectPrint, out int totalRecords, out Query query)
        {
            s_log.Info(pi + "");
            return StartStandardReport(ctx, pi, IsDirectPrint, out totalRecords, out  query);
        }



        public static DataSet StartStandardReport(Ctx ctx, ReportInfo pi, bool IsDirectPrint, out int totalRecords, out Query query)
        {
            ReportComposerEngine_N engine = new ReportComposerEngine_N();
            DataSet retDS = engine.Get(ctx, pi, out  totalRecords);
            // The query is read from the engine even when the engine returned no data.
            query = engine.GetQuery();
            if (retDS == null)
            {
                pi.SetSummary("No ReportEngine_N");
                totalRecords = 0;
                return null;
            }
            return retDS;
        }   //  startStandardReport
    }
}
