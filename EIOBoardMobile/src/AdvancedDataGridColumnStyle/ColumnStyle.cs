using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EIOBoardMobile;

namespace AdvancedDataGridColumnStyle
{
    /// <summary>
    /// Summary description for ColumnStyle.
    /// </summary>
    public class ColumnStyle : DataGridTextBoxColumn
    {
        #region Private Fields (1) 

        int _numOfColumnsInMiniView;

        #endregion Private Fields 

        #region Constructors (1) 

        /// <summary>
        /// Class C'tor
        /// </summary>
        /// <param name="numOfColumnsInMiniView">Number of attender's columns under normal view, in order to paint their colors</param>
        public ColumnStyle(int numOfColumnsInMiniView)
        {
            this._numOfColumnsInMiniView = numOfColumnsInMiniView;
        }

        #endregion Constructors 

        #region Protected Methods (2) 

        /// <summary>
        /// This method returns the value of cell selected from table's grid.
        /// </summary>
        /// <param name="source">Args are the CurrencyManager</param>
        /// <param name="rowNum">Args are the Row Number</param>
        /// <returns>object</returns>
        protected virtual object GetColumnValueAtRow(CurrencyManager source, int rowNum)
        {
            CheckValidDataSource(source);

            if (PropertyDescriptor == null)
            {
                throw new InvalidOperationException("DataGridColumnNoPropertyDescriptor");
            }

            return PropertyDescriptor.GetValue(source.List[rowNum]);
        }

        /// <summary>
        /// Specify that the cell is a valid data source
        /// </summary>
        /// <param name="value">Args are the CurrencyManager</param>
        protected void CheckValidDataSource(CurrencyManager value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "DataGridColumnStyle.CheckValidDataSource(DataSource value), value == null");
            }

            if (PropertyDescriptor == null)
            {
                throw new InvalidOperationException("DataGridColumnUnbound");
            }
        }

        #endregion Protected Methods 

        #region Private Methods (4) 

        /// <summary>
        /// Called when drawing in column mode and when editing is not in effect.
        /// </summary>
        /// <param name="g">Args are the Graphic to draw</param>
        /// <param name="Bounds">Args are the Rectangle to draw</param>
        /// <param name="Source">Args are the CurrencyManager as Data Source</param>
        /// <param name="RowNum">Args are the Row number</param>
        /// <param name="BackBrush">Args are the Background Brush</param>
        /// <param name="ForeBrush">Args are the Front Brush, for the color setting</param>
        /// <param name="AlignToRight">Args specify whether to align text to right or not</param>
        protected override void Paint(
            Graphics g,
            Rectangle Bounds,
            CurrencyManager Source,
            int RowNum,
            Brush BackBrush,
            Brush ForeBrush,
            bool AlignToRight)
        {
            object objColumnValue = GetColumnValueAtRow(Source, RowNum);
            string cellValue = objColumnValue.ToString();


            //status BackBrush
            if (this.MappingName == "Status")
            {
                string statusColorCode = ((System.Data.DataRowView)Source.List[RowNum]).Row.Table.Rows[RowNum]["ColorCode"].ToString();
                System.Drawing.Color statusColor = HexToRgbColor(statusColorCode);
                BackBrush = new System.Drawing.SolidBrush(statusColor);
            }
            //back brush logic
            //if mini view - color the background by attender's User Color (User1Color, User2Color, User3Color...)
            else if (_numOfColumnsInMiniView > 0)
            {
                String index;
                String colorColumnName;
                String tempColor;
                System.Drawing.Color attenderColor;

                index = (this.MappingName).Substring(4, this.MappingName.Length - 8);
                colorColumnName = String.Format("User{0}Color",index);

                // fetch the current DataRecord color
                tempColor = ((System.Data.DataRowView)Source.List[RowNum]).Row.Table.Rows[RowNum][colorColumnName].ToString();
                attenderColor = tempColor == "" ? Color.White : HexToRgbColor(tempColor);
                BackBrush = new System.Drawing.SolidBrush(attenderColor);
                
            }
            //if normal view - paint background color as white
            else
            {
                BackBrush = new System.Drawing.SolidBrush(Color.White);
            }

            if (this.MappingName == "Comment")
            {
                cellValue = cellValue.Replace("<font color=blue>", "");
                cellValue = cellValue.Replace("</font>", "").Trim();
            }

            //show the returning date and time relative to today
            if (this.MappingName == "DateReturning" || this.MappingName == "TimeReturning")
            {
                string returningDate = "";
                string returningTime = "";
                string tempDate = ((System.Data.DataRowView)Source.List[RowNum]).Row.Table.Rows[RowNum]["DateReturning"].ToString();
                returningTime = "";

                string StatusTypeSys = ((System.Data.DataRowView)Source.List[RowNum]).Row.Table.Rows[RowNum]["StatusTypeSys"].ToString();
                //calculate date and time
                try
                {
                    DateTime tempDateTime = DateTime.Parse(tempDate);
                    string dateToMatchMinDate = tempDateTime.ToShortDateString();
                    if (dateToMatchMinDate == DateTime.MinValue.ToShortDateString())
                    {
                        returningDate = "";
                    }
                    else
                    {
                        returningDate = Functions.DateOffsetObj(tempDate, false).ToString();
                    }
                }
                catch
                {
                    returningDate = "";
                }

                if (String.IsNullOrEmpty(returningDate) || returningDate.ToLower() == "unspecified" || returningDate.ToLower() == "unknown" || returningDate.IndexOf("1900") >= 0 || returningDate.IndexOf("1901") >= 0)
                {
                    //Do not show the word unspecified when attender is in office
                    if (StatusTypeSys == ((int)StatusTypes.InOffice).ToString())
                    {
                        returningDate = "";
                        returningTime = "";
                    }
                    else
                    {
                        returningDate = "Unspecified";
                        returningTime = "";
                    }
                }
                else
                {
                    try
                    {
                        DateTime dt = Convert.ToDateTime(returningDate);
                        returningTime = dt.ToShortTimeString();
                        DateTime dt1 = Convert.ToDateTime(returningDate);
                        dt1 = Convert.ToDateTime(dt1.ToShortDateString());

                        DateTime now = Convert.ToDateTime(DateTime.Now.ToShortDateString());

                        if (dt1 == now)
                        {
                            returningDate = "Today";
                        }
                        else if (dt1 == now.AddDays(1))
                        {
                            returningDate = "Tomorrow";
                        }
                        else                        
                        {
                            returningDate = dt1.ToShortDateString();
                        }
                    }
                    catch (Exception ex) { }
                }


                if (this.MappingName == "DateReturning")
                {
                    cellValue = returningDate;   
                }
                else if (this.MappingName == "TimeReturning")
                {
                    cellValue = returningTime;
                }
            }

            g.FillRectangle(BackBrush, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
            //text
            Font myFont = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Regular);

            //remove "null" from cellValue
            if (cellValue.ToLower() == "null")
            {
                cellValue = "";
            }

            g.DrawString(cellValue, myFont, new SolidBrush(Color.Black), Bounds.X, Bounds.Y);
        }

        /// <summary>
        /// Convert HEX color directive to RGB System format
        /// </summary>
        private Color HexToRgbColor(string hex)
        {
            int r, g, b;

            int color = (int)long.Parse(hex, System.Globalization.NumberStyles.HexNumber);

            r = (color & 0xFF0000) >> 16;
            g = (color & 0xFF00) >> 8;
            b = (color & 0xFF);

            return Color.FromArgb(r, g, b);
        }

        #endregion Private Methods 

    }
}
