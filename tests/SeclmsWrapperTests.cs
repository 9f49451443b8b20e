/*
 * Exercises SeclmsWrapper against an in-memory key=value licence. The tests cover file and buffer
 * loads, the package and product getters, activation key handling, site info strings and the
 * process-wide error stack. Each test builds its own manager, mostly through Load, and cleans it
 * before returning. The constructor empties the stack because xUnit creates a new instance per
 * test, so each DumpErrorStack call sees only that test's failures. Appending an actKey line to
 * Licence turns it into an activated licence.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using com.sec.seltadex.lms.sdk.wrapper;
using Xunit;

// The stand-in's error stack is shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seclms.Tests
{
    public class SeclmsWrapperTests
    {
        /// <summary>
        /// The # line, the blank line and both CRLF and LF endings all load without error. Product
        /// fields use product.&lt;code&gt;.&lt;field&gt;, and DC comes first and VW second. The
        /// package has an end date but no end time, VW has only maxClients, and there is no actKey
        /// line.
        /// </summary>
        internal const string Licence =
            "# written by the test\r\n" +
            "licenseKey=LK-1\r\n" +
            "hwKey=HW-1\n" +
            "package.name=Calibration Suite\n" +
            "package.code=PKG\n" +
            "package.startDate=2026-01-01\n" +
            "package.startTime=08:00\n" +
            "package.endDate=2026-12-31\n" +
            "\n" +
            "product.DC.name=Detector\n" +
            "product.DC.type=node\n" +
            "product.DC.maxClients=5\n" +
            "product.DC.startDate=2026-02-01\n" +
            "product.DC.startTime=09:00\n" +
            "product.DC.option=fast\n" +
            "product.VW.maxClients=-1\n";

        public SeclmsWrapperTests()
        {
            DumpErrorStack();
        }

        /// <summary>
        /// Passes licence.Length as the size, a character count that matches the byte count only
        /// for ASCII text, and asserts that init and load both return 0.
        /// </summary>
        static secLms_Manager Load(string licence)
        {
            var manager = new secLms_Manager();
            Assert.Equal(0, SeclmsWrapper.secLms_Manager_init(ref manager));
            Assert.Equal(0, SeclmsWrapper.secLms_Manager_loadFromBuf(ref manager, licence, (uint)licence.Length));
            return manager;
        }

        /// <summary>
        /// The native string must be copied before secLms_free releases it. Dumping also empties
        /// the stack.
        /// </summary>
        static string DumpErrorStack()
        {
            IntPtr text = SeclmsWrapper.secLms_ErrorStack_dump();
            string lines = Marshal.PtrToStringAnsi(text);
            SeclmsWrapper.secLms_free(text);
            return lines;
        }

        [Fact]
        public void LoadFromFileReadsKeysAndPackage()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Licence);
            var manager = new secLms_Manager();
            SeclmsWrapper.secLms_Manager_init(ref manager);

            Assert.Equal(0, SeclmsWrapper.secLms_Manager_loadFromFile(ref manager, path));
            Assert.Equal("LK-1", SeclmsWrapper.secLms_Manager_getLicenseKey(ref manager, "-"));
            Assert.Equal("HW-1", SeclmsWrapper.secLms_Manager_getHWKey(ref manager, "-"));
            Assert.Equal("Calibration Suite", SeclmsWrapper.secLms_Manager_package_getName(ref manager, "-"));
            Assert.Equal("PKG", SeclmsWrapper.secLms_Manager_package_getCode(ref manager, "-"));
            Assert.Equal("2026-12-31", SeclmsWrapper.secLms_Manager_package_getEndDate(ref manager, "-"));
            // Date-time getters join the date and time with one space. The package has an end date
            // but no end time, so getEndTime and getEndDateTime both fall back to the default.
            Assert.Equal("2026-01-01 08:00", SeclmsWrapper.secLms_Manager_package_getStartDateTime(ref manager, "-"));
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_package_getEndTime(ref manager, "-"));
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_package_getEndDateTime(ref manager, "-"));

            // clean returns 0 and sets the handle field dummy back to IntPtr.Zero.
            Assert.Equal(0, SeclmsWrapper.secLms_Manager_clean(ref manager));
            Assert.Equal(IntPtr.Zero, manager.dummy);
            File.Delete(path);
        }

        [Fact]
        public void LoadFromBufferIsBoundedBySizeAndReplacesThePreviousLoad()
        {
            var manager = Load(Licence);
            string text = "licenseKey=LK-2\nhwKey=HW-2";

            // A size of 15 stops the read right after "licenseKey=LK-2" (11 + 4 characters), so
            // hwKey is never seen. The new load also drops every field of the first one, package
            // name included.
            Assert.Equal(0, SeclmsWrapper.secLms_Manager_loadFromBuf(ref manager, text, 15));
            Assert.Equal("LK-2", SeclmsWrapper.secLms_Manager_getLicenseKey(ref manager, "-"));
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_getHWKey(ref manager, "-"));
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_package_getName(ref manager, "-"));
            // An empty buffer with size 0 is refused.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_InvalidParameter, SeclmsWrapper.secLms_Manager_loadFromBuf(ref manager, "", 0));

            SeclmsWrapper.secLms_Manager_clean(ref manager);
        }

        [Fact]
        public void ProductsAreListedAndRead()
        {
            var manager = Load(Licence);
            uint count = 0;

            Assert.Equal(0, SeclmsWrapper.secLms_Manager_package_getProductCount(ref manager, ref count));
            Assert.Equal(2u, count);
            Assert.Equal("VW", SeclmsWrapper.secLms_Manager_package_getProductCode(ref manager, 1, "-"));
            // Index 2 is past the last product (count 2), so the default comes back and one entry
            // naming the function is pushed onto the error stack.
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_package_getProductCode(ref manager, 2, "-"));
            Assert.Equal("secLms_Manager_package_getProductCode: 26\n", DumpErrorStack());

            var codes = new secLms_PtrArray();
            // items points to size consecutive char pointers, read at offsets 0 and IntPtr.Size.
            // secLms_PtrArray_clean sets items back to IntPtr.Zero.
            Assert.Equal(0, SeclmsWrapper.secLms_Manager_getProductCodes(ref manager, ref codes));
            Assert.Equal(2u, codes.size);
            Assert.Equal("DC", Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(codes.items)));
            Assert.Equal("VW", Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(codes.items, IntPtr.Size)));
            SeclmsWrapper.secLms_PtrArray_clean(ref codes);
            Assert.Equal(IntPtr.Zero, codes.items);

            Assert.Equal("Detector", SeclmsWrapper.secLms_Manager_product_getName(ref manager, "DC", "-"));
            Assert.Equal("node", SeclmsWrapper.secLms_Manager_product_getType(ref manager, "DC", "-"));
            Assert.Equal("2026-02-01 09:00", SeclmsWrapper.secLms_Manager_product_getStartDateTime(ref manager, "DC", "-"));
            // A missing field gives the default, and getString reads any field by name. getCode
            // echoes only codes that exist, and getMaxClients for the unknown XX returns the
            // caller's 7.
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_product_getName(ref manager, "VW", "-"));
            Assert.Equal("fast", SeclmsWrapper.secLms_Manager_product_getString(ref manager, "DC", "option", "-"));
            Assert.Equal("DC", SeclmsWrapper.secLms_Manager_product_getCode(ref manager, "DC", "-"));
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_product_getCode(ref manager, "XX", "-"));
            Assert.Equal(5, SeclmsWrapper.secLms_Manager_product_getMaxClients(ref manager, "DC", 0));
            Assert.Equal((int)secLms_Constants.kSecLms_Unlimited, SeclmsWrapper.secLms_Manager_product_getMaxClients(ref manager, "VW", 0));
            Assert.Equal(7, SeclmsWrapper.secLms_Manager_product_getMaxClients(ref manager, "XX", 7));

            SeclmsWrapper.secLms_Manager_clean(ref manager);
        }

        [Fact]
        public void VerifyActKeyIsRefusedWithAndWithoutAnActKey()
        {
            var manager = Load(Licence);
            // Without an actKey line, verification fails with kSecLms_Error_NotExistActivation.
            // With one, it fails with kSecLms_Error_Load_Pubkey instead.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistActivation, SeclmsWrapper.secLms_Manager_verifyActKey(ref manager));
            SeclmsWrapper.secLms_Manager_clean(ref manager);

            manager = Load(Licence + "actKey=AK-1\n");
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_Load_Pubkey, SeclmsWrapper.secLms_Manager_verifyActKey(ref manager));
            SeclmsWrapper.secLms_Manager_clean(ref manager);
        }

        [Fact]
        public void SiteInfoKeepsUtf8Text()
        {
            var siteInfo = new secLms_SiteInfo();
            SeclmsWrapper.secLms_SiteInfo_init(ref siteInfo);

            // Non-ASCII text survives the round trip as UTF-8 and is read back with
            // PtrToStringUTF8. clean sets company back to IntPtr.Zero.
            Assert.Equal(0, SeclmsWrapper.secLms_SiteInfo_set(ref siteInfo, "Größe Ölwerk", "Lab", "Main St 1", "555", "lab@example.org", ""));
            Assert.Equal("Größe Ölwerk", Marshal.PtrToStringUTF8(siteInfo.company));
            Assert.Equal("lab@example.org", Marshal.PtrToStringUTF8(siteInfo.mail));

            SeclmsWrapper.secLms_SiteInfo_clean(ref siteInfo);
            Assert.Equal(IntPtr.Zero, siteInfo.company);
        }

        [Fact]
        public void FailedLoadsGoOnTheErrorStackAndLeaveNothingLoaded()
        {
            var manager = Load(Licence);

            // A missing file fails with kSecLms_Error_File_Not_Found and leaves the earlier
            // licence loaded, as LK-1 shows.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_File_Not_Found, SeclmsWrapper.secLms_Manager_loadFromFile(ref manager, "/nonexistent/licence.txt"));
            Assert.Equal("LK-1", SeclmsWrapper.secLms_Manager_getLicenseKey(ref manager, "-"));
            string broken = "licenseKey=LK-3\nno equals sign\n";
            // The line without '=' fails the whole buffer with kSecLms_Error_Syntax and clears
            // everything, even the licenseKey line read before it.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_Syntax, SeclmsWrapper.secLms_Manager_loadFromBuf(ref manager, broken, (uint)broken.Length));
            Assert.Equal("-", SeclmsWrapper.secLms_Manager_getLicenseKey(ref manager, "-"));
            SeclmsWrapper.secLms_Manager_clean(ref manager);
            // After clean the handle is zero, so verifyActKey reports kSecLms_Error_NullPointer.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NullPointer, SeclmsWrapper.secLms_Manager_verifyActKey(ref manager));

            // The stack holds one "function: code" line per failure in call order. A second dump
            // comes back empty because dumping clears it.
            Assert.Equal("secLms_Manager_loadFromFile: 20\nsecLms_Manager_loadFromBuf: 22\nsecLms_Manager_verifyActKey: 3\n", DumpErrorStack());
            Assert.Equal("", DumpErrorStack());
        }

        [Fact]
        public void ActivationIsRefused()
        {
            var manager = Load(Licence);
            var siteInfo = new secLms_SiteInfo();
            SeclmsWrapper.secLms_SiteInfo_init(ref siteInfo);
            SeclmsWrapper.secLms_SiteInfo_set(ref siteInfo, "Lab", "", "", "", "", "");
            var mode = secLms_ActivationMode.kSecLms_ActNew;

            // Activating before any LMS URL is set fails with kSecLms_Error_HttpInit. An empty
            // URL, an empty HW key and a bulk count of 0 are each refused as invalid parameters.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_HttpInit, SeclmsWrapper.secLms_Manager_activate(ref manager, "LK-1", "HW-1", ref siteInfo, mode));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_InvalidParameter, SeclmsWrapper.secLms_Manager_setLmsUrl(ref manager, ""));
            Assert.Equal(0, SeclmsWrapper.secLms_Manager_setLmsUrl(ref manager, "http://localhost:8080/"));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_InvalidParameter, SeclmsWrapper.secLms_Manager_activate(ref manager, "LK-1", "", ref siteInfo, mode));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_InvalidParameter, SeclmsWrapper.secLms_Manager_activateBulk(ref manager, "LK-1", "HW-1", ref siteInfo, mode, 0));
            // With the URL set and both keys given, activation returns
            // kSecLms_Error_NotExistLicenseIssueRecord. EndsWith lets entries from the earlier
            // calls come before that one.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistLicenseIssueRecord, SeclmsWrapper.secLms_Manager_activate(ref manager, "LK-1", "HW-1", ref siteInfo, mode));
            Assert.EndsWith("secLms_Manager_activate: 12000\n", DumpErrorStack());

            SeclmsWrapper.secLms_SiteInfo_clean(ref siteInfo);
            SeclmsWrapper.secLms_Manager_clean(ref manager);
        }

        [Fact]
        public void ActKeyIsSavedToAFile()
        {
            string path = Path.GetTempFileName();
            var manager = Load(Licence);
            // Without an actKey, getActKey returns IntPtr.Zero and saveActKey fails with
            // kSecLms_Error_NotExistActivation.
            Assert.Equal(IntPtr.Zero, SeclmsWrapper.secLms_Manager_getActKey(ref manager));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistActivation, SeclmsWrapper.secLms_Manager_saveActKey(ref manager, path));
            SeclmsWrapper.secLms_Manager_clean(ref manager);

            manager = Load(Licence + "actKey=AK-1\n");
            Assert.Equal("AK-1", Marshal.PtrToStringAnsi(SeclmsWrapper.secLms_Manager_getActKey(ref manager)));
            // saveActKey writes the key alone, with no line ending. A path in a missing directory
            // fails with kSecLms_Error_FileOpen.
            Assert.Equal(0, SeclmsWrapper.secLms_Manager_saveActKey(ref manager, path));
            Assert.Equal("AK-1", File.ReadAllText(path));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_FileOpen, SeclmsWrapper.secLms_Manager_saveActKey(ref manager, "/nonexistent/act.key"));
            // generateDeActKey returns IntPtr.Zero even with an actKey loaded.
            Assert.Equal(IntPtr.Zero, SeclmsWrapper.secLms_Manager_generateDeActKey(ref manager));

            SeclmsWrapper.secLms_Manager_clean(ref manager);
            File.Delete(path);
        }

        [Fact]
        public void DeactivateAndCheckUpdateNeedAnActKey()
        {
            var manager = Load(Licence);
            SeclmsWrapper.secLms_Manager_setLmsUrl(ref manager, "http://localhost:8080/");
            IntPtr version = IntPtr.Zero, url = IntPtr.Zero, size = IntPtr.Zero;

            // deactivate and checkUpdate fail with kSecLms_Error_NotExistActivation when no actKey
            // is loaded. checkUpdate_noneActKey does not need one and returns
            // kSecLms_Error_NotExistLicenseIssueRecord.
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistActivation, SeclmsWrapper.secLms_Manager_deactivate(ref manager));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistActivation, SeclmsWrapper.secLms_Manager_checkUpdate(ref manager, "DC", "linux", "1.0", ref version, ref url, ref size));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistLicenseIssueRecord, SeclmsWrapper.secLms_Manager_checkUpdate_noneActKey(ref manager, "DC", "linux", "1.0", ref version, ref url, ref size));

            string activated = Licence + "actKey=AK-1\n";
            // Reloading the same manager with an actKey line replaces the licence. After that,
            // deactivate and checkUpdate both return kSecLms_Error_NotExistLicenseIssueRecord, and
            // version is left at IntPtr.Zero.
            SeclmsWrapper.secLms_Manager_loadFromBuf(ref manager, activated, (uint)activated.Length);
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistLicenseIssueRecord, SeclmsWrapper.secLms_Manager_deactivate(ref manager));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistLicenseIssueRecord, SeclmsWrapper.secLms_Manager_checkUpdate(ref manager, "DC", "linux", "1.0", ref version, ref url, ref size));
            Assert.Equal(IntPtr.Zero, version);

            SeclmsWrapper.secLms_Manager_clean(ref manager);
        }
    }
}
