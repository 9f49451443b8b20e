/*
 * Checks that SLMClient reads the shared licence text from a UTF-8 byte buffer and refuses
 * verification, because the text has no actKey line.
 */
using System.Text;
using DetectorCalibration.LicenseManager;
using com.sec.seltadex.lms.sdk.wrapper;
using Xunit;

namespace Seclms.Tests
{
    public class SLMClientTests
    {
        [Fact]
        public void ReadsTheLicenceAndIsRefusedVerification()
        {
            var manager = new slmClientManager();
            // The byte length is passed as the size. It equals the character count only because
            // the licence text is ASCII.
            byte[] licence = Encoding.UTF8.GetBytes(SeclmsWrapperTests.Licence);

            Assert.Equal(0, SLMClient.secLms_Manager_init(ref manager));
            Assert.Equal(0, SLMClient.secLms_Manager_loadFromBuf(ref manager, licence, (uint)licence.Length));
            Assert.Equal("Calibration Suite", SLMClient.secLms_Manager_package_getName(ref manager, "-"));
            Assert.Equal(2, SLMClient.secLms_Manager_package_getProductCount(ref manager));
            Assert.Equal("VW", SLMClient.secLms_Manager_package_getProductCode(ref manager, 1, "-"));
            Assert.Equal(5, SLMClient.secLms_Manager_product_getMaxClients(ref manager, "DC", 0));
            // VW's maxClients=-1 reads back as kSecLms_Unlimited.
            Assert.Equal((int)secLms_Constants.kSecLms_Unlimited, SLMClient.secLms_Manager_product_getMaxClients(ref manager, "VW", 0));
            Assert.Equal((int)secLms_ErrorCode.kSecLms_Error_NotExistActivation, SLMClient.secLms_Manager_verifyActKey(ref manager));

            SLMClient.secLms_Manager_clean(ref manager);
        }
    }
}
