// Stand-in for the report server's client. The report server and the ERP's Oracle database behind it
// can't be had here: this runs the command's SQL on the stand-in PostgreSQL database (stubs/schema.sql,
// started by stubs/start-db.sh) and returns what Oracle would, column names in upper case and numbers
// without trailing zeros.
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Npgsql;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        public DataSet GetDataSet(string strSQL, Dictionary<string, object> dicParameters)
        {
            DataSet dsResult = new DataSet();
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["INTEX"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(strSQL, connection))
            {
                foreach (KeyValuePair<string, object> parameter in dicParameters)
                {
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                }
                new NpgsqlDataAdapter(command).Fill(dsResult);
            }
            foreach (DataTable table in dsResult.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    column.ColumnName = column.ColumnName.ToUpperInvariant();
                    if (column.DataType != typeof(decimal)) continue;
                    foreach (DataRow row in table.Rows)
                    {
                        // dividing by a 1 with many zeros leaves the decimal at its smallest scale
                        if (row[column] is decimal value) row[column] = value / 1.000000000000000000000000000000000m;
                    }
                }
            }
            dsResult.AcceptChanges();
            return dsResult;
        }
    }
}
