using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the data classes: builds the Oracle commands and runs them through the report server.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet dsResult;
        public IntexReptServBLClient proxy;

        public BaseFunction()
        {
            OracleDB = new OracleConnection();
            proxy = new IntexReptServBLClient();
        }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
            : this()
        {
        }

        /// <summary>
        /// Hands the command's text and its parameters to the report server and returns its DataSet.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            Dictionary<string, object> dicParameters = new Dictionary<string, object>();
            foreach (OracleParameter orlParameter in orlCommand.Parameters)
            {
                dicParameters[orlParameter.ParameterName] = orlParameter.Value;
            }
            return proxy.GetDataSet(orlCommand.CommandText, dicParameters);
        }

        /// <summary>
        /// Copies the table's rows into the target's table of the same name, adding that table where
        /// the target has none.
        /// </summary>
        public DataSet ImportDataTable(DataSet dsTarget, DataTable dtSource)
        {
            if (!dsTarget.Tables.Contains(dtSource.TableName))
            {
                dsTarget.Tables.Add(dtSource.Clone());
            }
            DataTable dtTarget = dsTarget.Tables[dtSource.TableName];
            foreach (DataRow dwSource in dtSource.Rows)
            {
                dtTarget.ImportRow(dwSource);
            }
            return dsTarget;
        }

        public void DivideBy1000(DataTable dtSource, Queue queColumns)
        {
            foreach (DataRow dwSource in dtSource.Rows)
            {
                foreach (string strColumn in queColumns)
                {
                    dwSource[strColumn] = Convert.ToDecimal(dwSource[strColumn]) / 1000;
                }
            }
        }

        /// <summary>
        /// The text lines of the TXTIND entry of that text type and index key, in line order, each
        /// followed by a line break and turned from GB2312 read as Latin-1 into text.
        /// </summary>
        public string GetCommentsFromTXTIND(string strTextType, string strIndexKey)
        {
            string strComments = "";
            try
            {
                OracleCommand orlCommand = OracleDB.CreateCommand();
                orlCommand.CommandText = "SELECT B.TXTKTEXT FROM TXTIND A,TXTKON B " +
                    " WHERE A.TXTIMANDANT = B.TXTKMANDANT AND A.TXTIPIND = B.TXTKPIND " +
                    " AND A.TXTITXTART = :TXTITXTART AND TRIM(A.TXTISIND) = :TXTISIND ORDER BY B.TXTKPOS ";
                orlCommand.Parameters.Add("TXTITXTART", OracleType.NVarChar).Value = strTextType;
                orlCommand.Parameters.Add("TXTISIND", OracleType.NVarChar).Value = strIndexKey;
                foreach (DataRow dwLine in Connect2Proxy(orlCommand).Tables[0].Rows)
                {
                    byte[] b = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwLine["TXTKTEXT"].ToString().Trim());
                    strComments += Encoding.GetEncoding("gb2312").GetString(b) + Environment.NewLine;
                }
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return strComments;
        }
    }
}
