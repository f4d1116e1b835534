// Stand-in for the Telerik Reporting report service, which is not available here: its configuration, the report
// resolvers (report id -> ReportSource) and the Web API controller base whose one action, GET Document/{id},
// resolves the id through the configured ReportResolver and answers the report rendered as PDF.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Xml;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Services.Engine;
using Telerik.Reporting.XmlSerialization;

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
    /// <summary>
    /// Resolves a report id as the name of a report definition file in a folder, else through the fallback resolver.
    /// </summary>
    public class ReportFileResolver : IReportResolver
    {
        private readonly string path;
        private IReportResolver fallback;

        public ReportFileResolver(string path)
        {
            this.path = path;
        }

        public IReportResolver AddFallbackResolver(IReportResolver resolver)
        {
            fallback = resolver;
            return this;
        }

        public ReportSource Resolve(string report)
        {
            string file = Path.Combine(path, report);
            if (!File.Exists(file))
            {
                return fallback != null ? fallback.Resolve(report) : null;
            }
            using (XmlReader reader = XmlReader.Create(file))
            {
                return (Report)new ReportXmlSerializer().Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// Resolves a report id as the assembly-qualified name of a Report class.
    /// </summary>
    public class ReportTypeResolver : IReportResolver
    {
        public ReportSource Resolve(string report)
        {
            return (Report)Activator.CreateInstance(Type.GetType(report, true));
        }
    }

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
