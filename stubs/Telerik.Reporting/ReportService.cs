// Stand-in for the Telerik Reporting report service, which is not available here: its configuration, the report
// resolver interface (report id -> ReportSource) and the Web API controller base whose one action, GET Document/{id},
// resolves the id through the configured ReportResolver and answers the report rendered as PDF.
using System.Collections;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Services.Engine;

namespace Telerik.Reporting.Services.Engine
{
    public interface IReportResolver
    {
        ReportSource Resolve(string report);
    }
}

namespace Telerik.Reporting.Cache.File
{
    /// <summary>
    /// Storage of the service's rendering cache; the stand-in caches nothing.
    /// </summary>
    public class FileStorage
    {
    }
}

namespace Telerik.Reporting.Services
{
    public class ReportServiceConfiguration
    {
        public string HostAppId { get; set; }

        public object Storage { get; set; }

        public IReportResolver ReportResolver { get; set; }
    }
}

namespace Telerik.Reporting.Services.WebApi
{
    public abstract class ReportsControllerBase : ApiController
    {
        public ReportServiceConfiguration ReportServiceConfiguration { get; set; }

        /// <summary>
        /// GET api/reports/Document/{id}: the report the id resolves to, as PDF.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage Document(string id)
        {
            ReportSource source = ReportServiceConfiguration.ReportResolver.Resolve(id);
            RenderingResult result = new ReportProcessor().RenderReport("PDF", source, new Hashtable());
            HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK);
            response.Content = new ByteArrayContent(result.DocumentBytes);
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
            return response;
        }
    }
}
