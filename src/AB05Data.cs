/*
 * Builds the data for a production-order report by reading Oracle tables and placing each result
 * as a named table in a caller's DataSet. BuildData takes one batch row keyed on WBBAUFKRS,
 * WBBAUFLFD and WBBAUFPOS and calls GetABKOPF, GetABPOS and GetLOT in turn. For each order row,
 * GetABPOS then calls GetWASTAMM, GetABFOLGE, GetABPR and GetCOLORDES, which write their values
 * into that row's placeholder columns. Every query method reuses the inherited orlReadCommand and
 * dsResult fields, so each call overwrites them and calls must not overlap. Each method renames
 * its result table, re-decodes text as GB2312, empties the same-named target table before
 * importing, and logs errors instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using System.Windows;
using System.Windows.Controls;
using System.Xaml;
using ReflectionStudio.Core.Events;


namespace WPFExcelReport
{
    /// <summary>
    /// XXX Data Report UpdateData
    /// </summary>
    public class AB05Data : BaseFunction
    {
        public AB05Data()
        {
            
        }
        public AB05Data(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {

        }
        #region Get Data
        /// <summary>
        /// GET WBBST
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetWBBST(DataSet dsTarget, DataRow dwBATCH)
        {
            // Names both the renamed result table and the table in dsTarget that is emptied before
            // import, so each call replaces that table's rows rather than adding to them.
            string StrTableFlag = "WBBST";
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();

                // Reads the length, quality and remark columns of every WBBST row for one batch.
                // WBBZENSUR and WBBZENSURKZ are joined into a single QUANLITY column, and all four
                // key values come from dwBATCH, so the row must carry WBBAUFKRS, WBBAUFLFD,
                // WBBAUFPOS and WBBTP.
                orlReadCommand.CommandText = "SELECT WBBSTKNR,WBBART,WBBFARBE,WBBVAR,WBBSSTKLG," +
                    "  WBBISTKLG,WBBZENSUR||WBBZENSURKZ AS QUANLITY,WBBLO,WBBLB,WBBLP,WBBTP," +
                    "  WBBDPART,WBBEINDAT,WBBBEM " +
                    "  FROM WBBST WHERE WBBMANDANT = '00' " +
                    " AND WBBAUFKRS = :WBBAUFKRS AND WBBAUFLFD=:WBBAUFLFD AND WBBAUFPOS=:WBBAUFPOS AND WBBTP = :WBBTP ";

                // A DBNull key becomes an empty string, which Oracle treats as NULL, so the
                // comparison matches no rows instead of throwing.
                orlReadCommand.Parameters.Add("WBBAUFKRS", OracleType.NVarChar).Value = dwBATCH["WBBAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFLFD", OracleType.NVarChar).Value = dwBATCH["WBBAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFPOS", OracleType.NVarChar).Value = dwBATCH["WBBAUFPOS"].ToString();
                orlReadCommand.Parameters.Add("WBBTP", OracleType.NVarChar).Value = dwBATCH["WBBTP"].ToString();
                // Connect2Proxy returns a DataSet whose first table holds the query result, and it
                // is stored in the inherited dsResult field shared with every other method here.
                dsResult = Connect2Proxy(orlReadCommand);

                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                    // Both length columns are handed to DivideBy1000 in a queue. AcceptChanges
                    // then marks the rows unchanged before the text conversion below runs.
                    Queue queKGToT = new Queue();
                    queKGToT.Enqueue("WBBSSTKLG");
                    queKGToT.Enqueue("WBBISTKLG");
                    DivideBy1000(dsResult.Tables[StrTableFlag], queKGToT);
                    dsResult.AcceptChanges();
                    // Only WBBBEM is re-decoded. Its trimmed characters are turned back into bytes
                    // with ISO-8859-1, which maps each character from U+0000 to U+00FF to one
                    // byte, and those bytes are read as GB2312, so two such characters become one
                    // double-byte character. Characters above U+00FF would become question marks.
                    for(int i=0;i<dsResult.Tables[StrTableFlag].Rows.Count;i++){
                        foreach (DataColumn dcTemp in dsResult.Tables[StrTableFlag].Columns)
                        {
                            if (dcTemp.ColumnName == "WBBBEM")
                            {
                                byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dsResult.Tables[StrTableFlag].Rows[i][dcTemp.ColumnName].ToString().Trim());
                                String s = System.Text.Encoding.GetEncoding("gb2312").GetString(b);
                                dsResult.Tables[StrTableFlag].Rows[i][dcTemp.ColumnName] = s;
                            }

                        }
                    }
                    // Reports the number of rolls found for the batch.
                    Tracer.Speak("共有："+dsResult.Tables[StrTableFlag].Rows.Count+"坯布布卷。");
                }
                #endregion

                // With one result table this runs once: any existing WBBST table in dsTarget is
                // emptied and the rows are imported into it. If the query returned no table,
                // dsTarget is left as it was apart from AcceptChanges.
                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                // Failures are logged with their stack trace and not rethrown, so the caller gets
                // dsTarget in whatever state it had reached.
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }

        /// <summary>
        /// Get Detailed Lot Information
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetLOT(DataSet dsTarget, DataRow dwBATCH)
        {
            string StrTableFlag = "LOT";
            try
            {
                #region Read DataSet
                
                orlReadCommand = OracleDB.CreateCommand();
                // DISTINCT keeps one row per batch. TO_NUMBER strips leading zeros in ORDERNO, so
                // 'AB', '001234', '010' and '002' give 'AB.1234.10.2'. The three number parts must
                // therefore hold digits only, or Oracle raises a conversion error.
                orlReadCommand.CommandText = "SELECT distinct WBBAUFKRS,WBBAUFLFD,WBBAUFPOS,WBBTP,WBBDPART," +
                    "  WBBAUFKRS||'.'||TO_NUMBER(WBBAUFLFD)||'.'||TO_NUMBER(WBBAUFPOS)||'.'||TO_NUMBER(WBBTP) AS ORDERNO " +
                    "  FROM WBBST WHERE WBBMANDANT = '00' " +
                    " AND WBBAUFKRS = :WBBAUFKRS AND WBBAUFLFD=:WBBAUFLFD AND WBBAUFPOS=:WBBAUFPOS AND WBBTP = :WBBTP ";
                orlReadCommand.Parameters.Add("WBBAUFKRS", OracleType.NVarChar).Value = dwBATCH["WBBAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFLFD", OracleType.NVarChar).Value = dwBATCH["WBBAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFPOS", OracleType.NVarChar).Value = dwBATCH["WBBAUFPOS"].ToString();
                orlReadCommand.Parameters.Add("WBBTP", OracleType.NVarChar).Value = dwBATCH["WBBTP"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);
                
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                    // Reports how many lots the batch splits into.
                    Tracer.Speak("分" + dsResult.Tables[StrTableFlag].Rows.Count + "个批次");
                }
                #endregion

                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }

        /// <summary>
        /// Get batch infor WBBST.WBBTP
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetBATCH(DataSet dsTarget, DataRow dwABPOS)
        {
            string StrTableFlag = "BATCH";
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();

            
                // Lists the distinct WBBTP values under one order position. Unlike the other WBBST
                // reads, it takes its key from ABPOS column names, so dwABPOS must be an ABPOS
                // row, not a batch row.
                orlReadCommand.CommandText = "SELECT DISTINCT WBBAUFKRS,WBBAUFLFD, WBBAUFPOS,WBBTP " +
                    " FROM WBBST WHERE WBBMANDANT = '00' " +
                    "  AND WBBAUFKRS = :WBBAUFKRS AND WBBAUFLFD=:WBBAUFLFD AND WBBAUFPOS=:WBBAUFPOS";


                orlReadCommand.Parameters.Add("WBBAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);

                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                    // WBBTP values are joined with no separator, so '001' and '002' are logged as
                    // '001002'.
                    string testBatchs = "";
                    foreach (DataRow dwTest in dsResult.Tables[0].Rows)
                    {
                        testBatchs += dwTest["WBBTP"].ToString();
                    }
                    Tracer.Speak("分批是："+testBatchs);
                }
                #endregion

                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }
        
        /// <summary>
        /// Get PO Information
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetABPOS(DataSet dsTarget, DataRow dwBATCH)
        {
            string StrTableFlag = "ABPOS";
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();

               
                // Returns one row per order position, joined to LIEFDAT for LSNAME1. The empty
                // columns COLORDES, REMARK, COMPOSITION, WARWBRT, WAFBRTL, WALAEAEND, COMS and
                // PRICE are placeholders that the per-row lookups below fill in. YARDQTY divides
                // by 100 and then by 0.9144 metres per yard, so 91440 gives 914.4 and then 1000.0.
                // GREIGEQTY rounds to one decimal, so 12345 gives 123.5, and QTY truncates, so
                // 12399 gives 123.
                orlReadCommand.CommandText = "SELECT Distinct LSNAME1,ABPAUFKRS,ABPAUFLFD,ABPAUFPOS,ABPART,ABPVAR, " +
                    " ABPFARBE,'' AS COLORDES, " +
                    " ABPSTARTDAT,ABPENDDAT, '' AS REMARK,ABPWAKZ,'' AS COMPOSITION,'' AS WARWBRT ,'' AS WAFBRTL, " +
                    " ROUND(ABPSOLLMENGE2/100/0.9144,1) AS YARDQTY,ROUND(ABPSOLLMENGE1/100,1) AS GREIGEQTY,ABPBESCHICH, " +
                    " TRUNC(ABPSOLLMENGE8/100) AS QTY,'' AS WALAEAEND,'' AS COMS,'' AS PRICE  " +
                    "  FROM INTEX.ABPOS,INTEX.LIEFDAT,SDDAT " +
                    "  WHERE " +
                    "  ABPMANDANT = LSMANDANT " +
                    "  AND ABPLIEFNR = LSLIEFNR " +
                    "  AND ABPMANDANT = '00' " +
                    "  AND ABPAUFKRS = :ABPAUFKRS AND ABPAUFLFD=:ABPAUFLFD AND ABPAUFPOS = :ABPAUFPOS ";

                // The batch row supplies the order key, mapped from WBB column names to the ABP
                // parameters. WBBTP is not used, so every batch of a position yields the same
                // rows.
                orlReadCommand.Parameters.Add("ABPAUFKRS", OracleType.NVarChar).Value = dwBATCH["WBBAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("ABPAUFLFD", OracleType.NVarChar).Value = dwBATCH["WBBAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("ABPAUFPOS", OracleType.NVarChar).Value = dwBATCH["WBBAUFPOS"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);

                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                    foreach (DataRow dwTest in dsResult.Tables["ABPOS"].Rows)
                    { 
                        // Each order row runs its own text lookup inside a try. A failing lookup
                        // is logged, the loop moves on to the next row, and that row's COMS stays
                        // empty.
                        DataSet dsWafarben = new DataSet();
                        try{
                            string strComs = "";
                            // Replaces the shared command field; the outer query has already run,
                            // so its result in dsResult is unaffected.
                            orlReadCommand = OracleDB.CreateCommand();


                            // Reads text lines of type WAE with position below 50 whose key holds
                            // the article in characters 15-34, the variant in 35-36, the letter C
                            // at 37 and the colour in 38-47. ABPART and ABPFARBE are bound
                            // untrimmed and compared with whole slices, while ABPVAR alone is
                            // trimmed.
                            orlReadCommand.CommandText = "SELECT trim(TXTKTEXT) AS COMS " +
                                " FROM TXTIND A,TXTKON B WHERE A.TXTIMANDANT = B.TXTKMANDANT " +
                                " AND A.TXTIPIND = B.TXTKPIND AND B.TXTKPOS <50 AND A.TXTITXTART = 'WAE' " +
                                " AND SUBSTR(A.TXTISIND,15,20) = :ArticleNum " +
                                " AND SUBSTR(A.TXTISIND,35,2)= :ArticleVar AND SUBSTR(A.TXTISIND,37,1)='C' " +
                                " AND SUBSTR(A.TXTISIND,38,10) = :ArticleColor ";


                            orlReadCommand.Parameters.Add("ArticleNum", OracleType.NVarChar).Value = dwTest["ABPART"].ToString();
                            orlReadCommand.Parameters.Add("ArticleVar", OracleType.NVarChar).Value = dwTest["ABPVAR"].ToString().Trim();
                            orlReadCommand.Parameters.Add("ArticleColor", OracleType.NVarChar).Value = dwTest["ABPFARBE"].ToString();
                            dsWafarben = Connect2Proxy(orlReadCommand);

                            if (dsWafarben.Tables.Count > 0)
                            {
                                dsWafarben.Tables[0].TableName = "WAFARBENCOMS";
                                foreach (DataRow dwTest1 in dsWafarben.Tables["WAFARBENCOMS"].Rows)
                                {
                                    
                                    // Each line is followed by a newline, so lines 'A' and 'B'
                                    // give 'A', newline, 'B', newline. With no rows, strComs stays
                                    // empty and COMS is left untouched.
                                    strComs = strComs + dwTest1["COMS"].ToString() + Environment.NewLine;
                                }
                            }
                            if (strComs != ""){
                                dwTest["COMS"] = strComs;
                                // Logs the collected text as a notice.
                                Tracer.Speak("注意：" + strComs);
                            }
                        }catch (Exception Err)
                        {
                            Tracer.Error(Err.StackTrace, Err);
                        }
                    }
                    //Exchange character code
                    foreach (DataRow dwTest in dsResult.Tables[StrTableFlag].Rows)
                    {
                        foreach (DataColumn dcTemp in dsResult.Tables[StrTableFlag].Columns)
                        {
                            byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwTest[dcTemp.ColumnName].ToString().Trim()); 
                            String s = System.Text.Encoding.GetEncoding("gb2312").GetString(b); 
                            dwTest[dcTemp.ColumnName] = s;
                        }
                    }
                }
                #endregion
               
                foreach (DataTable dtResult in dsResult.Tables)
                {
                    // Each result table is copied into its own DataSet so the nested lookups can
                    // add their WASTAMM, ABFOLGE, ABPR and COLORDES tables there. Only the ABPOS
                    // table is later imported into dsTarget, and the lookup tables are dropped
                    // with the copy.
                    DataSet dsResultOther=new DataSet();
                    dsResultOther = ImportDataTable(dsResultOther, dtResult);
                    // Looks up the copy by the name given at the rename above, so the copy must
                    // keep that name.
                    DataTable dtResultOrder = dsResultOther.Tables["ABPOS"];
                    
                    foreach (DataRow dwResult in dtResultOrder.Rows)
                    {
                        // Key parts are joined without separators, so 'AB', '001234' and '010'
                        // give 'AB001234010'. This value is passed with 'ABP' to
                        // GetCommentsFromTXTIND to fill REMARK.
                        string SubOrder = dwResult["ABPAUFKRS"].ToString() + dwResult["ABPAUFLFD"].ToString() + dwResult["ABPAUFPOS"].ToString();
                        dwResult["REMARK"] = GetCommentsFromTXTIND("ABP", SubOrder);
                        
                        // These calls write COMPOSITION, the widths, WALAEAEND, LSNAME1, PRICE and
                        // COLORDES into dwResult, a row of the copied ABPOS table, so the values
                        // reach dsTarget along with it. The calls also reassign the shared
                        // dsResult field, but the enclosing foreach evaluated dsResult.Tables once
                        // and keeps iterating that earlier collection.
                        dsResultOther = GetWASTAMM(dsResultOther, dwResult);
                        dsResultOther = GetABFOLGE(dsResultOther, dwResult);
                        dsResultOther = GetABPR(dsResultOther, dwResult);
                        dsResultOther = GetCOLORDES(dsResultOther, dwResult);
                    }
                  
                    // The target ABPOS table is emptied once per result table, just before the
                    // enriched rows are imported.
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }
                    dsTarget = ImportDataTable(dsTarget, dsResultOther.Tables["ABPOS"]);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }

        /// <summary>
        /// Get KD Information
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetABKOPF(DataSet dsTarget, DataRow dwBATCH)
        {
            string StrTableFlag = "ABKOPF";
            // A null batch row returns null instead of dsTarget, so a caller that assigns the
            // result loses its DataSet reference.
            if (dwBATCH == null) return null;
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();

                // Reads the head columns for the order given by the first two key parts. HRSTAMM
                // is joined on ABKARTSB to supply HRNNAME.
                orlReadCommand.CommandText = "SELECT A.ABKKDAUFTNR,A.ABKKDZEICH ,B.HRNNAME,A.ABKAUFTTXT1,A.ABKAEDAT " +
                        " FROM ABKOPF A,HRSTAMM B WHERE A.ABKMANDANT = B.HRMANDANT AND A.ABKARTSB = B.HRBENID " +
                        " AND A.ABKAUFKRS = :ABKAUFKRS AND A.ABKAUFLFD=:ABKAUFLFD  ";

                orlReadCommand.Parameters.Add("ABKAUFKRS", OracleType.NVarChar).Value = dwBATCH["WBBAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("ABKAUFLFD", OracleType.NVarChar).Value = dwBATCH["WBBAUFLFD"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);

                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                    // Every returned column is re-decoded from ISO-8859-1 bytes as GB2312, as in
                    // GetABPOS.
                    foreach (DataRow dwTest in dsResult.Tables[StrTableFlag].Rows)
                    {
                        foreach (DataColumn dcTemp in dsResult.Tables[StrTableFlag].Columns)
                        {
                            byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwTest[dcTemp.ColumnName].ToString().Trim()); 
                            String s = System.Text.Encoding.GetEncoding("gb2312").GetString(b); 
                            dwTest[dcTemp.ColumnName] = s;
                        }
                    }
                }
                #endregion

                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }

        /// <summary>
        /// Get grey information and Warp/Weft
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetWASTAMM(DataSet dsTarget, DataRow dwABPOS)
        {
            string StrTableFlag = "WASTAMM";
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();

                // Widths are divided by 10 and the length change by 100, so a WARWBRT of 1650
                // gives 165. Rows match on the trimmed article and variant, with ABPWAKZ used as
                // the composition TYPE.
                orlReadCommand.CommandText = "SELECT distinct A.WAART,A.WAVAR,A.WARWBRT/10 AS WARWBRT,A.WAFBRTL/10 AS WAFBRTL," +
                " A.WALAEAEND/100 AS WALAEAEND,B.COMPOSITION " +
        " FROM WASTAMM A,FABRIC_COMPOSITION B " +
        " WHERE A.WAMANDANT = B.STUELIMANDANT AND A.WAART = B.WAART AND A.WAVAR = B.WAVAR " +
        " AND trim(A.WAART) = :WAART AND TRIM(A.WAVAR)=:WAVAR AND trim(B.TYPE) = :TYPE ";

                // dwABPOS must have the placeholder columns WARWBRT, WAFBRTL, WALAEAEND and
                // COMPOSITION, as the ABPOS query provides; otherwise the assignments below throw
                // and the error is logged.
                orlReadCommand.Parameters.Add("WAART", OracleType.NVarChar).Value = dwABPOS["ABPART"].ToString().Trim();
                orlReadCommand.Parameters.Add("WAVAR", OracleType.NVarChar).Value = dwABPOS["ABPVAR"].ToString().Trim();
                orlReadCommand.Parameters.Add("TYPE", OracleType.NVarChar).Value = dwABPOS["ABPWAKZ"].ToString().Trim();
                dsResult = Connect2Proxy(orlReadCommand);
                
               
                if(dsResult.Tables.Count>0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                    foreach(DataRow dwTest in dsResult.Tables[StrTableFlag].Rows)
                    {
                        foreach (DataColumn dcTemp in dsResult.Tables[StrTableFlag].Columns)
                        {
                            if (dcTemp.ColumnName == "COMPOSITION")
                            {
                                byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwTest[dcTemp.ColumnName].ToString().Trim()); 
                                String s = System.Text.Encoding.GetEncoding("gb2312").GetString(b); 
                                dwTest[dcTemp.ColumnName] = s;
                            }
                           
                        }
                        // Copies the lookup values into the order row. If several rows match, each
                        // one overwrites the last, so the final row wins; with no match the
                        // placeholders keep their empty values.
                        dwABPOS["WARWBRT"] = dwTest["WARWBRT"];
                        dwABPOS["WAFBRTL"] = dwTest["WAFBRTL"];
                        dwABPOS["WALAEAEND"] = dwTest["WALAEAEND"];
                        dwABPOS["COMPOSITION"] = dwTest["COMPOSITION"];
                        
                    }
                }
                #endregion
              
                
                // The WASTAMM table is replaced in the DataSet passed in. When called from
                // GetABPOS, that is the per-table copy, not the report's dsTarget.
                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
              
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            
            return dsTarget;
        }

        /// <summary>
        /// Get Supplier Name
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetABFOLGE(DataSet dsTarget, DataRow dwABPOS)
        {
            string StrTableFlag = "ABFOLGE";
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();


                // Reads the distinct supplier names on the position's steps whose ABFMANUELKZ is
                // 'N'.
                orlReadCommand.CommandText = "SELECT DISTINCT B.LSNAME1 FROM ABFOLGE A,LIEFDAT B " +
                 " WHERE A.ABFMANDANT = B.LSMANDANT AND A.ABFLIEFNR = B.LSLIEFNR " +
                 " AND ABFMANUELKZ = 'N' AND ABFMANDANT = '00' AND ABFAUFKRS = :ABFAUFKRS " +
                  " AND ABFAUFLFD = :ABFAUFLFD " +
                  " AND ABFAUFPOS = :ABFAUFPOS ";
                orlReadCommand.Parameters.Add("ABFAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString().Trim();
                orlReadCommand.Parameters.Add("ABFAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString().Trim();
                orlReadCommand.Parameters.Add("ABFAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString().Trim();
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                    string ListCol = "";
                    foreach (DataRow dwTest in dsResult.Tables["ABFOLGE"].Rows)
                    {
                        ListCol = "LSNAME1";
                        byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwTest[ListCol].ToString().Trim()); 
                        String s = System.Text.Encoding.GetEncoding("gb2312").GetString(b); 
                        dwTest[ListCol] = s;
                        // Overwrites the LSNAME1 that GetABPOS took from LIEFDAT. With several
                        // names the last one wins, and with none the ABPOS value stays.
                        dwABPOS["LSNAME1"] = dwTest["LSNAME1"];
                        
                    }
                }
                #endregion

                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }
        
        /// <summary>
        /// Get color description
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetCOLORDES(DataSet dsTarget, DataRow dwABPOS)
        {
            string StrTableFlag = "COLORDES";
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();

                // Reads 30 characters of SDDATEN, starting after its first character, from SDDAT
                // rows whose key starts with '00' and whose next ten characters, trimmed, equal
                // ABPBESCHICH.
                orlReadCommand.CommandText = "SELECT DISTINCT SUBSTR(SDDATEN,2,30) AS COLORDES FROM SDDAT " +
                " WHERE SUBSTR(SDKEY,1,2)='00' AND trim(SUBSTR(SDKEY,3,10))=:ABPBESCHICH " +
                " AND SDSA = '9998' ";
                orlReadCommand.Parameters.Add("ABPBESCHICH", OracleType.NVarChar).Value = dwABPOS["ABPBESCHICH"].ToString().Trim();
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                   
                    string ListCol = "";
                    foreach (DataRow dwTest in dsResult.Tables["COLORDES"].Rows)
                    {
                        ListCol = "COLORDES";
                        byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwTest[ListCol].ToString().Trim()); 
                        String s = System.Text.Encoding.GetEncoding("gb2312").GetString(b); 
                        dwTest[ListCol] = s;
                        // The last matching description wins; with no match COLORDES stays empty.
                        dwABPOS["COLORDES"] = dwTest["COLORDES"];
                        
                    }
                }
                #endregion

                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }

        /// <summary>
        /// Get Price
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet GetABPR(DataSet dsTarget, DataRow dwABPOS)
        {
            string StrTableFlag = "ABPR";
            try
            {
                #region Read DataSet

                orlReadCommand = OracleDB.CreateCommand();

                // ARWERT is divided by 1000, so 12500 gives 12.5, and only rows with ARAFOLGE
                // '000' are read.
                orlReadCommand.CommandText = "SELECT DISTINCT ARWERT/1000 AS PRICE FROM ABPR " +
                    "  WHERE ARAUFKRS =:ARAUFKRS " +
                    "  AND ARAUFLFD = :ARAUFLFD AND ARAUFPOS = :ARAUFPOS AND ARAFOLGE = '000' ";
                orlReadCommand.Parameters.Add("ARAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("ARAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("ARAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = StrTableFlag;
                }
                // Each distinct price overwrites PRICE and is logged in yuan, so the last one is
                // what stays on the row.
                foreach (DataRow dwTest in dsResult.Tables[StrTableFlag].Rows)
                {
                    dwABPOS["PRICE"] = dwTest["PRICE"];
                    Tracer.Speak("价格："+dwTest["PRICE"].ToString()+"元");
                }
                #endregion

                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(StrTableFlag))
                    {
                        dsTarget.Tables[StrTableFlag].Clear();
                    }

                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }

        /// <summary>
        /// GET REPORT DATA
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <returns></returns>
        public DataSet BuildData(DataSet dsTarget, DataRow dwBATCH)
        {
            try
            {
                // Reads the order head first, then the positions with their per-row lookups, then
                // the lots. Each step logs its own errors, so a failure in one step still lets the
                // later steps run on the returned DataSet.
                dsTarget = GetABKOPF(dsTarget,dwBATCH);
                dsTarget = GetABPOS(dsTarget,dwBATCH);
                dsTarget = GetLOT(dsTarget, dwBATCH);

            }
            catch (Exception Err)
            {
                Tracer.Error(Err.StackTrace, Err);
            }
            return dsTarget;
        }
        #endregion
    }
}
