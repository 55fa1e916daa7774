using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Xunit;

namespace NetDiskPRJ.Common.Tests
{
    public class GlobalUtilTests
    {
        /// <summary>
        /// Count is int? so the conversion has to give an int column and DBNull for a missing
        /// count.
        /// </summary>
        private class Item
        {
            public string Name { get; set; }
            public int? Count { get; set; }
        }

        [Fact]
        public void GetJsonMsgResult_ReadsCodeAndMsgAndLeavesThemEmptyForAnEmptyReply()
        {
            string code, msg;
            // A numeric code comes back as its text, 200 as "200".
            GlobalUtil.GetJsonMsgResult("{\"code\":200,\"msg\":\"ok\"}", out code, out msg);
            Assert.Equal(new[] { "200", "ok" }, new[] { code, msg });

            // An empty reply gives empty strings, not null.
            GlobalUtil.GetJsonMsgResult("", out code, out msg);
            Assert.Equal(new[] { "", "" }, new[] { code, msg });
        }

        [Fact]
        public void MachineIdentity_IsThisMachinesNameFirstIPv4AddressAndLoginName()
        {
            Assert.Equal(Environment.MachineName, GlobalUtil.GetLocalComputeName());
            // The expected address is the first IPv4 entry that DNS returns for the host name.
            Assert.Equal(Dns.GetHostAddresses(Dns.GetHostName()).First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString(), GlobalUtil.GetLocalIP());
            Assert.Equal(Environment.UserName, GlobalUtil.GetLoalComputeLoginName());
        }

        [Fact]
        public void GetLocalMACAddress_IsTheAddressOfAnUpAddressedAdapter()
        {
            // Adapters that are up, not loopback and hold a unicast address, each MAC as uppercase
            // hex pairs; BitConverter joins them with dashes, hence the Replace with colons.
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().UnicastAddresses.Count > 0)
                .Select(n => BitConverter.ToString(n.GetPhysicalAddress().GetAddressBytes()).Replace('-', ':'));

            Assert.Contains(GlobalUtil.GetLocalMACAddress(), addresses);
        }

        [Fact]
        public void ListToTable_MakesAColumnPerPropertyAndAnUnchangedRowPerItem()
        {
            DataTable table = GlobalUtil.ListToTable(new List<Item> { new Item { Name = "apple", Count = 3 }, new Item { Name = "pear" } });

            // The int? property gives a column of int, not of Nullable<int>.
            Assert.Equal(new[] { typeof(string), typeof(int) }, table.Columns.Cast<DataColumn>().Select(c => c.DataType));
            // pear has no Count, so its second cell must be DBNull.
            Assert.Equal(new object[] { "apple", 3, "pear", DBNull.Value }, table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
            // Rows must come back already accepted rather than showing as Added.
            Assert.All(table.Rows.Cast<DataRow>(), r => Assert.Equal(DataRowState.Unchanged, r.RowState));

            DataTable empty = GlobalUtil.ListToTable(new List<Item>());
            // An empty list gives no columns at all, not one column per property.
            Assert.Equal(0, empty.Columns.Count + empty.Rows.Count);
        }

        private static DataTable Table(params object[] codesAndValues)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Value", typeof(int));
            // Arguments alternate code and value: Table("A", 1, "B", 2) gives two rows.
            for (int i = 0; i < codesAndValues.Length; i += 2)
                table.Rows.Add(codesAndValues[i], codesAndValues[i + 1]);
            return table;
        }

        [Fact]
        public void CompareDataTable_FindsAddedUpdatedAndDeletedRowsByKey()
        {
            // A'1 is unchanged, B's value goes from 2 to 3, C is gone, and D and the empty code
            // are new; the apostrophe must not break matching, and an empty code counts as a key
            // of its own.
            DataTable oldTable = Table("A'1", 1, "B", 2, "C", 4), newTable = Table("A'1", 1, "B", 3, "D", 5, "", 6);

            var result = GlobalUtil.CompareDataTable(oldTable, newTable, new List<string> { "Code" });

            // Added rows come in the new table's order.
            Assert.Equal(new object[] { "D", "" }, result["add"].Select(r => r["Code"]));
            Assert.Equal(new object[] { "B" }, result["update"].Select(r => r["Code"]));
            Assert.Equal(new object[] { "C" }, result["delete"].Select(r => r["Code"]));
            // Neither input is left with a GridRowStatus column after the comparison.
            Assert.False(oldTable.Columns.Contains("GridRowStatus") || newTable.Columns.Contains("GridRowStatus"));
        }

        [Fact]
        public void CompareDataTable_GivesNullForAKeyRepeatedInTheNewTable()
        {
            // Key A twice in the new table makes the whole result null rather than a partial one.
            Assert.Null(GlobalUtil.CompareDataTable(Table("A", 1), Table("A", 1, "A", 2), new List<string> { "Code" }));
        }

