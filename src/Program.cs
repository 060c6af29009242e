/*
 * Runs the report from the command line: the seven arguments become named parameters, the lot
 * named by the fourth is picked from the order position's lots, and its data and rolls go to the
 * report, which gets the fifth argument as the document type.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    static class Program
    {
        /// <summary>
        /// Arguments: WBBAUFKRS WBBAUFLFD WBBAUFPOS WBBTP DocType Company ExcelFile
        /// </summary>
        static int Main(string[] args)
        {
            string[] keys = { "WBBAUFKRS", "WBBAUFLFD", "WBBAUFPOS", "WBBTP", "DocType", "Company", "ExcelFile" };
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            // Needs at least seven arguments in the order of keys; fewer throws here.
            for (int i = 0; i < keys.Length; i++)
            {
                dicParamater[keys[i]] = args[i];
            }

            AB05Data data = new AB05Data(dicParamater);
            DataTable dtABPOS = new DataTable("ABPOS");
            dtABPOS.Columns.Add("ABPAUFKRS");
            dtABPOS.Columns.Add("ABPAUFLFD");
            dtABPOS.Columns.Add("ABPAUFPOS");
            dtABPOS.Rows.Add(args[0], args[1], args[2]);
            DataSet dsData = data.GetBATCH(new DataSet(), dtABPOS.Rows[0]);
            // No matching lot leaves dwBATCH null, so BuildData returns null and Main exits with
            // 1.
            DataRow dwBATCH = dsData.Tables["BATCH"].AsEnumerable().FirstOrDefault(dwLot => dwLot["WBBTP"].ToString() == args[3]);
            dsData = data.BuildData(dsData, dwBATCH);
            if (dsData == null)
            {
                Tracer.Speak("没有这个批次：" + args[3]);
                return 1;
            }
            dsData = data.GetWBBST(dsData, dwBATCH);

            AB05Report report = new AB05Report(dicParamater);
            report.dsSource = dsData;
            report.GetAB05Report(args[4]);
            return 0;
        }
    }
}
