/*
 * Declares static P/Invoke entry points into the native seclms.dll library, plus thin managed
 * overloads that sit beside many of them. Each manager call takes the manager value by reference,
 * so whatever native code writes into it stays in the caller's variable for the next call. Most
 * overloads encode each String argument to bytes with Encoding.Default and pass them to the byte[]
 * extern of the same name. They then read the returned native pointer back as a String with
 * Marshal.PtrToStringAnsi. Calls that yield more than one value return an int and hand the other
 * values back through ref IntPtr, ref UInt32 or ref struct parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace com.sec.seltadex.lms.sdk.wrapper
{
    /// <summary>
    /// Holds only static members, so callers never create an instance; each member either is a
    /// native entry point or forwards straight to one.
    /// </summary>
    public class SeclmsWrapper
    {

        /// <summary>
        /// No CallingConvention is set here, so the platform default applies instead of the Cdecl
        /// given on the manager functions; nothing is marshalled and the native int comes back
        /// unchanged.
        /// </summary>
        [DllImport("seclms.dll")]
        public static extern int secLms_init();

        /// <summary>
        /// Uses the same default calling convention as secLms_init and likewise takes no arguments.
        /// </summary>
        [DllImport("seclms.dll")]
        public static extern int secLms_clean();

        /// <summary>
        /// Passing the manager by ref hands native code the address of the caller's variable, so it
        /// can fill the value in place; every later manager call takes that same variable the same
        /// way.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_init(ref secLms_Manager manager);

        /// <summary>
        /// Takes the manager by ref like the init call, so native code works on the caller's own
        /// variable.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_clean(ref secLms_Manager manager);

        /// <summary>
        /// This extern takes the file name as raw bytes, and the String overload below produces
        /// them; CharSet only governs string and char parameters, so it has no effect on the byte[]
        /// here.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_loadFromFile(ref secLms_Manager manager, byte[] fileName);
        /// <summary>
        /// C# picks this overload or the extern by the type of the second argument, so a String
        /// argument lands here; a null String makes Encoding.GetBytes throw ArgumentNullException
        /// before any native call is made.
        /// </summary>
        public static int secLms_Manager_loadFromFile(ref secLms_Manager manager, String fileName)
        {
            // Encoding.Default turns each character into bytes, e.g. "abc" becomes the three bytes
            // 61 62 63 in any ASCII-compatible code page.
            return secLms_Manager_loadFromFile(ref manager, Encoding.Default.GetBytes(fileName));
        }

        /// <summary>
        /// Unlike the byte[] overloads, the runtime marshals this buffer itself as an ANSI LPStr, a
        /// temporary null-terminated copy, and bufSize is passed through exactly as given.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_loadFromBuf(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String buff, UInt32 bufSize);

        /// <summary>
        /// Returns the native int status as is; the wrapper adds no checking of its own.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_verifyActKey(ref secLms_Manager manager);

        /// <summary>
        /// The result is a raw native pointer; this extern alone leaves turning it into a managed
        /// string to the caller.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_getLicenseKey(ref secLms_Manager manager, byte[] defaultvalue);
        /// <summary>
        /// The default string goes out as Encoding.Default bytes, and the returned pointer is read
        /// as a null-terminated ANSI string; if native code returns IntPtr.Zero, PtrToStringAnsi
        /// yields null rather than throwing.
        /// </summary>
        public static String secLms_Manager_getLicenseKey(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_getLicenseKey(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_getHWKey(ref secLms_Manager manager, byte[] defaultvalue);
        /// <summary>
        /// Follows the same encode, call and read steps as the license key getter.
        /// </summary>
        public static String secLms_Manager_getHWKey(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_getHWKey(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getName(ref secLms_Manager manager, byte[] defaultvalue);
        /// <summary>
        /// Package-level getters take only the manager and a default, unlike the product getters
        /// further down, which also need a product code.
        /// </summary>
        public static String secLms_Manager_package_getName(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getName(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getCode(ref secLms_Manager manager, byte[] defaultvalue);
        public static String secLms_Manager_package_getCode(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getCode(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getStartDate(ref secLms_Manager manager, byte[] defaultvalue);
        /// <summary>
        /// Each of the date, time and date-time getters that follow has the same shape; only the
        /// native entry point differs.
        /// </summary>
        public static String secLms_Manager_package_getStartDate(ref secLms_Manager manager, String defaultString) {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getStartDate(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getEndDate(ref secLms_Manager manager, byte[] defaultvalue);
        public static String secLms_Manager_package_getEndDate(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getEndDate(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getStartTime(ref secLms_Manager manager, byte[] defaultvalue);
        public static String secLms_Manager_package_getStartTime(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getStartTime(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getEndTime(ref secLms_Manager manager, byte[] defaultvalue);
        public static String secLms_Manager_package_getEndTime(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getEndTime(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        /// <summary>
        /// Returns the combined date-time value as text, read from native memory the same way as
        /// the separate date and time getters.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getStartDateTime(ref secLms_Manager manager, byte[] defaultvalue);
        public static String secLms_Manager_package_getStartDateTime(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getStartDateTime(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getEndDateTime(ref secLms_Manager manager, byte[] defaultvalue);
        public static String secLms_Manager_package_getEndDateTime(ref secLms_Manager manager, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getEndDateTime(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        /// <summary>
        /// The count is written through the ref UInt32, which leaves the int return free for a
        /// status. Because ref needs a definitely assigned variable, callers must initialise count
        /// before the call.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_package_getProductCount(ref secLms_Manager manager, ref UInt32 count);

        /// <summary>
        /// The index is passed through unchanged; this wrapper does not compare it with the count
        /// reported by getProductCount.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getProductCode(ref secLms_Manager manager, int index, byte[] defaultvalue);
        /// <summary>
        /// The index goes straight to native code, and only the default string is encoded.
        /// </summary>
        public static String secLms_Manager_package_getProductCode(ref secLms_Manager manager, int index, String defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getProductCode(ref manager, index, Encoding.Default.GetBytes(defaultString)));
        }

        /// <summary>
        /// Product getters take a product code and a default value as two separate byte arrays;
        /// "P1", for example, is sent as the bytes 50 31.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getName(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        /// <summary>
        /// Both strings are encoded with Encoding.Default, so a null in either one throws before
        /// the native call.
        /// </summary>
        public static String secLms_Manager_product_getName(ref secLms_Manager manager, String productCode, String defaultValue)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getName(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getStartDate(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        public static String secLms_Manager_product_getStartDate(ref secLms_Manager manager, String productCode, String defaultValue)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getStartDate(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getEndDate(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        /// <summary>
        /// Same shape as the product start-date getter, aimed at the end-date entry point.
        /// </summary>
        public static String secLms_Manager_product_getEndDate(ref secLms_Manager manager, String productCode, String defaultValue) {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getEndDate(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getStartTime(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        public static String secLms_Manager_product_getStartTime(ref secLms_Manager manager, String productCode, String defaultValue)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getStartTime(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getEndTime(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        public static String secLms_Manager_product_getEndTime(ref secLms_Manager manager, String productCode, String defaultValue)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getEndTime(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getStartDateTime(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        public static String secLms_Manager_product_getStartDateTime(ref secLms_Manager manager, String productCode, String defaultValue)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getStartDateTime(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getEndDateTime(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        public static String secLms_Manager_product_getEndDateTime(ref secLms_Manager manager, String productCode, String defaultValue)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getEndDateTime(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        /// <summary>
        /// Reads the type field for a product as text, with the same default fallback argument as
        /// the other product getters.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getType(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        public static String secLms_Manager_product_getType(ref secLms_Manager manager, String productCode, String defaultValue)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getType(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getCode(ref secLms_Manager manager, byte[] productCode, byte[] defaultValue);
        /// <summary>
        /// Looks up a code by product code, passing both strings as Encoding.Default bytes.
        /// </summary>
        public static String secLms_Manager_product_getCode(ref secLms_Manager manager, String productCode, String defaultValue) {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getCode(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultValue)));
        }

        /// <summary>
        /// Unlike the string getters, the default and the result are plain ints, so no pointer
        /// conversion takes place.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_product_getMaxClients(ref secLms_Manager manager, byte[] productCode, int defaultvalue);
        /// <summary>
        /// Only productCode needs encoding; defaultValue is passed to native code unchanged as an
        /// int.
        /// </summary>
        public static int secLms_Manager_product_getMaxClients(ref secLms_Manager manager, String productCode, int defaultValue) {
            return secLms_Manager_product_getMaxClients(ref manager, Encoding.Default.GetBytes(productCode), defaultValue);
        }

        /// <summary>
        /// Takes a third byte array, keyname, between the product code and the default, all in the
        /// same byte form.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getString(ref secLms_Manager manager, byte[] productCode, byte[] keyname, byte[] defaultvalue);
        /// <summary>
        /// All three strings are encoded separately in argument order: product code, key name,
        /// default.
        /// </summary>
        public static String secLms_Manager_product_getString(ref secLms_Manager manager, String productCode, String keyName, String defaultValue) {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getString(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(keyName), Encoding.Default.GetBytes(defaultValue)));
        }

        /// <summary>
        /// Fills a secLms_PtrArray through the ref parameter; secLms_PtrArray_clean at the end of
        /// the class takes the same struct type by reference.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_getProductCodes(ref secLms_Manager manager, ref secLms_PtrArray arr);

        /// <summary>
        /// The URL is marshalled by the runtime as a null-terminated ANSI copy, not as
        /// Encoding.Default bytes.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_setLmsUrl(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String url);

        /// <summary>
        /// Returns void, so there is no status to check; sec is passed as a plain int.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void secLms_Manager_setTimeout(ref secLms_Manager manager, int sec);

        /// <summary>
        /// Like setTimeout, this returns nothing and passes sec through unchanged.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void secLms_Manager_setConnectionTimeout(ref secLms_Manager manager, int sec);

        /// <summary>
        /// The proxy URL is marshalled as an LPStr, and the int status comes back unchanged.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_setProxyUrl(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String proxyUrl);

        /// <summary>
        /// License and hwKey go out as ANSI LPStr copies, siteInfo by reference, and mode by value
        /// as the enum's underlying integer.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_activate(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String license, [MarshalAs(UnmanagedType.LPStr)]String hwKey,
            ref secLms_SiteInfo siteInfo, secLms_ActivationMode mode);

        /// <summary>
        /// Same arguments as activate, plus actCount passed by value after mode.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_activateBulk(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String license, [MarshalAs(UnmanagedType.LPStr)]String hwKey,
            ref secLms_SiteInfo siteInfo, secLms_ActivationMode mode, int actCount);

        /// <summary>
        /// Returns a raw IntPtr with no string conversion, unlike the getter overloads; the caller
        /// decides how to read it.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_getActKey(ref secLms_Manager manager);

        /// <summary>
        /// The file name here is an LPStr marshalled by the runtime, unlike loadFromFile, which
        /// sends Encoding.Default bytes.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_saveActKey(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String fileName);

        /// <summary>
        /// Like getActKey, this hands back an unconverted native pointer.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_generateDeActKey(ref secLms_Manager manager);

        /// <summary>
        /// Takes only the manager and returns an int status.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_deactivate(ref secLms_Manager manager);

        /// <summary>
        /// The two strings are marshalled as ANSI LPStr copies, the same way as in activate.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_reactivate(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String license, [MarshalAs(UnmanagedType.LPStr)]String hwKey);

        /// <summary>
        /// The three input strings are sent as ANSI; serverVersion, downUrl and fileSize come back
        /// as raw pointers through ref IntPtr. Because they are ref, each must be assigned, for
        /// example to IntPtr.Zero, before the call.
        /// </summary>
        [DllImport("seclms.dll",CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_checkUpdate(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String productId, [MarshalAs(UnmanagedType.LPStr)]String platform,
            [MarshalAs(UnmanagedType.LPStr)]String localVersion, ref IntPtr serverVersion, ref IntPtr downUrl, ref IntPtr fileSize);

        /// <summary>
        /// Takes the same parameters and output pointers as checkUpdate but calls a separate native
        /// entry point.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_checkUpdate_noneActKey(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String productId, [MarshalAs(UnmanagedType.LPStr)]String platform,
            [MarshalAs(UnmanagedType.LPStr)]String localVersion, ref IntPtr serverVersion, ref IntPtr downUrl, ref IntPtr fileSize);

        /// <summary>
        /// All three strings are marshalled as ANSI LPStr, and the int status is returned
        /// unchanged.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_report(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String productid, [MarshalAs(UnmanagedType.LPStr)]String productVersion,
            [MarshalAs(UnmanagedType.LPStr)]String msg);

        /// <summary>
        /// The time comes back as a raw pointer through ref IntPtr, so reading it is left to the
        /// caller.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_serverTime(ref secLms_Manager manager, ref IntPtr time);

        /// <summary>
        /// Native code fills siteInfo through the ref parameter, with the license sent as an ANSI
        /// string.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_getSiteInfo(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String license, ref secLms_SiteInfo siteInfo);

        /// <summary>
        /// Amount and remaining come back through ref IntPtr rather than as ints, so the caller
        /// decides how to read them.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_getActCount(ref secLms_Manager manager, [MarshalAs(UnmanagedType.LPStr)]String license, ref IntPtr amount, ref IntPtr remaining);

        /// <summary>
        /// Works on a site-info value by reference, in the same way that the manager init call
        /// works on the manager.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_SiteInfo_init(ref secLms_SiteInfo siteInfo);

        /// <summary>
        /// Takes the site-info value by reference and returns an int status.
        /// </summary>
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_SiteInfo_clean(ref secLms_SiteInfo siteInfo);

        /// <summary>
        /// Six separate byte arrays follow the site-info reference, in the order company, division,
        /// addr, tel, mail, remarks.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_SiteInfo_set(ref secLms_SiteInfo siteInfo, byte[] company, byte[] division, byte[] addr, byte[] tel, byte[] mail, byte[] remarks);
        /// <summary>
        /// Unlike the other overloads, this one encodes all six fields as UTF-8; "é", for example,
        /// becomes the two bytes C3 A9. A null in any field throws before the native call.
        /// </summary>
        public static int secLms_SiteInfo_set(ref secLms_SiteInfo siteInfo, String company, String division, String addr, String tel, String mail, String remarks) {
            return secLms_SiteInfo_set(ref siteInfo, Encoding.UTF8.GetBytes(company), Encoding.UTF8.GetBytes(division), Encoding.UTF8.GetBytes(addr), Encoding.UTF8.GetBytes(tel), Encoding.UTF8.GetBytes(mail), Encoding.UTF8.GetBytes(remarks));
        }

        /// <summary>
        /// Takes no arguments, uses the default calling convention and returns an unconverted
        /// native pointer.
        /// </summary>
        [DllImport("seclms.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr secLms_ErrorStack_dump();

        /// <summary>
        /// Takes a raw native pointer and returns nothing, again under the default calling
        /// convention.
        /// </summary>
        [DllImport("seclms.dll")]
        public static extern void secLms_free(IntPtr ptr);

        /// <summary>
        /// Takes the same secLms_PtrArray type that getProductCodes fills, by reference, under the
        /// default calling convention.
        /// </summary>
        [DllImport("seclms.dll")]
        public static extern int secLms_PtrArray_clean(ref secLms_PtrArray arr);
    }
}