        [Fact]
        public void CompareDataTable_MatchesDateAndDecimalKeysUnderACommaDecimalCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes 1.5 as 1,5 and dates in its own form, so keys are compared under a
            // culture unlike the invariant one; the finally puts the thread's culture back for
            // later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                DataTable oldTable = new DataTable(), newTable;
                oldTable.Columns.Add("Day", typeof(DateTime));
                oldTable.Columns.Add("Price", typeof(decimal));
                oldTable.Columns.Add("Value", typeof(int));
                newTable = oldTable.Clone();
                // Both rows share a key down to the half second and 1.5; only Value differs, so
                // the row must be reported as an update carrying the new Value 2.
                oldTable.Rows.Add(new DateTime(2026, 12, 18, 13, 49, 22, 500), 1.5m, 1);
                newTable.Rows.Add(new DateTime(2026, 12, 18, 13, 49, 22, 500), 1.5m, 2);

                var result = GlobalUtil.CompareDataTable(oldTable, newTable, new List<string> { "Day", "Price" });

                Assert.Equal(new object[] { 2 }, result["update"].Select(r => r["Value"]));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Validators_PassTheirFormAndFailOthers()
        {
            // Each validator gets one sample that must pass and one that must fail.
            Assert.True(GlobalUtil.CheckCodeValidate("AB-1[2](3).4"));
            Assert.False(GlobalUtil.CheckCodeValidate("ab1"));
            Assert.True(GlobalUtil.CheckSerialValidate("AB-12"));
            Assert.False(GlobalUtil.CheckSerialValidate("AB.12"));
            // A mobile number passes with or without a leading 0.
            Assert.True(GlobalUtil.CheckMobilValidate("13812345678") && GlobalUtil.CheckMobilValidate("013812345678"));
            Assert.False(GlobalUtil.CheckMobilValidate("abc012345678901"));
            // Telephone with extension and mobile both pass here, but a four-digit-area number
            // with only three digits does not.
            Assert.True(GlobalUtil.CheckTelExtensionAndMobilValidate("0571-12345678-123") && GlobalUtil.CheckTelExtensionAndMobilValidate("13812345678"));
            Assert.False(GlobalUtil.CheckTelExtensionAndMobilValidate("0571-123"));
            Assert.True(GlobalUtil.CheckTelAndMobilValidate("0571-12345678"));
            // This check accepts a plain telephone number but rejects one carrying an extension.
            Assert.False(GlobalUtil.CheckTelAndMobilValidate("0571-12345678-123"));
            Assert.True(GlobalUtil.CheckTelExtensionValidate("(010)1234567*8"));
            // The extension check rejects a plain mobile number.
            Assert.False(GlobalUtil.CheckTelExtensionValidate("13812345678"));
            Assert.True(GlobalUtil.CheckTelValidate("0571-1234567"));
            Assert.False(GlobalUtil.CheckTelValidate("1234567*8"));
            Assert.True(GlobalUtil.CheckEMailValidate("a.b@mail.example.cn"));
            Assert.False(GlobalUtil.CheckEMailValidate("not an e-mail a@b.cn !"));
        }

        [Fact]
        public void ImageToByteAndByteToImage_RoundTripAndHandleNothing()
        {
            using (Bitmap bitmap = new Bitmap(40, 30))
                Assert.Equal(new Size(40, 30), GlobalUtil.ByteToImage(GlobalUtil.ImageToByte(bitmap)).Size);
            // A null image gives an empty array, while a null or empty array gives a null image.
            Assert.Empty(GlobalUtil.ImageToByte(null));
            Assert.Null(GlobalUtil.ByteToImage(null));
            Assert.Null(GlobalUtil.ByteToImage(new byte[0]));
        }

        [Fact]
        public void GetReducedImageAndCompressImage_GiveTheirSizes()
        {
            using (Bitmap bitmap = new Bitmap(40, 30))
                Assert.Equal(new Size(20, 10), GlobalUtil.GetReducedImage(bitmap, 20, 10).Size);
            using (Bitmap wide = new Bitmap(2048, 1536), tall = new Bitmap(800, 1600), small = new Bitmap(1024, 768))
            {
                // Results fit 1024 by 768 with the shape kept: 2048×1536 scales by 0.5 to
                // 1024×768.
                Assert.Equal(new Size(1024, 768), GlobalUtil.CompressImage(wide).Size);
                // 800×1600 scales by 768/1600 = 0.48, giving 384×768.
                Assert.Equal(new Size(384, 768), GlobalUtil.CompressImage(tall).Size);
                // An image already within the limit comes back as the same object, not a copy.
                Assert.Same(small, GlobalUtil.CompressImage(small));
            }
        }

        [Fact]
        public void ImageToGary_TurnsRedIntoItsGray()
        {
            using (Bitmap red = new Bitmap(2, 2))
            {
                using (Graphics g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                Color gray = ((Bitmap)GlobalUtil.ImageToGary(red)).GetPixel(1, 1);
                // All three channels must be equal and within 75 to 77, so red turns into a
                // weighted share of its red channel rather than a plain average, which would give
                // 85.
                Assert.All(new int[] { gray.R, gray.G, gray.B }, c => Assert.InRange(c, 75, 77));
            }
        }
    }
}
