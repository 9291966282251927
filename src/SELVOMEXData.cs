/*
 * Builds and runs the SQL behind the query page and returns its rows as a DataSet whose table is
 * named VKEK. BuildSELVOMEXData is the entry point and simply wraps GetVKEK. GetVKEK reads the
 * filter row: text filters are quote-escaped with SqlText and date bounds are cut down to digits
 * with SqlDigits. The values are then spliced into a two-part UNION ALL statement, which is
 * executed through the inherited Connect2Proxy. Two text columns of the result are then
 * re-decoded. Errors are logged, and an empty DataSet is returned in their place.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace WPFExcelReport
{
    public class SELVOMEXData : BaseFunction
    {
		/// <summary>
		///  A default construct function.
		///  
		/// </summary>
		/// <returns>Null</returns>
		public SELVOMEXData()
		{}
    
		/// <summary>
		/// A construct with parameter dictionary "DicGlobalPara".
		/// </summary>
		/// <param name="DicGlobalPara">A dictionary type article.</param>
		/// <returns>Null</returns>
		public SELVOMEXData(System.Collections.Generic.Dictionary<string, object> DicGlobalPara):
		base(DicGlobalPara)
		{}

        /// <summary>
		/// Usage:			获取VKEK信息
		/// </summary>
		/// <param name="dwUI">查询条件</param>
		/// <returns>DataSet</returns>
		public DataSet GetVKEK(DataRow dwUI)
        {
            // Every filter value in dwUI must be set. The text filters use "AAA" to mean "no
            // filter", and the date filters need an eight-digit yyyyMMdd number at each end, or
            // the SQL below is left with an empty comparison and fails.
            DataSet resultDs;
            // Stays empty unless the query succeeds, so callers get an empty set, never null, on
            // failure.
            DataSet cd = new DataSet();
            string tb1 = "VKEK";
            // Text filters sit inside single-quoted literals, so any quote in them is doubled; for
            // example O'Neil becomes O''Neil.
            string as_pi = SqlText(dwUI["PI"].ToString().Trim());
            string as_art = SqlText(dwUI["ARTICLE"].ToString().Trim());
            string as_sup = SqlText(dwUI["SUP"].ToString().Trim());
            string as_cust = SqlText(dwUI["KUNDNR"].ToString().Trim());
            string as_neuben = SqlText(dwUI["NEUBEN"].ToString().Trim());
            string as_sachbe = SqlText(dwUI["SACHBE"].ToString().Trim());
            // Date bounds are spliced in unquoted as numbers, so only digits are kept; for example
            // "12-34" becomes 1234.
            string as_fromdate = SqlDigits(dwUI["FROMDATE"].ToString().Trim());
            string as_enddate = SqlDigits(dwUI["ENDDATE"].ToString().Trim());
            string as_fromdndate = SqlDigits(dwUI["FROMDNDATE"].ToString().Trim());
            string as_enddndate = SqlDigits(dwUI["ENDDNDATE"].ToString().Trim());
            string as_fromekdate = SqlDigits(dwUI["FROMEKDATE"].ToString().Trim());
            string as_endekdate = SqlDigits(dwUI["ENDEKDATE"].ToString().Trim());

            // In both parts, PI is formed as VKPAUFKRS-number-KDKUNDNA, and TO_NUMBER drops
            // leading zeros ('000123' gives 123). The PI filter is a prefix LIKE, while the other
            // text filters need an exact match after trimming. Stored quantities are scaled by
            // 0.01, so 12345 reads as 123.45. DD is the number of days from today to EKPLTERM.
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // The first SELECT keeps only order positions that have an ABAUFM row leading to a
                // 'PO' row in EKPOS, and applies every filter. The second adds positions with no
                // ABAUFM row at all, putting '' or 0 in the 21 columns that have no purchase data.
                // It ignores the supplier, EKPLTERM and EKPNEUD filters, so such rows appear
                // whatever those filters are. The result is sorted by KUNDNR, then PI, then
                // position.
                orlReadCommand.CommandText = " SELECT DISTINCT A.VKPAUFKRS||'-'||TO_NUMBER(A.VKPAUFLFD)||'-'||TRIM(D.KDKUNDNA) AS PI, "
                                            + "  A.VKPAUFPOS,A.VKPKDKOMM,A.VKPART,A.VKPFARBE,A.VKPMENGE1*0.01 AS VKQTY,A.VKPMEEH,A.VKPLIEFTERM, "
                                            + "  F.LSLIEFNA,C.EKPLSART,C.EKPLSFB,C.EKPME1*0.01 AS EKQTY,C.EKPMEEH,C.EKPWUTERM,C.EKPNEUD, "
                                            + "  C.EKPLTERM,E.VKKANSPZUS,TRIM(D.KDKUNDNA) AS KUNDNR,E.VKKNEUBEN,E.VKKSACHBE, "
                                            + "  to_date(C.EKPLTERM,'YYYYMMDD')-TO_DATE(TO_CHAR(SYSDATE,'YYYYMMDD'),'YYYYMMDD') AS DD "
                                            + "  from VKPOS A,ABAUFM B,EKPOS C,KDSTAMM D,VKKOPF E,LIEFDAT F "
                                            + "  WHERE A.VKPMANDANT = B.ABAMANDANT "
                                            + "  AND A.VKPAUFKRS = B.ABAVKAUFKRS AND A.VKPAUFLFD = B.ABAVKAUFLFD "
                                            + "  AND A.VKPAUFPOS = B.ABAVKAUFPOS AND A.VKPSA <> 'AJ' " 
                                            + "  AND A.VKPERL <>'J' "
                                            + "  AND B.ABAMANDANT = C.EKPMANDANT AND B.ABAAUFKRS = C.EKPAUFKRS " 
                                            + "  AND B.ABAAUFLFD = C.EKPAUFLFD AND B.ABAAUFPOS = C.EKPAUFPOS " 
                                            + "  AND C.EKPSA = 'PO' AND A.VKPMANDANT = D.KDMANDANT " 
                                            + "  AND A.VKPKUNDNR = D.KDKUNDNR AND A.VKPMANDANT = E.VKKMANDANT " 
                                            + "  AND A.VKPAUFKRS = E.VKKAUFKRS AND A.VKPAUFLFD = E.VKKAUFLFD " 
                                            + "  AND E.VKKSA <>'AJ' AND C.EKPMANDANT = F.LSMANDANT AND C.EKPLIEFNR = F.LSLIEFNR " 
                                            + "  AND (A.VKPAUFKRS||'-'||TO_NUMBER(A.VKPAUFLFD)||'-'||TRIM(D.KDKUNDNA) like '" + as_pi + "%' OR '" + as_pi + "' = 'AAA' ) "
                                            + "  AND (trim(A.VKPART) = '" + as_art + "' OR '" + as_art + "' = 'AAA' ) "
                                            + "  AND (trim(F.LSLIEFNA) = '" + as_sup + "' OR '" + as_sup + "' = 'AAA' ) "
                                            + "  AND (trim(D.KDKUNDNA) = '" + as_cust + "' OR '" + as_cust + "' = 'AAA' ) "
                                            + "  AND (trim(E.VKKNEUBEN) = '" + as_neuben + "' OR '" + as_neuben + "' = 'AAA' ) "
                                            + "  AND (trim(E.VKKSACHBE) = '" + as_sachbe + "' OR '" + as_sachbe + "' = 'AAA' ) "
                                            + "  AND (A.VKPLIEFTERM >= " + as_fromdate + " AND "
                                            + "  A.VKPLIEFTERM <= " + as_enddate + ") "
                                            + "  AND (C.EKPLTERM >= " + as_fromdndate + " AND "
                                            + "  C.EKPLTERM <= " + as_enddndate + ") "
                                            + "  AND (C.EKPNEUD >= " + as_fromekdate + " AND "
                                            + "  C.EKPNEUD <= " + as_endekdate + ") "
                                            + "  UNION ALL "
                                            + "  SELECT DISTINCT A.VKPAUFKRS || '-' || TO_NUMBER(A.VKPAUFLFD) || '-' || " 
                                            + "  TRIM(D.KDKUNDNA) AS PI,A.VKPAUFPOS,A.VKPKDKOMM,A.VKPART,A.VKPFARBE, "
                                            + "  A.VKPMENGE1 * 0.01 AS VKQTY,A.VKPMEEH,A.VKPLIEFTERM,'','','',0,'',0,0,0, "
                                            + "  E.VKKANSPZUS,TRIM(D.KDKUNDNA) AS KUNDNR,E.VKKNEUBEN,E.VKKSACHBE, "
                                            + "  0 AS DD "
                                            + "  FROM VKPOS A, KDSTAMM D, VKKOPF E "
                                            + "  WHERE A.VKPSA <> 'AJ' AND A.VKPERL <>'J' "
                                            + "  AND A.VKPMANDANT = D.KDMANDANT AND A.VKPKUNDNR = D.KDKUNDNR "
                                            + "  AND A.VKPMANDANT = E.VKKMANDANT AND A.VKPAUFKRS = E.VKKAUFKRS "
                                            + "  AND A.VKPAUFLFD = E.VKKAUFLFD AND E.VKKSA <> 'AJ' "
                                            + "  AND NOT EXISTS (SELECT 1 FROM ABAUFM B WHERE A.VKPMANDANT = B.ABAMANDANT "
                                            + "  AND A.VKPAUFKRS = B.ABAVKAUFKRS AND A.VKPAUFLFD = B.ABAVKAUFLFD "
                                            + "  AND A.VKPAUFPOS = B.ABAVKAUFPOS) "
                                            + "  AND (A.VKPAUFKRS||'-'||TO_NUMBER(A.VKPAUFLFD)||'-'||TRIM(D.KDKUNDNA) like '" + as_pi + "%' OR '" + as_pi + "' = 'AAA' ) "
                                            + "  AND (trim(A.VKPART) = '" + as_art + "' OR '" + as_art + "' = 'AAA' ) "
                                            + "  AND (trim(D.KDKUNDNA) = '" + as_cust + "' OR '" + as_cust + "' = 'AAA' ) "
                                            + "  AND (trim(E.VKKNEUBEN) = '" + as_neuben + "' OR '" + as_neuben + "' = 'AAA' ) "
                                            + "  AND (trim(E.VKKSACHBE) = '" + as_sachbe + "' OR '" + as_sachbe + "' = 'AAA' ) "
                                            + "  AND (A.VKPLIEFTERM >= " + as_fromdate + " AND "
                                            + "  A.VKPLIEFTERM <= " + as_enddate + " ) "
                                            + "  ORDER BY KUNDNR,1,2 ";

                resultDs = Connect2Proxy(orlReadCommand);

                // With no table returned, nothing is renamed and cd stays empty. Otherwise the
                // first table gets the name the page binds to.
                if (resultDs.Tables.Count > 0)
                {
                    resultDs.Tables[0].TableName = tb1;
                    foreach (DataRow dw in resultDs.Tables[tb1].Rows)
                    {
                        // The text of these two columns is turned back into its raw bytes one
                        // character per byte, using ISO-8859-1, and those bytes are decoded as
                        // GB2312. This gives multi-byte Chinese text. Empty values from the second
                        // SELECT stay empty.
                        byte[] bytes1 = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["EKPLSART"].ToString().Trim());
                        string strcontent1 = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes1);
                        dw["EKPLSART"] = strcontent1;

                        byte[] bytes2 = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["EKPLSFB"].ToString().Trim());
                        string strcontent2 = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes2);
                        dw["EKPLSFB"] = strcontent2;
                    }
                }                
                // Merging copies the rows into cd, the set that is returned.
                cd.Merge(resultDs);
            }
            catch (Exception ex)
            {
                ReflectionStudio.Core.Events.Tracer.Error(ex.StackTrace, ex);
            }
            return cd;
        }

        /// <summary>
        /// Doubles every single quote so that the value cannot end the SQL literal it is placed in.
        /// </summary>
        private static string SqlText(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only the characters 0 to 9, so "12ab34" gives "1234" and a value with no digits
        /// gives an empty string.
        /// </summary>
        private static string SqlDigits(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c >= '0' && c <= '9')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// GetVKEK already catches its own errors, so this catch only covers the merge. The result
        /// is always a new DataSet, which the page merges into its own.
        /// </summary>
        public DataSet BuildSELVOMEXData(DataRow dwUI)
        {
            DataSet ds = new DataSet();
            try
            {
                ds.Merge(GetVKEK(dwUI));
            }
            catch (Exception ex)
            {
                ReflectionStudio.Core.Events.Tracer.Error(ex.StackTrace, ex);
            }
            return ds;
        }
    }
}
