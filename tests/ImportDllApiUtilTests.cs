/*
 * Exercises ImportDllApiUtil against real PNG files written on the fly and against window handles.
 * It checks image size reading, resampling, failure on a missing file, SetLocalTime validation and
 * the return values of window calls. Assertions on one handle depend on the order of the calls
 * before them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace NetDiskPRJ.Common.Tests
{
    public class ImportDllApiUtilTests
    {
        /// <summary>
        /// Saves a blank bitmap of the given size as PNG into a folder obtained from
        /// ExcelClassTests.NewFolder, then returns the file path.
        /// </summary>
        private static string Png(int width, int height)
        {
            string path = Path.Combine(ExcelClassTests.NewFolder(), "image.png");
            using (Bitmap bitmap = new Bitmap(width, height))
                bitmap.Save(path, ImageFormat.Png);
            return path;
        }

        [Fact]
        public void GetImageSize_ReadsTheWidthAndHeight()
        {
            uint width = 0, height = 0;

            Assert.True(ImportDllApiUtil.GetImageSize(Png(30, 20), ref width, ref height));
            Assert.Equal(new uint[] { 30, 20 }, new[] { width, height });
        }

        [Fact]
        public void Resample_WritesTheImageAtTheNewSize()
        {
            // The destination sits beside the source and uses a .jpg extension.
            string source = Png(30, 20), destination = Path.Combine(Path.GetDirectoryName(source), "small.jpg");

            // 30x20 becomes 15x8, so the aspect ratio is not kept; the exact size is asserted.
            Assert.True(ImportDllApiUtil.Resample(source, destination, 15, 8));
            using (Image image = Image.FromFile(destination))
                Assert.Equal(new Size(15, 8), image.Size);
        }

        [Fact]
        public void AMissingFileAnswersFalse()
        {
            uint width = 0, height = 0;

            // Both calls must report false for a path that does not exist rather than throw.
            Assert.False(ImportDllApiUtil.GetImageSize("/missing.png", ref width, ref height));
            Assert.False(ImportDllApiUtil.Resample("/missing.png", Path.Combine(Path.GetTempPath(), "out.png"), 10, 10));
        }

        [Fact]
        public void SetLocalTime_AcceptsAValidTimeAndRefusesMonth13()
        {
            // 29 February 2024 is a leap day with every field at its maximum, so the time is
            // valid.
            var time = new ImportDllApiUtil.str_SystemTime { wYear = 2024, wMonth = 2, wDay = 29, wHour = 23, wMinute = 59, wSecond = 59, wMiliseconds = 999 };
            Assert.NotEqual(0, ImportDllApiUtil.SetLocalTime(ref time));

            // Only the month changes, so refusal is due to month 13 alone.
            time.wMonth = 13;
            Assert.Equal(0, ImportDllApiUtil.SetLocalTime(ref time));
        }

        [Fact]
        public void WindowCalls_AnswerWithTheWindowsEarlierState()
        {
            IntPtr window = new IntPtr(0x5150);

            // Disabling first returns 0; the next enable returns nonzero because the window was
            // left disabled.
            Assert.Equal(0, ImportDllApiUtil.EnableWindow(window, false));
            Assert.NotEqual(0, ImportDllApiUtil.EnableWindow(window, true));
            // ShowWindow with 0 then 5 returns true then false, which relies on the state left by
            // the earlier call.
            Assert.True(ImportDllApiUtil.ShowWindow(window, 0));
            Assert.False(ImportDllApiUtil.ShowWindow(window, 5));
            Assert.True(ImportDllApiUtil.SetWindowPos(window, 0, 10, 10, 200, 100, 0));
            // A zero handle fails both kinds of call.
            Assert.Equal(0, ImportDllApiUtil.EnableWindow(IntPtr.Zero, true));
            Assert.False(ImportDllApiUtil.SetWindowPos(IntPtr.Zero, 0, 10, 10, 200, 100, 0));
        }
    }
}
