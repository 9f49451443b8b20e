/*
 * Reads one licence file twice, first through the SeclmsWrapper API and then through SLMClient,
 * printing each value it finds. secLms_init opens the library once, and secLms_clean closes it
 * only after both managers have been cleaned. Each manager struct goes by ref through init, load,
 * the getters and clean. Status codes are cast to secLms_ErrorCode so they print as names. The
 * error stack is dumped at set points, and each dump holds only the failures since the previous
 * one.
 */
using System;
using System.Runtime.InteropServices;
using com.sec.seltadex.lms.sdk.wrapper;
using DetectorCalibration.LicenseManager;

namespace SeclmsExample
{
    /// <summary>
    /// Loads the licence file named by the first argument through SeclmsWrapper and prints what it
    /// holds, the result of the activation key check and the library's error stack. With an LMS
    /// URL as the second argument it also tries to activate the licence there. Then it reads the
    /// same licence through SLMClient.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Exit code 2 marks a missing licence argument. A full run returns 0 whatever the
            // load, verify or activate results were.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: SeclmsExample <licence file> [LMS URL]");
                return 2;
            }

            SeclmsWrapper.secLms_init();
            var manager = new secLms_Manager();
            SeclmsWrapper.secLms_Manager_init(ref manager);

            // A failed load does not stop the run, so each getter is given "(none)" as the value
            // to return when a field is absent.
            Console.WriteLine("load: " + (secLms_ErrorCode)SeclmsWrapper.secLms_Manager_loadFromFile(ref manager, args[0]));
            Console.WriteLine("licence key: " + SeclmsWrapper.secLms_Manager_getLicenseKey(ref manager, "(none)"));
            Console.WriteLine("HW key: " + SeclmsWrapper.secLms_Manager_getHWKey(ref manager, "(none)"));
            Console.WriteLine("package: " + SeclmsWrapper.secLms_Manager_package_getName(ref manager, "(none)")
                + ", code " + SeclmsWrapper.secLms_Manager_package_getCode(ref manager, "(none)")
                + ", from " + SeclmsWrapper.secLms_Manager_package_getStartDateTime(ref manager, "(none)")
                + " to " + SeclmsWrapper.secLms_Manager_package_getEndDateTime(ref manager, "(none)"));

            // The count comes back through the ref argument and its status is not checked, so
            // count stays 0 and the loop is skipped unless the call writes it.
            UInt32 count = 0;
            SeclmsWrapper.secLms_Manager_package_getProductCount(ref manager, ref count);
            for (int i = 0; i < count; i++)
            {
                String code = SeclmsWrapper.secLms_Manager_package_getProductCode(ref manager, i, "");
                Console.WriteLine("product " + code + ": " + SeclmsWrapper.secLms_Manager_product_getName(ref manager, code, "(none)")
                    + ", type " + SeclmsWrapper.secLms_Manager_product_getType(ref manager, code, "(none)")
                    + ", max clients " + SeclmsWrapper.secLms_Manager_product_getMaxClients(ref manager, code, 0)
                    + ", from " + SeclmsWrapper.secLms_Manager_product_getStartDateTime(ref manager, code, "(none)")
                    + " to " + SeclmsWrapper.secLms_Manager_product_getEndDateTime(ref manager, code, "(none)"));
            }

            Console.WriteLine("verifyActKey: " + (secLms_ErrorCode)SeclmsWrapper.secLms_Manager_verifyActKey(ref manager));
            PrintErrorStack();

            // The URL is set before activate because activating without one fails with
            // kSecLms_Error_HttpInit.
            if (args.Length > 1)
            {
                Console.WriteLine("LMS URL: " + (secLms_ErrorCode)SeclmsWrapper.secLms_Manager_setLmsUrl(ref manager, args[1]));
                var siteInfo = new secLms_SiteInfo();
                // secLms_SiteInfo_set copies the strings into native memory that the struct points
                // to, so the struct is cleaned only after activate has used it.
                SeclmsWrapper.secLms_SiteInfo_init(ref siteInfo);
                SeclmsWrapper.secLms_SiteInfo_set(ref siteInfo, "Example Lab", "Calibration", "1 Main Street", "555-0100", "lab@example.org", "");
                Console.WriteLine("activate: " + (secLms_ErrorCode)SeclmsWrapper.secLms_Manager_activate(ref manager,
                    SeclmsWrapper.secLms_Manager_getLicenseKey(ref manager, ""), SeclmsWrapper.secLms_Manager_getHWKey(ref manager, ""),
                    ref siteInfo, secLms_ActivationMode.kSecLms_ActNew));
                PrintErrorStack();
                SeclmsWrapper.secLms_SiteInfo_clean(ref siteInfo);
            }

            // The wrapper manager is released here, before SLMClient opens the same file with its
            // own manager type.
            SeclmsWrapper.secLms_Manager_clean(ref manager);

            var client = new slmClientManager();
            SLMClient.secLms_Manager_init(ref client);
            SLMClient.secLms_Manager_loadFromFile(ref client, args[0]);
            Console.WriteLine("SLMClient package: " + SLMClient.secLms_Manager_package_getName(ref client, "(none)"));
            // Unlike the wrapper, SLMClient returns the product count directly as an int.
            int products = SLMClient.secLms_Manager_package_getProductCount(ref client);
            for (int i = 0; i < products; i++)
            {
                string code = SLMClient.secLms_Manager_package_getProductCode(ref client, i, "");
                Console.WriteLine("SLMClient product " + code + ": max clients " + SLMClient.secLms_Manager_product_getMaxClients(ref client, code, 0));
            }
            Console.WriteLine("SLMClient verifyActKey: " + (secLms_ErrorCode)SLMClient.secLms_Manager_verifyActKey(ref client));
            SLMClient.secLms_Manager_clean(ref client);
            PrintErrorStack();

            SeclmsWrapper.secLms_clean();
            return 0;
        }

        /// <summary>
        /// The dump is a native ANSI string owned by the library. It is copied into a managed
        /// string and then released with secLms_free. Console.Write adds no newline because each
        /// stack entry already ends in "\n".
        /// </summary>
        static void PrintErrorStack()
        {
            IntPtr text = SeclmsWrapper.secLms_ErrorStack_dump();
            Console.Write("error stack:\n" + Marshal.PtrToStringAnsi(text));
            SeclmsWrapper.secLms_free(text);
        }
    }
}
