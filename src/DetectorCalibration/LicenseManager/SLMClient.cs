/*
 * Exposes functions of the native seclms.dll to managed code through cdecl P/Invoke declarations,
 * each taking a slmClientManager by reference as the handle that callers keep and pass to every
 * call. Most externs take raw byte arrays and return IntPtr or int. A same-named public overload
 * accepts .NET strings, encodes them with Encoding.Default, calls the extern, and turns any
 * returned char pointer into a managed string with Marshal.PtrToStringAnsi. Queries split into
 * package-level ones and product-level ones keyed by a product code string, and product codes are
 * read by index alongside a count.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DetectorCalibration.LicenseManager
{
    /// <summary>
    /// Holds one pointer-sized value and is always passed by ref, so the native functions work on
    /// the caller's own variable and whatever they store there stays in it between calls.
    /// </summary>
    public struct slmClientManager
    {
        /// <summary>
        /// Private and not read by managed code; it only gives the struct the size and alignment of
        /// one native pointer.
        /// </summary>
        IntPtr dummy;
    }
    /// <summary>
    /// Holds only static extern bindings and thin wrappers and keeps no state of its own, so all
    /// state lives in the caller's slmClientManager.
    /// </summary>
    internal class SLMClient
    {
        // init
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_init(ref slmClientManager manager);

        // dispose
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void secLms_Manager_clean(ref slmClientManager manager);

        // verifyActKey
        [DllImport("seclms.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_verifyActKey(ref slmClientManager manager);
        
        // loadFromFile
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_loadFromFile(ref slmClientManager manager, byte[] fileName);

        /// <summary>
        /// Overloads the byte[] extern by parameter type, so the inner call resolves to the extern
        /// rather than recursing. Encoding.Default depends on the runtime and system, so non-ASCII
        /// paths encode to whatever that encoding yields, and a null fileName throws
        /// ArgumentNullException before any native call.
        /// </summary>
        public static int secLms_Manager_loadFromFile(ref slmClientManager manager, string fileName)
        {
            // The native int status is returned unchanged; nothing is checked or thrown here.
            return  secLms_Manager_loadFromFile(ref manager, Encoding.Default.GetBytes(fileName));
        }

        // loadFromBuf
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_loadFromBuf(ref slmClientManager manager, byte[] buf, uint bufSize);

        // getLicenseKey
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_getLicenseKey(ref slmClientManager manager, byte[] default_value);

        /// <summary>
        /// Pattern shared by the string getters below: defaultString is encoded and handed to the
        /// native call, and the returned pointer is read as ANSI up to its first zero byte. If the
        /// native call returns IntPtr.Zero, PtrToStringAnsi yields null, so the caller gets null
        /// rather than defaultString.
        /// </summary>
        public static string secLms_Manager_getLicenseKey(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi( secLms_Manager_getLicenseKey(ref manager, Encoding.Default.GetBytes(defaultString)) );
        }

        // getHWKey
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_getHWKey(ref slmClientManager manager, byte[] default_value);

        /// <summary>
        /// Same conversion as getLicenseKey, with only a different native entry point.
        /// </summary>
        public static string secLms_Manager_getHWKey(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_getHWKey(ref manager, Encoding.Default.GetBytes(defaultString)) );
        }

        // secLms_Manager_package_getName
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getName(ref slmClientManager manager, byte[] default_value);

        /// <summary>
        /// Package getters take no product code, only the handle and a default string.
        /// </summary>
        public static string secLms_Manager_package_getName(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getName(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_package_getCode
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getCode(ref slmClientManager manager, byte[] default_value);

        public static string secLms_Manager_package_getCode(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getCode(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_package_getStartDate
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getStartDate(ref slmClientManager manager, byte[] default_value);

        /// <summary>
        /// StartDate and StartDateTime are separate entry points returning separate strings;
        /// nothing here parses the text into a DateTime.
        /// </summary>
        public static string secLms_Manager_package_getStartDate(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getStartDate(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_package_getStartDateTime
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getStartDateTime(ref slmClientManager manager, byte[] default_value);

        public static string secLms_Manager_package_getStartDateTime(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getStartDateTime(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_package_getEndDateTime
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getEndDateTime(ref slmClientManager manager, byte[] default_value);

        /// <summary>
        /// The raw native text is returned as is, so any date format checks are left to the caller.
        /// </summary>
        public static string secLms_Manager_package_getEndDateTime(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getEndDateTime(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_package_getEndDate
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getEndDate(ref slmClientManager manager, byte[] default_value);

        public static string secLms_Manager_package_getEndDate(ref slmClientManager manager, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getEndDate(ref manager, Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_package_getProductCount
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        static extern int secLms_Manager_package_getProductCount(ref slmClientManager manager, IntPtr count);

        /// <summary>
        /// Wraps an extern that writes the count through a pointer instead of returning it; that
        /// extern is private, so this method is the only route to it from other classes.
        /// </summary>
        public static unsafe int secLms_Manager_package_getProductCount(ref slmClientManager manager)
        {
            // A one-element array gives a heap slot whose address can be pinned and passed out,
            // and it starts at 0.
            int[] count = new int[1];

            // fixed pins the array so the garbage collector cannot move it while native code
            // writes through the pointer, which is valid only inside this block.
            fixed (int* pCount = &count[0])
            {
                secLms_Manager_package_getProductCount(ref manager, new IntPtr(pCount));
            }

            // If native code writes nothing to the slot, it keeps its initial 0, so this returns
            // 0.
            return count[0];
        }

        // secLms_Manager_package_getProductCode
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_package_getProductCode(ref slmClientManager manager, int index, byte[] default_value);

        /// <summary>
        /// index is passed through as is, with no range check in this wrapper.
        /// </summary>
        public static string secLms_Manager_package_getProductCode(ref slmClientManager manager, int index, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_package_getProductCode(ref manager, index, Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_product_getName
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getName(ref slmClientManager manager, byte[] productCode, byte[] default_value);

        /// <summary>
        /// productCode and defaultString are encoded separately with Encoding.Default, so either
        /// being null throws before the native call.
        /// </summary>
        public static string secLms_Manager_product_getName(ref slmClientManager manager, string productCode, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getName(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_product_getMaxClients
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int secLms_Manager_product_getMaxClients(ref slmClientManager manager, byte[] productCode, int default_value);

        /// <summary>
        /// Numeric getter: the int default goes to native code as is and the int result comes back
        /// unchanged, with no string marshalling.
        /// </summary>
        public static int secLms_Manager_product_getMaxClients(ref slmClientManager manager, string productCode, int default_value)
        {
            return secLms_Manager_product_getMaxClients(ref manager, Encoding.Default.GetBytes(productCode), default_value);
        }

        // secLms_Manager_product_getStartDate
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getStartDate(ref slmClientManager manager, byte[] productCode, byte[] default_value);

        /// <summary>
        /// The product date getters follow the product_getName pattern and differ only in entry
        /// point.
        /// </summary>
        public static string secLms_Manager_product_getStartDate(ref slmClientManager manager, string productCode, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getStartDate(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_product_getEndDate
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getEndDate(ref slmClientManager manager, byte[] productCode, byte[] default_value);

        public static string secLms_Manager_product_getEndDate(ref slmClientManager manager, string productCode, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getEndDate(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_product_getStartDateTime
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getStartDateTime(ref slmClientManager manager, byte[] productCode, byte[] default_value);

        public static string secLms_Manager_product_getStartDateTime(ref slmClientManager manager, string productCode, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getStartDateTime(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultString)));
        }

        // secLms_Manager_product_getEndDateTime
        [DllImport("seclms.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr secLms_Manager_product_getEndDateTime(ref slmClientManager manager, byte[] productCode, byte[] default_value);

        /// <summary>
        /// Like the other product getters, it returns the native text unparsed.
        /// </summary>
        public static string secLms_Manager_product_getEndDateTime(ref slmClientManager manager, string productCode, string defaultString)
        {
            return Marshal.PtrToStringAnsi(secLms_Manager_product_getEndDateTime(ref manager, Encoding.Default.GetBytes(productCode), Encoding.Default.GetBytes(defaultString)));
        }
    }
}
