/*
 * Exports a DataTable as an .xls download and imports an uploaded workbook into a string-only
 * DataTable using NPOI. The two-argument ExcelInHasImage opens the file through the one-argument
 * overload, copies its status and flattens the first sheet with CellText. GetColumnsName locates
 * columns by header alias or position. GetString, GetLong and GetDecimal validate cell values row
 * by row and append readable messages to a shared error string instead of throwing.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Lanravia
{
    /// <summary>
    /// Excel 导入导出（NPOI）
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// 把 DataTable 以 .xls 文件输出到当前请求（isHasTitle 时第一行为列名）
        /// </summary>
        public static void ExcelXLSOut(DataTable dt, string fileName, bool isHasTitle)
        {
            // HSSFWorkbook writes the legacy .xls format, which allows at most 65536 rows per
            // sheet, title row included.
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            // The shared counter starts the data at row 1 when a title row was written and at row
            // 0 otherwise.
            int rowIndex = 0;
            if (isHasTitle)
            {
                IRow title = sheet.CreateRow(rowIndex++);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    title.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);
                }
            }
            foreach (DataRow dr in dt.Rows)
            {
                IRow row = sheet.CreateRow(rowIndex++);
                // Every value is written as a string cell, so numbers and dates arrive in Excel as
                // text.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    //单元格最多 32767 个字符
                    row.CreateCell(i).SetCellValue(StringHelper.GetLength(Convert.ToString(dr[i]), 32767));
                }
            }
            using (var ms = new MemoryStream())
            {
                workbook.Write(ms);
                // The whole workbook is buffered in memory before it is sent.
                PrintHelper.Output(ms.ToArray(), "application/vnd.ms-excel", fileName);
            }
        }

        /// <summary>
        /// 读取上传的 Excel（.xls/.xlsx，站点相对路径），返回工作簿
        /// </summary>
        public static ResultModel<IWorkbook> ExcelInHasImage(string filePath)
        {
            var result = new ResultModel<IWorkbook>("ExcelIn");
            try
            {
                // FileShare.ReadWrite lets the file open even while another handle has it open for
                // writing.
                using (var stream = new FileStream(FileHelper.MapPath(filePath), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // WorkbookFactory picks .xls or .xlsx from the stream contents, not from the
                    // file extension.
                    result.Set(true, 0, "读取Excel成功", WorkbookFactory.Create(stream));
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or an unreadable format, becomes errorCode
                // 5006 with no content.
                result.Set(false, 5006, "读取Excel失败:" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 读取上传的 Excel，返回工作簿及第一个工作表的数据（isHasTitle 时第一行为列名，否则列名为 Column1、Column2…；值为文本；工作表为空时 dt 为 null）
        /// </summary>
        public static ResultModel<(IWorkbook workbook, DataTable dt)> ExcelInHasImage(string filePath, bool isHasTitle)
        {
            var result = new ResultModel<(IWorkbook workbook, DataTable dt)>("ExcelIn");
            var read = ExcelInHasImage(filePath);
            // The status is copied first and content is assigned only at the end, so a failed read
            // returns with content left at its default.
            result.Set(read.success, read.errorCode, read.showMessage);
            if (!read.success)
            {
                return result;
            }
            DataTable dt = null;
            ISheet sheet = read.content.NumberOfSheets > 0 ? read.content.GetSheetAt(0) : null;
            if (sheet != null && sheet.PhysicalNumberOfRows > 0)
            {
                dt = new DataTable();
                int firstRow = sheet.FirstRowNum;
                // The column count is the widest row's LastCellNum, which is one past its last
                // cell index, and a missing row counts as 0. With rows covering A–C and A–E this
                // gives 5.
                int columnCount = Enumerable.Range(firstRow, sheet.LastRowNum - firstRow + 1).Max(i => (int?)sheet.GetRow(i)?.LastCellNum ?? 0);
                IRow titleRow = isHasTitle ? sheet.GetRow(firstRow) : null;
                for (int i = 0; i < columnCount; i++)
                {
                    string name = CellText(titleRow?.GetCell(i)).Trim();
                    // A blank or repeated header gets a positional name: headers "Name", "",
                    // "Name" become "Name", "Column2", "Column3". Without a title row every header
                    // is blank, which gives Column1…ColumnN.
                    if (name == "" || dt.Columns.Contains(name))
                    {
                        name = "Column" + (i + 1);
                    }
                    dt.Columns.Add(name, typeof(string));
                }
                for (int r = isHasTitle ? firstRow + 1 : firstRow; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    // Missing rows and cells yield "", so every row has exactly columnCount
                    // values.
                    var values = Enumerable.Range(0, columnCount).Select(i => CellText(row?.GetCell(i))).ToArray();
                    // Rows whose cells are all blank are dropped, so a DataTable row index no
                    // longer matches the sheet row number after such a row.
                    if (values.Any(m => m.Trim() != ""))
                    {
                        dt.Rows.Add(values);
                    }
                }
            }
            result.content = (read.content, dt);
            return result;
        }

        /// <summary>
        /// 单元格文本（公式取计算结果，日期为 yyyy-MM-dd HH:mm:ss）
        /// </summary>
        private static string CellText(ICell cell)
        {
            if (cell == null)
            {
                return "";
            }
            // A formula cell uses its cached result and is not recalculated here.
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    // Plain numbers use invariant culture with up to 15 decimals and no grouping:
                    // 1234.5 gives "1234.5" and 3.0 gives "3".
                    return DateUtil.IsCellDateFormatted(cell) ? cell.DateCellValue.ToString("yyyy-MM-dd HH:mm:ss") : cell.NumericCellValue.ToString("0.###############", CultureInfo.InvariantCulture);
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                case CellType.String:
                    return cell.StringCellValue ?? "";
                // Blank, error and any other cell types give "".
                default:
                    return "";
            }
        }

        /// <summary>
        /// 获取列名：有标题时取 names 中第一个存在的列名，否则取第 index 列（从1开始）；找不到返回 "null"
        /// </summary>
        public static string GetColumnsName(string[] names, bool isHasTitle, int index, DataTable dt)
        {
            if (isHasTitle)
            {
                // Names are tried in order, so aliases can be listed by preference. A miss returns
                // the string "null", not a null reference.
                return names.FirstOrDefault(m => dt.Columns.Contains(m)) ?? "null";
            }
            // The index is 1-based: 1 gives the first column, and 0 or a value past the last
            // column gives "null".
            return index >= 1 && index <= dt.Columns.Count ? dt.Columns[index - 1].ColumnName : "null";
        }

        /// <summary>
        /// 读取文本，长度须在 minLength～maxLength 之间，否则把错误追加到 error
        /// </summary>
        public static string GetString(object value, int minLength, int maxLength, int rowFlag, string columnName, ref string error)
        {
            // Null becomes "", and surrounding spaces are removed before the length check.
            string text = Convert.ToString(value)?.Trim() ?? "";
            if (text.Length < minLength || text.Length > maxLength)
            {
                // The text is still returned when it fails the check, so callers must inspect
                // error.
                error += string.Format("第{0}行[{1}]长度须在{2}～{3}个字符之间；", rowFlag, columnName, minLength, maxLength);
            }
            return text;
        }

        /// <summary>
        /// 读取整数，须在 min～max 之间，否则把错误追加到 error
        /// </summary>
        public static long GetLong(object value, bool isRequired, long min, long max, int rowFlag, string columnName, ref string error)
        {
            // isInteger is set, so fractional input also records an error; the range is checked as
            // decimal.
            decimal number = GetDecimal(value, isRequired, min, max, rowFlag, columnName, ref error, true);
            // A value outside the long range returns 0. A fractional value, already reported, is
            // truncated by the cast: 2.7 gives 2.
            return number >= long.MinValue && number <= long.MaxValue ? (long)number : 0;
        }

        /// <summary>
        /// 读取数字（支持千分位，末尾 % 表示百分比即除以100），须在 min～max 之间；isInteger 时须为整数；否则把错误追加到 error
        /// </summary>
        public static decimal GetDecimal(object value, bool isRequired, decimal min, decimal max, int rowFlag, string columnName, ref string error, bool isInteger = false)
        {
            string text = (Convert.ToString(value) ?? "").Trim();
            if (text == "")
            {
                if (isRequired)
                {
                    error += string.Format("第{0}行[{1}]不能为空；", rowFlag, columnName);
                }
                return 0;
            }
            // A trailing % divides by 100 after parsing: "12.5%" gives 0.125.
            bool isPercent = text.EndsWith("%");
            // NumberStyles.Any with invariant culture accepts thousands separators, parentheses
            // and exponents: "1,234" gives 1234 and "(5)" gives -5, while "1,5" reads as 15, not
            // 1.5.
            if (!decimal.TryParse(text.TrimEnd('%'), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal number))
            {
                error += string.Format("第{0}行[{1}]不是有效的数字；", rowFlag, columnName);
                return 0;
            }
            if (isPercent)
            {
                number /= 100;
            }
            // Only one message per value: a non-integer skips the range check, so 2.5 reports only
            // the integer error.
            if (isInteger && number != decimal.Truncate(number))
            {
                error += string.Format("第{0}行[{1}]必须为整数；", rowFlag, columnName);
            }
            else if (number < min || number > max)
            {
                error += string.Format("第{0}行[{1}]须在{2}～{3}之间；", rowFlag, columnName, min, max);
            }
            // The parsed number is returned even when it failed validation.
            return number;
        }
    }
}
