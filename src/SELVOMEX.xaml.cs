/*
 * Runs a filtered query over order and purchase rows, shows the result in a grid and exports it to
 * Excel. SetUp must run first: it takes the Oracle connection, parameter set and service proxy
 * from the host's dictionary, creates the SELVOMEXData helper and defines the string columns of
 * the filter table. Window_Loaded then creates the single filter row. The date pickers store
 * yyyyMMdd strings in fields. The query button copies the text boxes and those date fields into
 * the filter row, sends it to BuildSELVOMEXData and binds the returned VKEK table to the grid. The
 * Excel button hands the same result set to SELVOMEXReport.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;

using ReflectionStudio.Core.Events;

using ReflectionStudio.Components.UserControls;

using System.Data.OracleClient;

namespace WPFExcelReport
{
    /// <summary>
    /// SELVOMEX.xaml 的交互逻辑
    /// </summary>
    public partial class SELVOMEX : DocumentBase
    {
        /// <summary>
        /// Taken from the SetUp dictionary and shared with m_Data, m_DataX and INTEXDBC, so all
        /// queries use one connection.
        /// </summary>
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        public DataSet dsResult;
        /// <summary>
        /// Query helper created in SetUp and also used to turn date picker selections into strings;
        /// any event that fires before SetUp throws here and is only logged.
        /// </summary>
        private SELVOMEXData m_Data;
        /// <summary>
        /// Built fresh on every export, with the full dictionary, so that its exAgent can be handed
        /// to the report.
        /// </summary>
        private SELVOMEXData m_DataX;
        public DataSet dsParamaters;
        public DataRow dwABPOS;
        public INTEX.DataBase.Tools.INTEXDBC INTEXDBC;
        /// <summary>
        /// Holds the last query result. It is cleared at the start of each query and read as-is by
        /// the Excel export, so an export shows whatever the grid last showed.
        /// </summary>
        public DataSet setUI = new DataSet();
        /// <summary>
        /// The single filter row, created in Window_Loaded from tableUI and never added to it; it
        /// is reused and overwritten on each query.
        /// </summary>
        private DataRow dwUI;
        private DataTable tableUI;
        /// <summary>
        /// Date bounds as yyyyMMdd strings, empty until a picker sets them. A query replaces an
        /// empty one with its default, and that default then stays in the field until a picker
        /// changes it.
        /// </summary>
        private string fromshippingdate = "";
        private string endshippingdate = "";
        private string fromdndate = "";
        private string enddndate = "";
        private string fromekdate = "";
        private string endekdate = "";
        public SELVOMEX()
        {
            this.InitializeComponent();
            this.Name = "订单交期";
        }

        /// <summary>
        /// Casts three required dictionary entries, "OracleDB", "dsParamaters" and "proxy"; a
        /// missing key or a wrong type throws out of SetUp.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            base.SetUp(dicParamater);
            this.InitializeComponent();
            this.dicParamater = dicParamater;
            this.OracleDB = (OracleConnection)dicParamater["OracleDB"];
            this.dsParamaters = (DataSet)dicParamater["dsParamaters"];
            this.proxy = (IntexReptServBLClient)dicParamater["proxy"];

            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

            // The helper gets its connection and proxy by field assignment because it is built
            // with its parameterless constructor.
            this.m_Data = new SELVOMEXData();
            this.m_Data.OracleDB = this.OracleDB;
            this.m_Data.proxy = this.proxy;
            this.INTEXDBC = new INTEX.DataBase.Tools.INTEXDBC(this.OracleDB, this.proxy);

            // These column names are the keys GetVKEK reads from the row, so renaming one here
            // means renaming it there too.
            tableUI = new DataTable("UIData");
            tableUI.Columns.Add("ARTICLE", System.Type.GetType("System.String"));
            tableUI.Columns.Add("PI", System.Type.GetType("System.String"));
            tableUI.Columns.Add("SUP", System.Type.GetType("System.String"));
            tableUI.Columns.Add("KUNDNR", System.Type.GetType("System.String"));
            tableUI.Columns.Add("NEUBEN", System.Type.GetType("System.String"));
            tableUI.Columns.Add("SACHBE", System.Type.GetType("System.String"));
            tableUI.Columns.Add("FROMDATE", System.Type.GetType("System.String"));
            tableUI.Columns.Add("ENDDATE", System.Type.GetType("System.String"));
            tableUI.Columns.Add("FROMDNDATE", System.Type.GetType("System.String"));
            tableUI.Columns.Add("ENDDNDATE", System.Type.GetType("System.String"));
            tableUI.Columns.Add("FROMEKDATE", System.Type.GetType("System.String"));
            tableUI.Columns.Add("ENDEKDATE", System.Type.GetType("System.String"));
        }

        private void InitDataBinding()
        {

        }

        /// <summary>
        /// Creates dwUI, so a query run before the page has loaded fails on a null row, and that
        /// failure is only logged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dwUI = tableUI.NewRow();
                InitDataBinding();

                this.txtKUNDNR.Focus();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Also called from the Enter-key handler with null arguments, which is fine because
        /// neither argument is read.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                //设定参数
                //  调用后台函数去取资料
                setUI.Clear();
                // Accepting the cleared state leaves setUI empty before the new result is merged
                // in, so no rows from the last query remain.
                setUI.AcceptChanges();
                //设定UI参数
                string as_art = txtARTICLE.Text.Trim();
                string as_sup = txtSUP.Text.Trim();
                string as_cust = txtKUNDNR.Text.Trim();
                string as_neuben = txtNEUBEN.Text.Trim();
                string as_sachbe = txtSACHBE.Text.Trim();
                string as_pi = txtPI.Text.Trim();

                // "AAA" is the value GetVKEK reads as "no filter" for each text field. A user who
                // really types AAA therefore gets every row, not rows matching AAA.
                if (as_art == "")
                {
                    as_art = "AAA";
                }
                if (as_sup == "")
                {
                    as_sup = "AAA";
                }
                if (as_cust == "")
                {
                    as_cust = "AAA";
                }
                if (as_neuben == "")
                {
                    as_neuben = "AAA";
                }
                if (as_sachbe == "")
                {
                    as_sachbe = "AAA";
                }
                if (as_pi == "")
                {
                    as_pi = "AAA";
                }
                // Empty date bounds become an open range. Because the SQL compares dates as
                // eight-digit numbers, 20000000 is below any yyyyMMdd date from year 2000 on, and
                // 99999999 is above every such date.
                if (fromshippingdate == "")
                {
                    fromshippingdate = "20000000";
                }
                if (endshippingdate == "")
                {
                    endshippingdate = "99999999";
                }
                if (fromdndate == "")
                {
                    fromdndate = "20000000";
                }
                if (enddndate == "")
                {
                    enddndate = "99999999";
                }
                if (fromekdate == "")
                {
                    fromekdate = "20000000";
                }
                if (endekdate == "")
                {
                    endekdate = "99999999";
                }
                dwUI["ARTICLE"] = as_art;
                dwUI["SUP"] = as_sup;
                dwUI["PI"] = as_pi;
                dwUI["KUNDNR"] = as_cust;
                dwUI["NEUBEN"] = as_neuben;
                dwUI["SACHBE"] = as_sachbe;
                dwUI["FROMDATE"] = fromshippingdate;
                dwUI["ENDDATE"] = endshippingdate;
                dwUI["FROMDNDATE"] = fromdndate;
                dwUI["ENDDNDATE"] = enddndate;
                dwUI["FROMEKDATE"] = fromekdate;
                dwUI["ENDEKDATE"] = endekdate;
                // BuildSELVOMEXData returns an empty DataSet when the query fails, so the grid is
                // then left with no rows rather than an exception.
                setUI.Merge(m_Data.BuildSELVOMEXData(dwUI));

                // If no table came back, Tables["VKEK"] is null and the grid is bound to nothing.
                MasterDg.DataContext = setUI.Tables["VKEK"];
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void btnEXCEL_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new helper is created per click. Its Excel application is hidden while the
                // report writes into it.
                this.m_DataX = new SELVOMEXData(this.dicParamater);
                this.m_DataX.exAgent._app.Visible = false;
                this.m_DataX.OracleDB = this.OracleDB;
                this.m_DataX.proxy = this.proxy;
                SELVOMEXReport report = new SELVOMEXReport(dicParamater);
                // The report reads setUI directly, so clicking before any query exports an empty
                // set.
                report.dsSource = setUI;
                report.PrintType = "OpenExcel";
                report.exAgent = m_DataX.exAgent;
                report.WriteExcelReport("EXCEL");
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void FROM_SHIPPING_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing first means that if GetDate throws, the field stays empty and the next
                // query falls back to the open default instead of a stale date.
                fromshippingdate = "";
                fromshippingdate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void END_SHIPPING_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                endshippingdate = "";
                endshippingdate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Enter in a text box runs the same query as the button, using the filters as they stand.
        /// </summary>
        private void txtART_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.btnQuery_Click(null, null);
            }
        }

        private void FROM_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                fromdndate = "";
                fromdndate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void END_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                enddndate = "";
                enddndate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void DataGridTextColumn_Selected(object sender, RoutedEventArgs e)
        {

        }

        private void FROM_EK_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                fromekdate = "";
                fromekdate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void END_EK_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                endekdate = "";
                endekdate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }
}
