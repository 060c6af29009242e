using System.Collections.Generic;
using System.Data;
using ReflectionStudio.Core.Support;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the reports: the DataSet to report on, handed in by the caller, and the Excel agent.
    /// </summary>
    public class BaseReport
    {
        public DataSet dsSource;
        public ExcelAgent exAgent;

        public BaseReport()
        {
            exAgent = new ExcelAgent();
        }

        public BaseReport(Dictionary<string, object> dicParamater)
            : this()
        {
        }
    }
}
