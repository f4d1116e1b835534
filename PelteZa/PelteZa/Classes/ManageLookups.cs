/*
 * Builds lookup tables of data values for placeholders written as ●Table.Column● inside a
 * rich-text template held as XAML text. Parse scans a working copy of the template one placeholder
 * at a time and, for each report table, maps every placeholder naming that table to the values it
 * should show. GetFullColumnName rebuilds a placeholder whose text is split across several Text
 * attributes. ValueToBeReplaced returns the raw span from an opening bullet to the next one, and
 * ReplaceValueIfNottable cuts such a span when it names another table. Top-level tables yield the
 * row at pCount, child tables the rows linked to that parent row, and grid mode every row of one
 * table.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using MineRo.Model;
using MineRo.DataBase;
using MineRo.Utility;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders.Xaml;
using Telerik.Windows.Documents.Model;

namespace PelteZa.Classes
{
    public class ManageLookups
    {

        PO po = null;
        POInfo poInfo = null;

        public ManageLookups()
        {
        }
        

        #region parse table Names


        /// <summary>
        /// Returns each table name mapped to a dictionary from placeholder key, such as
        /// ●Order.Amount●, to its values. Without IsGrid, pCount is the row index of the current
        /// top-level record; with IsGrid it instead picks the one table from tables. A placeholder
        /// that appears more than once keeps a single key, because each match overwrites it.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<string>>> Parse(Telerik.Windows.Controls.RadRichTextBox richTextBox, string html, DataSet result,
        DataSet relation, List<ReportTableVO> tables, int pCount, bool IsGrid)
        {
            Dictionary<string, Dictionary<string, List<string>>> dicReturn = new Dictionary<string, Dictionary<string, List<string>>>();
            // strCopy keeps the template as passed in, so every table's scan restarts from the
            // full text, while html loses each matched placeholder and is only tested for
            // remaining bullets.
            string strCopy = html;

            RadRichTextBox radRichTextBoxAhed = new RadRichTextBox();
            XamlFormatProvider xamlFormatProvider = new XamlFormatProvider();

            radRichTextBoxAhed.Document = xamlFormatProvider.Import(html);

            if (!IsGrid)
            {


                for (int i = 0; i < tables.Count; i++)
                {
                    int pRelationIndex = 0;
                    ReportTableVO vo = tables[i];
                    string pTableName = string.Empty;

                    #region get parent Tabel
                    // The loop does not stop at a match, so when several relation rows name this
                    // table the last one supplies the parent name and pRelationIndex.
                    for (int k = 0; k < relation.Tables[0].Rows.Count; k++)
                    {
                        if (relation.Tables[0].Rows[k]["TableName"].ToString().Equals(vo.TableName))
                        {
                            pTableName = relation.Tables[0].Rows[k]["PTableName"].ToString();
                            pRelationIndex = k;
                        }
                    }
                    #endregion 

                    // No parent means a top-level table: each placeholder gets the single value
                    // from row pCount.
                    if (pTableName == null || pTableName == "")
                    {
                        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

                        string strChild = strCopy;
                        // Each pass records or discards the first placeholder left in strChild and
                        // cuts it out, so the loop ends once no bullet remains.
                        while (strChild.Contains("●"))
                        {
                            // Text from the first bullet onward; the following call rebuilds the
                            // clean placeholder name from it even when the XAML splits it across
                            // runs.
                            string strFirstParse = strChild.Substring(strChild.IndexOf("●"));

                            //stripingColumnnames
                            strFirstParse = GetFullColumnName(strFirstParse, radRichTextBoxAhed);

                            string strOldCol = strFirstParse;

                            bool isTableNameIsFound = false;
                            // Entered only when the rebuilt name belongs to this table; clearing
                            // strFirstParse after handling the match ends it.
                            while (strFirstParse.Contains("●" + vo.TableName + "."))
                            {
                                string strGetReplaceValue = "";
                                try
                                {
                                    strFirstParse = strChild.Substring(strChild.IndexOf("●"));
                                    strFirstParse = strFirstParse.Remove(0, 1);
                                    // The raw span to cut: 'Order.Amount● …' gives
                                    // '●Order.Amount●', which may still contain markup between the
                                    // bullets.
                                    strGetReplaceValue = ValueToBeReplaced(strFirstParse);
                                    // Anything from the first '(' on is dropped, so
                                    // '●Order.Amount(x)●' is treated as column Amount.
                                    if (strOldCol.Contains("("))
                                    {
                                        strOldCol = strOldCol.Substring(0, strOldCol.IndexOf("("));
                                    }

                                    if (html.Contains("●"))
                                    {
                                        strOldCol = strOldCol.Substring(strOldCol.IndexOf(".") + 1);

                                        List<string> lstColValue = new List<string>();
                                        strOldCol = strOldCol.Replace("●", "").Trim();
                                        string strValue = string.Empty;
                                        // If the table has fewer than pCount + 1 rows, the
                                        // placeholder still gets an entry, holding one empty
                                        // string.
                                        if (result.Tables[vo.TableName].Rows.Count > pCount)
                                        {
                                            strValue = result.Tables[vo.TableName].Rows[pCount][strOldCol].ToString();
                                        }
                                        lstColValue.Add(strValue);
                                        // The key is rebuilt from the table and column names, so
                                        // it is the same however the template split the
                                        // placeholder.
                                        dic["●" + vo.TableName + "." + strOldCol + "●"] = lstColValue;
                                        // Every occurrence of the raw span goes from both strings,
                                        // so repeated copies of the same placeholder are not
                                        // visited again.
                                        html = html.Replace(strGetReplaceValue, "");
                                        strChild = strChild.Replace(strGetReplaceValue, "");
                                        strFirstParse = "";
                                        isTableNameIsFound = true;


                                    }
                                }
                                catch
                                {
                                    // A missing table or column throws; the placeholder is then
                                    // dropped with no entry so the scan can still advance.
                                    html = html.Replace(strGetReplaceValue, "");
                                    strChild = strChild.Replace(strGetReplaceValue, "");
                                    strFirstParse = "";
                                }


                            }
                            // The placeholder names another table; cutting it lets the next pass
                            // reach the following one.
                            if (!isTableNameIsFound)
                            {
                                ReplaceValueIfNottable(strFirstParse, ref strChild);
                                strFirstParse = "";
                            }


                        }
                        // Every table gets an entry, empty when the template names none of its
                        // columns.
                        dicReturn[vo.TableName] = dic;

                    }
                    else
                    {
                        // A child table: each placeholder gets the values from every child row
                        // linked to parent row pCount, in row order.
                        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

                        string strChild = strCopy;
                        while (strChild.Contains("●"))
                        {
                            string strFirstParse = strChild.Substring(strChild.IndexOf("●"));
                            //stripingColumnnames
                            strFirstParse = GetFullColumnName(strFirstParse, radRichTextBoxAhed);
                            string strOldCol = strFirstParse;
                            bool isTableNameIsFound = false;

                            while (strFirstParse.Contains("●" + vo.TableName + "."))
                            {
                                strFirstParse = strChild.Substring(strChild.IndexOf("●"));
                                strFirstParse = strFirstParse.Remove(0, 1);
                                string strGetReplaceValue = ValueToBeReplaced(strFirstParse);
                                strOldCol = strOldCol.Replace("●", "").Trim();
                                if (strOldCol.Contains("("))
                                {
                                    strOldCol = strOldCol.Substring(0, strOldCol.IndexOf("("));
                                }
                                if (html.Contains("●"))
                                {
                                    try
                                    {

                                        strOldCol = strOldCol.Substring(strOldCol.IndexOf(".") + 1);

                                        List<string> lstColValue = new List<string>();

                                        // With no link column the tables are joined on
                                        // <parent>_ID: for parent Order, the child rows whose
                                        // Order_ID equals that of Order row pCount are kept.
                                        if (Util.GetValueOfString(relation.Tables[0].Rows[pRelationIndex]["ColumnName"]).Length == 0)
                                        {
                                            for (int o = 0; o < result.Tables[vo.TableName].Rows.Count; o++)
                                            {
                                                if (Util.GetValueOfInt(result.Tables[vo.TableName].Rows[o][pTableName + "_ID"]) == Util.GetValueOfInt(result.Tables[pTableName].Rows[pCount][pTableName + "_ID"]))
                                                {
                                                    lstColValue.Add(Convert.ToString(result.Tables[vo.TableName].Rows[o][strOldCol]));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Otherwise the named column must have the same text
                                            // in the child row and in parent row pCount.
                                            for (int o = 0; o < result.Tables[vo.TableName].Rows.Count; o++)
                                            {
                                                // parent and child column Name match

                                                if (result.Tables[vo.TableName].Rows[o][Util.GetValueOfString(relation.Tables[0].Rows[pRelationIndex]["ColumnName"])].ToString().Equals(
                                                    result.Tables[pTableName].Rows[pCount][Util.GetValueOfString(relation.Tables[0].Rows[pRelationIndex]["ColumnName"])].ToString()))
                                                {
                                                    lstColValue.Add(Convert.ToString(result.Tables[vo.TableName].Rows[o][strOldCol]));
                                                }
                                            }
                                        }

                                        dic["●" + vo.TableName + "." + strOldCol + "●"] = lstColValue;
                                    }
                                    catch { }
                                    // The span is removed whether or not the lookup above threw,
                                    // which keeps the outer loop moving.
                                    html = html.Replace(strGetReplaceValue, "");
                                    strChild = strChild.Replace(strGetReplaceValue, "");
                                    isTableNameIsFound = true;
                                    strFirstParse = "";

                                }



                            }
                            if (!isTableNameIsFound)
                            {
                                ReplaceValueIfNottable(strFirstParse, ref strChild);
                                strFirstParse = "";
                            }
                        }
                        dicReturn[vo.TableName] = dic;
                    }
                }
            }
            else
            {
                // Grid mode fills only the one table chosen by pCount, and each placeholder lists
                // that column for all of its rows.
                ReportTableVO vo = tables[pCount];
                Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

                string strChild = strCopy;
                while (strChild.Contains("●"))
                {
                    string strFirstParse = strChild.Substring(strChild.IndexOf("●"));
                    //stripingColumnnames
                    strFirstParse = GetFullColumnName(strFirstParse, radRichTextBoxAhed);
                    string strOldCol = strFirstParse;
                    bool isTableNameIsFound = false;
                    while (strFirstParse.Contains("●" + vo.TableName + "."))
                    {
                        strFirstParse = strChild.Substring(strChild.IndexOf("●"));
                        strFirstParse = strFirstParse.Remove(0, 1);
                        string strGetReplaceValue = ValueToBeReplaced(strFirstParse);
                        strOldCol = strOldCol.Replace("●", "").Trim();
                        if (strOldCol.Contains("("))
                        {
                            strOldCol = strOldCol.Substring(0, strOldCol.IndexOf("("));
                        }
                        // When the bullet was the last character, the span is a lone bullet, so
                        // the replaces strip every bullet and the scan ends.
                        if (strFirstParse.Trim().Length == 0)
                        {
                            html = html.Replace(strGetReplaceValue, "");
                            strChild = strChild.Replace(strGetReplaceValue, "");
                            continue;
                        }
                        if (html.Contains("●"))
                        {
                            List<string> lstColValue = new List<string>();

                            strOldCol = strOldCol.Substring(strOldCol.IndexOf(".") + 1);

                            strOldCol = strOldCol.Replace("●", "").Trim();
                            try
                            {
                                for (int i = 0; i < result.Tables[vo.TableName].Rows.Count; i++)
                                {
                                    lstColValue.Add(Convert.ToString(result.Tables[vo.TableName].Rows[i][strOldCol]));
                                }

                                dic["●" + vo.TableName + "." + strOldCol + "●"] = lstColValue;
                            }
                            catch { }
                            html = html.Replace(strGetReplaceValue, "");
                            strChild = strChild.Replace(strGetReplaceValue, "");
                            strFirstParse = "";
                            isTableNameIsFound = true;
                        }

                    }
                    if (!isTableNameIsFound)
                    {
                        ReplaceValueIfNottable(strFirstParse, ref strChild);
                        strFirstParse = "";
                    }
                }
                dicReturn[vo.TableName] = dic;
            }
            return dicReturn;
        }

        /// <summary>
        /// Cuts from strCopy every copy of the raw span from the first bullet through the next one.
        /// With no closing bullet the span is a lone bullet, so all bullets are removed and the
        /// caller's loop stops.
        /// </summary>
        private void ReplaceValueIfNottable(string col, ref string strCopy)
        {
            if (col.Contains("●"))
            {
                col = strCopy.Substring(strCopy.IndexOf("●"));
                col = col.Remove(0, 1);
                col = col.Substring(0, col.IndexOf("●") + 1);
                strCopy = strCopy.Replace("●" + col, "");
            }
        }


        /// <summary>
        /// Returns the text up to and including the next bullet, with one bullet put in front: for
        /// 'Order.Amount●x' that is '●Order.Amount●'. With no closing bullet it returns just '●'.
        /// </summary>
        private string ValueToBeReplaced(string col)
        {
            if (col.StartsWith("●"))
            {
                col = col.Remove(0, 1);
            }
            string str = col.Substring(0, col.IndexOf("●") + 1);
            str = "●" + str;
            return str;
        }


        /// <summary>
        /// Takes text starting at a bullet and returns the placeholder as ●Table.Column●, joining
        /// the fragments when XAML markup splits it over several Text attributes.
        /// </summary>
        private string GetFullColumnName(string col, RadRichTextBox rchTextBox)
        {
            string txt = string.Empty;
            string str = col;
            if (col.Contains("/>"))
            {

                col = col.Substring(0, col.IndexOf("/>"));
                // Quotes and backslashes around attribute values become spaces so that trimming
                // removes them.
                col = col.Replace('"', ' ').Replace("\\", " ").Trim();
                txt = col;
                // Two bullets before the first '/>' mean the whole placeholder sits in one
                // attribute and can be returned directly.
                if (txt.Where(el => el == '●').Count() == 2)
                {
                    txt = txt.Remove(0, 1);
                    txt = txt.Substring(0, txt.IndexOf("●") + 1);
                    return "●" + txt.Trim();
                }
                if (str.StartsWith("●"))
                {
                    str = str.Remove(0, 1);
                }

                // str now spans from after the opening bullet to the closing one, including any
                // markup between fragments.
                str = str.Substring(0, str.IndexOf("●") + 1);
                while (str.Contains("Text="))
                {
                    // The offset of 6 skips 'Text=' and its opening quote. For ●Order." /><Run
                    // Text="Amount● …, txt starts as ●Order. and gains Amount●, giving
                    // ●Order.Amount●.
                    str = str.Substring(str.IndexOf("Text=") + 6);
                    if (str.Contains("●") && !str.Contains("Text="))
                    {
                        // This is the last fragment: it holds the closing bullet and is appended
                        // whole.
                        txt += str.Trim();
                    }
                    else
                    {
                        // This is a middle fragment: its value up to '/>' is appended after
                        // cleaning.
                        col = str.Substring(0, str.IndexOf("/>"));
                        col = col.Replace('"', ' ').Replace("\\", " ").Trim();
                        txt += col;
                    }
                }
            }
            // Drops the leading bullet and anything after the closing one, then puts one bullet
            // back.
            txt = txt.Remove(0, 1);
            txt = txt.Substring(0, txt.IndexOf("●") + 1);


            return "●" + txt.Trim();
        }



        #endregion parse table Names
    }
}
