/*
 * Builds a one-sheet Excel report named "Finishing" for a single order position. It reads the
 * ABKOPF, ABPOS and LOT tables of the inherited dsSource DataSet and writes their values into
 * named cells through the inherited exAgent. The constructor takes the order keys, company and
 * template path from the parameter dictionary. GetAB05Report opens the template, creates a sheet
 * whose save path and print name come from those keys, and stamps the print date and page number.
 * It then calls the header, position and lot fill methods in that order, and saves and closes
 * last. Each fill method logs and swallows its own exceptions, so one failing table does not stop
 * the others or the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReflectionStudio.Core;
using ReflectionStudio.Core.Events;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core.Support;

namespace WPFExcelReport
{
    class AB05Report : BaseReport
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;

        public OracleCommand orlReadCommand = new OracleCommand();

        public System.Data.DataSet dsResult;
        public System.Data.DataSet setUI = new DataSet();

        string ABPAUFKRS;
        string ABPAUFLFD;
        string ABPAUFPOS;
        string WBBTP;
        string DocType;
        string strCompany;
        string strExcelFile;
        /// <summary>
        /// Shared scratch state for the fill methods: each sets the cell name and value just before
        /// calling SetCellValue, so neither holds anything meaningful between calls.
        /// </summary>
        private string CellName = "";
        private string CellValue = "";


        public AB05Report()
        { 
        
        }

        /// <summary>
        /// Each listed key must be present, or the indexer throws KeyNotFoundException, and each
        /// value must be non-null for ToString. The WBB-prefixed keys fill the fields that build
        /// the sheet's file and print names.
        /// </summary>
        public AB05Report(Dictionary<string, object> dicParamater)
            :base(dicParamater)
        {
            ABPAUFKRS = dicParamater["WBBAUFKRS"].ToString().Trim();
            ABPAUFLFD = dicParamater["WBBAUFLFD"].ToString().Trim();
            ABPAUFPOS = dicParamater["WBBAUFPOS"].ToString().Trim();
            WBBTP = dicParamater["WBBTP"].ToString().Trim();
            DocType = dicParamater["DocType"].ToString().Trim();
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
        }

       

        /// <summary>
        /// Writes one set of named cells per ABPOS row, so with several rows each row writes to the
        /// same cells in turn.
        /// </summary>
        private void FillInOrderPos(DataTable dtSource)
        {
            try
            {
                foreach (DataRow dr in dtSource.Rows)
                {
                    CellName = "FACTORY";
                    CellValue = dr["LSNAME1"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);


                    CellName = "FACTORY1";
                    CellValue = dr["LSNAME1"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "ARTICLE";
                    // The char separators concatenate as text, so ABPART "A1", ABPFARBE "RED" and
                    // ABPVAR "01" give "A1-RED-01".
                    CellValue = dr["ABPART"].ToString().Trim() + '-' + dr["ABPFARBE"].ToString().Trim() + '-' + dr["ABPVAR"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "FINISH";
                    CellValue = dr["ABPBESCHICH"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "COLORDES";
                    CellValue = dr["COLORDES"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "COMPOSITION";
                    CellValue = dr["COMPOSITION"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "GREIGEWIDTH";
                    CellValue = dr["WARWBRT"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "FINISHWIDTH";
                    CellValue = dr["WAFBRTL"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "STARTDATE";
                    // STARTDATE is the day the report runs, not a value from the row.
                    CellValue = DateTime.Today.ToShortDateString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "ENDDATE";
                    CellValue = dr["ABPENDDAT"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "PRICE";
                    CellValue = dr["PRICE"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "GREIGEQTY";
                    // QTY and GREIGEQTY are joined around the 匹 character, so QTY "12" and
                    // GREIGEQTY "500" give "12匹500".
                    CellValue = dr["QTY"].ToString().Trim() + '匹'  +dr["GREIGEQTY"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "YARDQTY";
                    CellValue = dr["YARDQTY"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "CONTRACTION";
                    // WALAEAEND "3" is written as "3%".
                    CellValue = dr["WALAEAEND"].ToString().Trim()+ '%';
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "COMMENTS";
                    // Only runs of eight spaces shrink to one and nothing is trimmed, so sixteen
                    // spaces become two. The two texts sit on separate lines in the cell.
                    CellValue = dr["COMS"].ToString().Replace("        ", " ")+ System.Environment.NewLine + dr["REMARK"].ToString().Replace("        ", " ");
                    exAgent.SetCellValue(CellName, CellValue, true);

                }
            }
            catch (Exception ex)
            {
                // A failure in any row ends the loop, leaving that row's later cells and any
                // further rows unwritten; only the stack trace and exception are logged.
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Fills the order header cells from each ABKOPF row.
        /// </summary>
        private void FillInOrder(DataTable dtSource)
        {
            try
            {
                foreach (DataRow dr in dtSource.Rows)
                {
                    CellName = "COMORDER";
                    CellValue = dr["ABKKDZEICH"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "REMARK";
                    CellValue = dr["ABKAUFTTXT1"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "OPENDATE";
                    CellValue = dr["ABKAEDAT"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "STAFF";
                    CellValue = dr["HRNNAME"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Fills the order and lot cells from each LOT row.
        /// </summary>
        private void FillInLot(DataTable dtSource)
        {
            try
            {
                foreach (DataRow dr in dtSource.Rows)
                {
                    CellName = "ORDER";
                    CellValue = dr["ORDERNO"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "LOT";
                    CellValue = dr["WBBDPART"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        public void GetAB05Report(string fileType)
        {
            // LINQ
            var ABPOS = from dwABPOS in dsSource.Tables["ABPOS"].AsEnumerable()
                             select dwABPOS;

            string sourceFile = "";
            string strPrint = "";

            // for EXCEL
            string sheetName = "Finishing";
            // Only "EXCEL" opens and fills a workbook; any other value falls through to the
            // save-and-close step with nothing filled.
            switch (fileType)
            {
                case "EXCEL":
                   
                    //1.Open excel file
                    exAgent.Open(strExcelFile);
                    exAgent.Company = strCompany;
                    exAgent.strExcelFile = strExcelFile;

                    //2.Create/Open excel sheet
                    //excel file name
                    sourceFile = "C:\\intex.w\\Report\\" + ABPAUFKRS + ABPAUFLFD + ABPAUFPOS + ".xls";

                    // strPrint first carries the sheet's print name, e.g. "AB_12_3_TP", and is
                    // then reused below for the print date.
                    strPrint = ABPAUFKRS + "_" + ABPAUFLFD + "_" + ABPAUFPOS + "_" + WBBTP;
                    exAgent.CreateNewSheet(sourceFile, sheetName, strPrint, "", "");

                    //3.Set print date
                    CellName = "PrintDate";
                    // Date and time follow the current culture's short formats, joined by one
                    // space.
                    strPrint = DateTime.Today.ToShortDateString() + " ";
                    strPrint = strPrint + DateTime.Now.ToShortTimeString();
                    exAgent.SetCellValue(CellName, strPrint, true);   //print date

                    //解决页数不正确的问题
                    CellName = "PageNum";
                    strPrint = "1";
                    exAgent.SetCellValue(CellName, strPrint, true);

                    // A missing table makes the lookup return null. The fill method then fails
                    // inside its own try and only logs, so the remaining fills and the save still
                    // run.
                    FillInOrder(dsSource.Tables["ABKOPF"]);          //订单头
                    FillInOrderPos(dsSource.Tables["ABPOS"]);               //订单项目
                    FillInLot(dsSource.Tables["LOT"]);               //LOT

                    break;

              
               
            }

            //4. Close excel sheet and save changes
            if (exAgent != null)
            {
                // Runs after the switch, so the workbook is saved and closed whatever fileType
                // was.
                exAgent.Save("");
                exAgent.Close();         //close excel DB
            }

        }

        /// <summary>
        /// Scans worksheet rows 4 to 15 and hides each row whose value read through GetRangeValue
        /// is the string "0".
        /// </summary>
        private void HideNullRow()
        {
            int i;
            int tmpI;
            int intStart;
            int intEnd;
            object objValue;
            try
            {
                //要先确定是从第几行开始（第一步暂时为4，最后一步：15）
                i = 0;
                tmpI = 1;
                intStart = 4;
                intEnd = 15;
                for (int j = intStart; j <= intEnd; j++)
                {
                    objValue = exAgent.GetRangeValue(j, j, 1, 11);
                    // A value that is not a string makes the cast throw, which the catch logs, and
                    // the rest of the scan is skipped.
                    if ((string)objValue == "0")
                    {
                        i = i + 1;
                        // tmpI stays 1, so each call covers only row j.
                        exAgent.HideRows(j, tmpI, j, tmpI);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }
}
