/*
 * Declares a WCF service contract in the "RepComposer" namespace with two report operations that
 * take a context dictionary plus process, table, record and paging values and return a ReportData.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web.UI.WebControls;
using PelteZa.Classes;

using IxveMex.DataContracts;
namespace IxveMex.FentaDex
{
    [ServiceContract(Namespace = "RepComposer")]
    public interface IReportComposer
    {
        [OperationContract]
        ReportData ExecuteReport(IDictionary<string, string> ctxDic, int AD_Process_ID, string _Name, int AD_PInstance_ID, int AD_Table_ID, int Record_ID, int pageNumber, int page_Size);

        /// <summary>
        /// Takes the same parameters as ExecuteReport, but the implementation returns the report
        /// rows as DataSet XML instead.
        /// </summary>
        [OperationContract]
        ReportData ExecuteReportFromClient(IDictionary<string, string> ctxDic, int AD_Process_ID, string _Name, int AD_PInstance_ID, int AD_Table_ID, int Record_ID, int pageNumber, int page_Size);
    }
}
