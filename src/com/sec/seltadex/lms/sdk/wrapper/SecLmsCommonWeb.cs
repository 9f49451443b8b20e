/*
 * Declares managed mirrors of native secLms types: enums for activation mode, constant values and
 * error codes, and structs that hold raw pointers. The structs keep every reference as IntPtr, so
 * marshalling copies only addresses and callers must read the pointed-to data themselves.
 */
using System;

namespace com.sec.seltadex.lms.sdk.wrapper
{
	public enum secLms_ActivationMode
	{
		kSecLms_ActNew	= 0,
		kSecLms_ActGet	= 1
	}

	/// <summary>
	/// Names share values: Valid and True are both 1, and Invalid and False are both 0, so
	/// converting 1 or 0 back to a name cannot tell them apart.
	/// </summary>
	public enum secLms_Constants
	{
		kSecLms_Invalid     = 0,
		kSecLms_Valid	    = 1,

		kSecLms_True        = 1,
		kSecLms_False       = 0,

		kSecLms_Unlimited	= -1
	}

	/// <summary>
	/// General errors run from 0 to 26, and the higher groups start at 11000 and leave values such
	/// as 11007, 19003 and 19005 unnamed. Casting one of those gives an enum value with no named
	/// member.
	/// </summary>
	public enum secLms_ErrorCode 
	{
		kSecLms_Error_Success = 0,
		kSecLms_Error_NoMoreMemory = 1,
		kSecLms_Error_Failure = 2,
		kSecLms_Error_NullPointer = 3,
		kSecLms_Error_InvalidParameter = 4,

		kSecLms_Error_InvalidCipherCode = 5,
		kSecLms_Error_CipherKeyMismatch = 6,
		kSecLms_Error_Decrypt = 7,

		kSecLms_Error_Http = 8,
		kSecLms_Error_HttpInit = 9,
		kSecLms_Error_HttpRequest = 10,
		kSecLms_Error_NeedOnlineActivation = 11,
		kSecLms_Error_Load_Pubkey = 12,

		kSecLms_Error_CreateMDContext = 13,
		kSecLms_Error_MD_Init = 14,
		kSecLms_Error_MD_Update = 15,

		kSecLms_Error_FileOpen = 16,
		kSecLms_Error_FileWrite = 17,
		kSecLms_Error_EOF = 18,
		kSecLms_Error_System = 19,
		kSecLms_Error_File_Not_Found = 20,
		kSecLms_Error_MaxLine = 21,
		kSecLms_Error_Syntax = 22,

		kSecLms_Error_CryptLib = 23,
		kSecLms_Error_Socket = 24,
		kSecLms_Error_TimedOut = 25,
		kSecLms_Error_OutofIndex = 26,

		kSecLms_Error_NotExistLicenseKey	= 11000,
		kSecLms_Error_NotExistHWKey			= 11001,
		kSecLms_Error_NotExistActivation	= 11002,
		kSecLms_Error_NotExistProductId		= 11003,
		kSecLms_Error_NotExistProductVersion= 11004,

		kSecLms_Error_NoErrorMessage		= 11005,
		kSecLms_Error_NotExistParameterValue = 11006,
		kSecLms_Error_NotExistCompanyNameInSiteInfo =11008,
		kSecLms_Error_NotExistAddressInSiteInfo = 11009,
		kSecLms_Error_NotExistPhoneOrEmailInSiteInfo = 11010,

		kSecLms_Error_NotExistLicenseIssueRecord = 12000, 

		kSecLms_Error_ExceedActivationCount = 13000,

		kSecLms_Error_ErrorWhileIssuing = 14000,

		kSecLms_Error_NotExistLicenseAndHWKey = 15000,

		// SPA Server Exception : 19000 ~ 19999 code reservation
		kSecLms_Error_ServerError = 19000,

		kSecLms_Error_AlreadyActivated = 19001,

		kSecLms_Error_NotExistActivatedDevice = 19002,

		kSecLms_Error_SellingTypeIsNotInHouseType = 19004,

		kSecLms_Error_NotExistUpdatedVersion = 19006 
	}

	/// <summary>
	/// Same one-pointer layout as slmClientManager, but here the field is public.
	/// </summary>
	public struct secLms_Manager
	{
		public IntPtr dummy;
	}

	/// <summary>
	/// size counts the entries behind items; nothing here reads or frees that memory.
	/// </summary>
	public struct secLms_PtrArray
	{
		public uint size;
		public IntPtr items;
	}

	public struct secLms_SiteInfo
	{
		public IntPtr company;
		public IntPtr division;
		public IntPtr addr;
		public IntPtr tel;
		public IntPtr mail;
		public IntPtr remarks;
	}
}
