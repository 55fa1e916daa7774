/*
 * Static helpers that the client's forms call directly. They read the local machine's identity
 * (host name, login name, first IPv4 address, MAC of an IP-enabled adapter), unpack the code/msg
 * pair from a JSON reply, turn object lists into DataTables and diff two DataTables, run regex
 * checks on codes, phones and e-mail, and convert, thumbnail, gray and downscale images. The
 * methods are independent, except that CompressImage resizes through GetReducedImage and
 * CompareDataTable compares binary columns with ByteArrayEquals. The only shared state is the
 * static progress step count, which lasts for the whole process. CompareDataTable adds a
 * GridRowStatus column to both tables it is given, so the caller's tables change while it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Net;
using System.Windows.Forms;
using System.Reflection;
using org.in2bits.MyXls;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Resources;
using System.Net.Sockets;

using System.Data;
using System.Globalization;
using System.Management;
using System.Data.OleDb;
using Newtonsoft.Json.Linq;

namespace NetDiskPRJ.Common
{
    public class GlobalUtil
    {       
        /// <summary>
        /// Backing field for ProgressStepCount; because it is static, every caller in the process
        /// shares one value, which starts at zero.
        /// </summary>
        private static int progressStepCount = 0;

        /// <summary>
        /// 用于保存程序执行记录的进度条的步数
        /// </summary>
        public static int ProgressStepCount
        {
            get { return progressStepCount; }
            set { progressStepCount = value; }
        }
        /// <summary>
        /// Reads the top-level "code" and "msg" members of a JSON object reply as strings; an empty
        /// reply is not parsed and leaves both outputs empty. Text that is not a JSON object makes
        /// JObject.Parse throw, and a missing member makes the indexer return null, so ToString
        /// throws.
        /// </summary>
        public static void GetJsonMsgResult(string jsonMsg, out string code, out string msg)
        {
            code = "";
            msg = "";

            if(jsonMsg != "")
            {
                JObject jObj= JObject.Parse(jsonMsg);
                
                code = jObj["code"].ToString();
                msg = jObj["msg"].ToString();
            }
        }

        /// <summary>
        /// 得到设备的Mac地址
        /// </summary>
        /// <returns></returns>
        public static string GetLocalMACAddress()
        {
            // Stays null when no adapter reports IPEnabled, so callers must handle a null result.
            string macAddress = null;

            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mos.Get();
            // Each IP-enabled adapter overwrites the previous one, so with several active adapters
            // the last one WMI enumerates wins.
            foreach (ManagementObject mo in moc)
            {
                // IPEnabled is a WMI boolean, whose ToString gives "True" or "False".
                if (mo["IPEnabled"].ToString() == "True")
                    macAddress = mo["MacAddress"].ToString();
            }
            return macAddress;
        }
        /// <summary>
        /// 得到设备的IP地址
        /// </summary>
        public static string GetLocalIP()
        {
            string hostName = Dns.GetHostName();//本机名 
            IPHostEntry localhost = Dns.GetHostEntry(hostName);

            string ipAddress = "";
            // Addresses come in resolver order; the first whose text has no colon, i.e. the first
            // IPv4 address, is taken, and an empty string is returned when only IPv6 addresses
            // exist.
            foreach (IPAddress ip in localhost.AddressList)
            {

                if (!ip.ToString().Contains(":"))
                {
                    ipAddress = ip.ToString();
                    break;
                }
            }
            return ipAddress;
        }

        public static string GetLocalComputeName()
        {
            return Dns.GetHostName();//本机名 
        }

        /// <summary>
        /// Identity names usually look like DOMAIN\name; the part after the first backslash is
        /// returned, and a name with no backslash is returned whole.
        /// </summary>
        public static string GetLoalComputeLoginName()
        {
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());

            string userName = "";

            string[] nameParts = principal.Identity.Name.Split('\\');
            if (nameParts.Length > 1)
            {
                userName = nameParts[1];
            }
            else
            {
                userName = nameParts[0];
            }
            return userName;
        }

        #region list 转换为 systemData.dataTable
        /// <summary>
        /// Builds the columns from the public properties of the first element and then reads those
        /// same properties from every element, so all elements must be of that type for
        /// PropertyInfo.GetValue to work. An empty list gives a table with no columns and no rows.
        /// </summary>
        public static DataTable ListToTable(IList list)
        {
            DataTable dt = new DataTable();
            if (list.Count > 0)
            {
                PropertyInfo[] properties = list[0].GetType().GetProperties();
                foreach (PropertyInfo pi in properties)
                {
                    try
                    {
                        DataColumn dc = new DataColumn();

                        Type colType = pi.PropertyType;

                        // A DataColumn cannot be typed as Nullable<T>, so an int? property, for
                        // example, becomes an int column.
                        if (colType.IsGenericType && colType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                        {
                            System.ComponentModel.NullableConverter nullableConverter = new System.ComponentModel.NullableConverter(colType);
                            colType = nullableConverter.UnderlyingType;
                        }

                        dt.Columns.Add(pi.Name, colType);
                    }
                    catch
                    {
                        // If a typed column cannot be added, an untyped column is added instead,
                        // which the DataTable types as string.
                        dt.Columns.Add(pi.Name);
                    }
                }
                for (int i = 0; i < list.Count; i++)
                {
                    ArrayList rowValues = new ArrayList();
                    foreach (PropertyInfo pi in properties)
                    {
                        rowValues.Add(pi.GetValue(list[i], null));
                    }
                    // Passing true accepts the changes on the loaded row, so rows arrive in the
                    // Unchanged state rather than Added.
                    dt.LoadDataRow(rowValues.ToArray(), true);
                }
            }
            return dt;
        }
        #endregion

        #region 比较两个DataTable，并将被新修改、删除和新添加的记录以数组格式返回
        /// <summary>
        /// 注意：
        ///（1）这两个表的记录可以不同，但两个表的列必须一致。
        ///（2）方法比较在内存中进行，未使用到SQLSERVER引擎，故比较时不参与null的比较，如果需要比较null值，就需要加上判断条件。
        /// </summary>
        /// <param name="dtOld"></param>
        /// <param name="dtNew"></param>
        /// <param name="indexNameList">字段名列表</param>
        /// <returns></returns>
        public static Dictionary<string, List<DataRow>> CompareDataTable(DataTable dtOld, DataTable dtNew, List<string> indexNameList, bool isNullKey = false)
        {
            // Each row of dtNew is looked up in dtOld by the key columns in indexNameList. Rows
            // with an empty key value or no match go to "add", rows that differ from the first old
            // match go to "update", and old rows that no new row claimed go to "delete". Progress
            // is kept in a temporary GridRowStatus column, which is removed before the dictionary
            // is returned. If a key occurs on more than one row of dtNew, the method returns null
            // and the GridRowStatus columns stay on both tables.
            Dictionary<string, List<DataRow>> dicResult = new Dictionary<string, List<DataRow>>();

            List<DataRow> result_InsertRecords = new List<DataRow>();
            List<DataRow> result_UpdateRecords = new List<DataRow>();
            List<DataRow> result_DeleteRecords = new List<DataRow>();

            //存储结果集

            if (!dtOld.Columns.Contains("GridRowStatus"))
                dtOld.Columns.Add("GridRowStatus");
            if (!dtNew.Columns.Contains("GridRowStatus"))
                dtNew.Columns.Add("GridRowStatus");

            if (indexNameList.Count < 0)
                return dicResult;

            bool isDifferentGroup = false;
            DataRow[] updateRows;
            //遍历数据源表的所有行，根据KEYFIELD在旧表找指定的行
            foreach (DataRow drNew in dtNew.Rows)
            {
                // Filter expression for DataTable.Select built from every key column; string
                // values are quoted with any single quotes doubled, dates go between # signs, and
                // other types are written in the invariant culture. With keys Code (string) = A'1
                // and Seq (int) = 3 it becomes Code='A''1' AND Seq=3.
                string sUpdateCondition = "";
                bool isAddCondition = false;

                //根据KeyFiled和指定的数据创建查询条件，如：ProcessGroupCode=“00” and ProcessCode=“001X”
                for (int i = 0; i < indexNameList.Count; i++)
                {
                    string indexName = indexNameList[i];
                    if (i == indexNameList.Count - 1)//拼接数据
                    {
                        if (dtNew.Columns[indexName].DataType.Name == typeof(string).Name)
                            sUpdateCondition = sUpdateCondition + indexName + "=" + "'" + drNew[indexName].ToString().Replace("'", "''") + "'";
                        else if (dtNew.Columns[indexName].DataType.Name == typeof(DateTime).Name)
                            sUpdateCondition = sUpdateCondition + indexName + "=" + string.Format(CultureInfo.InvariantCulture, "#{0:yyyy-MM-dd HH:mm:ss.fffffff}#", drNew[indexName]);
                        else
                            sUpdateCondition = sUpdateCondition + indexName + "=" + Convert.ToString(drNew[indexName], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        if (dtNew.Columns[indexName].DataType.Name == typeof(string).Name)
                            sUpdateCondition = sUpdateCondition + indexName + "=" + "'" + drNew[indexName].ToString().Replace("'", "''") + "'" + " AND ";
                        else if (dtNew.Columns[indexName].DataType.Name == typeof(DateTime).Name)
                            sUpdateCondition = sUpdateCondition + indexName + "=" + string.Format(CultureInfo.InvariantCulture, "#{0:yyyy-MM-dd HH:mm:ss.fffffff}#", drNew[indexName]) + " AND ";
                        else
                            sUpdateCondition = sUpdateCondition + indexName + "=" + Convert.ToString(drNew[indexName], CultureInfo.InvariantCulture) + " AND ";
                    }

                    // An empty text value in any key column marks the row as new without a search;
                    // DBNull keys count as empty because their ToString is empty.
                    if (drNew[indexName].ToString() == "")
                        isAddCondition = true;

                }

                if (isAddCondition)
                {
                    result_InsertRecords.Add(drNew);
                    drNew["GridRowStatus"] = "Added";
                }
                //就按这个条件去老表里查CheckCode一样的行，找到的话有两种可能：完全一致 或者 发生改变
                else //判断新表中的记录是曾经存在于旧表中的，还是新插入的
                {

                    //如果作用有多行，则退出查找
                    updateRows = dtNew.Select(sUpdateCondition);
                    // The same key on two or more rows of dtNew makes the match ambiguous, so the
                    // loop stops and the null return below is taken.
                    if (updateRows.Length > 1)
                    {
                        isDifferentGroup = true;
                        break;
                    }

                    // Only rows[0] is compared; any further old rows with the same key are handled
                    // after the comparison.
                    DataRow[] rows = dtOld.Select(sUpdateCondition);

                    if (rows.Length > 0)
                    {
                        // Stays true only when every column matches, so true leads to the
                        // UnChanged mark and false leads to the update list.
                        bool isUnchanged = true;

                        //从OLD表取到的“数据行数组”中的第一行，然后开始逐index进行比较
                        //这里注意：dtOld、dtNew两表的字段列必须完全一致，且无LOB大二进制数据
                        for (int i = 0; i < dtOld.Columns.Count; i++)
                        {
                            // Columns are compared by position using dtOld's column list, so both
                            // tables need the same columns in the same order. Binary columns are
                            // compared byte by byte and all others by their text.
                            if (dtOld.Columns[i].DataType.Name == typeof(Byte[]).Name)
                            {
                                if (drNew[i] != DBNull.Value && rows[0][i] != DBNull.Value)
                                {
                                    Byte[] newByte = (Byte[])drNew[i];
                                    Byte[] oldByte = (Byte[])rows[0][i];
                                    if (!ByteArrayEquals(oldByte, newByte))
                                    {
                                        isUnchanged = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {

                                // Because the comparison is on text, DBNull and an empty string
                                // count as equal.
                                if (drNew[i].ToString().CompareTo(rows[0][i].ToString()) != 0)
                                {
                                    isUnchanged = false;
                                    break;
                                }
                            }
                        }
                        //发生改变则记录下这一行，并设置这行新的RowState，以备准确更新

                        if (isUnchanged)
                        {
                            //没有被改变 注意：isChanged 与 Unchanged 的数据均要更新
                            drNew["GridRowStatus"] = "UnChanged";
                            // Marking the old row as well keeps it out of the delete pass that
                            // follows the loop.
                            rows[0]["GridRowStatus"] = "UnChanged";

                        }
                        else
                        {
                            result_UpdateRecords.Add(drNew);
                            drNew["GridRowStatus"] = "Modified";
                            rows[0]["GridRowStatus"] = "Modified";

                        }
                        //如果有重复的项，则将其视为新项，并插入
                        if (rows.Length > 1)
                        {
                            // Old rows that share the key beyond the first go to the add list and
                            // are marked Added, which also keeps them out of the delete list.
                            for (int i = 1; i < rows.Length; i++)
                            {
                                result_InsertRecords.Add(rows[i]);
                                rows[i]["GridRowStatus"] = "Added";

                            }
                        }
                    }
                    else
                    {
                        // No old row has this key, so the new row counts as an insert.
                        result_InsertRecords.Add(drNew);
                        drNew["GridRowStatus"] = "Added";
                    }
                }
            }

            if (!isDifferentGroup)
            {
                foreach (DataRow drOld in dtOld.Rows)//遍历数据表中的所有的行，但只是去除被设置为Updated、Inserted的行，其余均标记为Delete
                {
                    // At this point only old rows that no new row matched still have an empty
                    // status.
                    if (drOld["GridRowStatus"].ToString().Length == 0)
                    {
                        drOld["GridRowStatus"] = "Delete";
                        result_DeleteRecords.Add(drOld);
                    }
                }
                // Removing the helper columns gives both tables back their own columns; the rows
                // in the result lists belong to these tables, so their status values are gone too.
                if (dtOld.Columns.Contains("GridRowStatus"))
                    dtOld.Columns.Remove("GridRowStatus");

                if (dtNew.Columns.Contains("GridRowStatus"))
                    dtNew.Columns.Remove("GridRowStatus");

                // Keys are fixed lowercase strings; "add" can hold rows from both dtNew and dtOld.
                dicResult.Add("add", result_InsertRecords);
                dicResult.Add("delete", result_DeleteRecords);
                dicResult.Add("update", result_UpdateRecords);

                return dicResult;

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Both arrays must be non-null; arrays of different lengths are unequal before any byte is
        /// read.
        /// </summary>
        private static bool ByteArrayEquals(byte[] first, byte[] second)
        {
            if (first.Length != second.Length)
                return false;
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                    return false;
            }
            return true;
        }
        #endregion

        //验证code
        public static bool CheckCodeValidate(string code)
        {
            // Needs one or more uppercase letters, digits, hyphens, square brackets, parentheses
            // or dots; an empty string fails because of the plus.
            Regex regex = new Regex("^[A-Z0-9\\-\\[\\]().]+$");
            return regex.IsMatch(code);
        }

        //验证Mobile
        public static bool CheckMobilValidate(string mobile)
        {
            // Accepts exactly 11 digits, or exactly a 0 followed by 11 digits.
            Regex regex = new Regex(@"^\d{11}$|^0\d{11}$");
            return regex.IsMatch(mobile);
        }
        /// <summary>
        /// 验证固定电话或者手机号码
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public static bool CheckTelExtensionAndMobilValidate(string tel)
        {
            // Accepts either the mobile forms of CheckMobilValidate or a landline. A landline has
            // an optional 3–4 digit area code written as (0571) or 0571-, then 7–8 digits, then an
            // optional extension after -, a comma or *, e.g. 0571-12345678-123.
            Regex regex = new Regex(@"(^(\d{11}|0\d{11}))$|(^((\(\d{3,4}\))|(\d{3,4}-))?(\d{7,8}([-,*]\d*)?))$");
            return regex.IsMatch(tel);
        }
        /// <summary>
        /// 验证固定电话或手机号码
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public static bool CheckTelAndMobilValidate(string tel)
        {
            // Same as CheckTelExtensionAndMobilValidate but with no extension part, so
            // 0571-12345678-123 fails while 0571-12345678 passes.
            Regex regex = new Regex(@"(^(\d{11}|0\d{11}))$|(^((\(\d{3,4}\))|(\d{3,4}-))?(\d{7,8}))$");
            return regex.IsMatch(tel);
        }
        /// <summary>
        /// 验证固定电话
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public static bool CheckTelExtensionValidate(string tel)
        {
            // Landline only, with an extension allowed: (010)1234567*8 passes, while a bare
            // 11-digit number fails because more than 8 digits need an area-code separator.
            Regex regex = new Regex(@"^(((\(\d{3,4}\))|(\d{3,4}-))?(\d{7,8}([-,*]\d*)?))$");
            return regex.IsMatch(tel);
        }
        /// <summary>
        /// 验证固定电话
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public static bool CheckTelValidate(string tel)
        {
            // Landline with no extension; the strictest of the phone checks.
            Regex regex = new Regex(@"^(((\(\d{3,4}\))|(\d{3,4}-))?(\d{7,8}))$");
            return regex.IsMatch(tel);
        }

        //验证EMail
        public static bool CheckEMailValidate(string eMail)
        {
            // The whole text must be word characters, then @, then a domain that contains at least one dot.
            Regex regex = new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            return regex.IsMatch(eMail);
        }
        public static bool CheckSerialValidate(string code)
        {
            // Like CheckCodeValidate, but allows only uppercase letters, digits and hyphens.
            Regex regex = new Regex("^[A-Z0-9\\-]+$");
            return regex.IsMatch(code);
        }


        #region 图片 Convert byte[]
        /// <summary>
        /// 图片转为二进制
        /// </summary>
        /// <param name="Picture"></param>
        /// <returns></returns>
        public static byte[] ImageToByte(System.Drawing.Image Picture)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // A null image gives an empty array, because the new stream's length is still zero.
            if (Picture == null) return new byte[ms.Length];
            // Always re-encodes as JPEG, so transparency and the source format are lost.
            Picture.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            return ms.ToArray();
        }
        /// <summary>
        /// 二进制转为图片
        /// </summary>
        public static Image ByteToImage(byte[] btImage)
        {
            // Null or empty input gives null instead of an exception.
            if (btImage == null || btImage.Length == 0) return null;
            // The stream is not disposed, because Image.FromStream needs it open for as long as
            // the image is used.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(btImage);
            System.Drawing.Image img = System.Drawing.Image.FromStream(ms);
            return img;
        }
        /// <summary>
        /// 按指定大小生成给定图片的缩略图
        /// </summary>
        /// <param name="ResourceImage"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        public static System.Drawing.Image GetReducedImage(System.Drawing.Image ResourceImage, int Width, int Height)
        {
            try
            {
                System.Drawing.Image.GetThumbnailImageAbort callback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
                // GetThumbnailImage requires the callback, but GDI+ does not use it; any failure,
                // including a null source, makes the method return null.
                return ResourceImage.GetThumbnailImage(Width, Height, callback, System.IntPtr.Zero);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Always returns false, so it never asks for an abort.
        /// </summary>
        private static bool ThumbnailCallback()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// C# 实现图片灰度化处理
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static System.Drawing.Image ImageToGary(System.Drawing.Image img)
        {
            // Copying into a new Bitmap leaves the caller's image untouched and gives a surface
            // that Graphics.FromImage can draw on.
            Bitmap bmp = new Bitmap(img);
            Graphics g = Graphics.FromImage(bmp);
            //创建颜色矩阵
            float[][] colorMatrixElements = {
                new float[] {0.299f, 0.299f, 0.299f, 0, 0},
                new float[] {0.587f, 0.587f, 0.587f, 0, 0},
                new float[] {0.114f, 0.114f, 0.114f, 0, 0},
                new float[] { 0,  0,  0,  1, 0},
                new float[] { 0,  0,  0,  0, 1}};
            // Each row gives one input channel's weight in the outputs, so every output R, G and B
            // is 0.299·R + 0.587·G + 0.114·B and alpha passes through. Pure red (255,0,0) becomes
            // about (76,76,76).
            System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(colorMatrixElements);
            //创建ImageAttributes 图像属性
            System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
            imgAttributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default,
             System.Drawing.Imaging.ColorAdjustType.Bitmap);
            //重绘灰度图像
             g.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, System.Drawing.GraphicsUnit.Pixel, imgAttributes);
            g.Dispose();
            // The bitmap is drawn onto itself through the matrix, so the returned object is that
            // same bitmap, now gray.
            return bmp;
        }


        /// <summary>
        /// 等比例压缩图片
        /// </summary>
        /// <param name="srcImage"></param>
        /// <returns></returns>
        public static System.Drawing.Image CompressImage(System.Drawing.Image srcImage)
        {
            System.Drawing.Image resultImage = null;
            decimal ratio;

            // Width is checked first, so anything wider than 1024 is scaled to width 1024. A
            // 2048×1536 image has ratio 1.333 and becomes 1024×768; a 2000×4000 image becomes
            // 1024×2048, still taller than 768.
            if (srcImage.Width > 1024)
            {
                ratio = (decimal)srcImage.Width / srcImage.Height;
                decimal newHeight = 1024 / ratio;
                resultImage = GetReducedImage(srcImage, 1024, (int)newHeight);
            }
            else if (srcImage.Height > 768)
            {
                // Only images at most 1024 wide but taller than 768 reach this branch; 800×1600
                // has ratio 0.5 and becomes 384×768, and the int casts drop any fraction.
                ratio = (decimal)srcImage.Width / srcImage.Height;
                decimal newWidth = 768 * ratio;
                resultImage = GetReducedImage(srcImage, (int)newWidth, 768);
            }
            else
            {
                resultImage = srcImage;
            }
            // Small images come back as the same instance rather than a copy, and a null from
            // GetReducedImage is passed through.
            return resultImage;
        }
    }
}
