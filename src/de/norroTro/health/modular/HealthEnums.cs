/*
 * Defines the numeric codes of a health connector: error and warning results with the ranges that
 * group them, hash algorithms, date formats, private key states and protocols. The explicit values
 * must be kept, because the numbers themselves are what these enums carry.
 */
namespace de.norroTro.health.modular {
    /// <summary>
    /// Each range is closed at both ends: administration 50 to 99, break processing 100 to 119,
    /// data processing 120 to 199, decryption warnings 210 to 229. Values from 200 to 209 fall in
    /// no range.
    /// </summary>
    public enum EnumHealthConnectorErrorRanges {
        HC_Beg_Administration = 50,
        HC_End_Administration = 99,
        HC_Beg_BreakProcessing = 100,
        HC_End_BreakProcessing = 119,
        HC_Beg_DataProcessing = 120,
        HC_End_DataProcessing = 199,
        HC_Beg_DecryptionWarnings = 210,
        HC_End_DecryptionWarnings = 229,
    }

    /// <summary>
    /// Every non-zero code falls inside one range of EnumHealthConnectorErrorRanges; for example,
    /// HCE_InvalidConfig (107) lies in break processing (100 to 119).
    /// </summary>
    public enum EnumHealthConnectorErrors {
        /// <summary>
        /// Zero lies outside every range, so it never matches a range check.
        /// </summary>
        HCE_OK = 0,
        HCE_CantDecodeB64 = 50,
        HCE_CantCreateKey = 51,
        HCE_CantImportKey = 52,
        HCE_CantRemoveKey = 53,
        HCE_IssuerNotFound = 54,
        HCE_CantAddCertificate = 55,
        HCE_CantRemoveCertificate = 56,
        HCE_CantAddCrl = 57,
        HCE_CrlExpired = 58,
        HCE_AtLeastOneEntryInvalid = 59,
        HCE_EntryAlreadyExists = 60,
        HCE_CantLoadReply = 61,
        HCE_CantLoadCertList = 62,
        HCE_CantWriteProtocol = 70,
        HCE_AbortedPassword = 81,
        HCE_IllegalPassword = 82,
        HCE_NoPrivateUserKeyToNumber = 90,
        HCE_NoPrivateUserKeyToPublicKey = 91,
        HCE_InvalidSequenceNr = 92,
        HCE_NothingFound = 93,
        HCE_Fatal = 100,
        HCE_InvalidConfig = 107,
        HCE_CantOpenInputFile = 122,
        HCE_CantOpenOutputFile = 123,
        HCE_CantReadFromFile = 124,
        HCE_CantWriteToFile = 125,
        HCE_CantRemoveFile = 126,
        HCE_ConnectorIsInitialized = 135,
        HCE_CantSetSecPath = 136,
        HCE_SecPathAlreadyExists = 137,
        HCE_DecryptionError = 140,
        HCE_IllegalContent = 141,
        HCE_NoMatchingRecipient = 142,
        HCE_UnknownOriginator = 143,
        HCE_SelfSignedCertificate = 144,
        HCE_InvalidBerFormat = 147,
        HCE_SignerIsRevoked = 148,
        HCE_SignatureIsInvalid = 149,
        HCE_EncryptionError = 150,
        HCE_RecipientNotFound = 151,
        HCE_NoUserKeyFound = 152,
        HCE_NoMatchingRecipientFound = 155,
        HCE_NoMatchingUserKeyFound = 156,
        HCE_ParameterMissing = 160,
        HCE_ParameterConflict = 161,
        HCE_ParameterInvalid = 162,
        HCE_InvalidLogon = 166,
        HCE_NotSupported = 167,
        /// <summary>
        /// The HCW_ codes, 210 to 215, all fall in the decryption warnings range rather than an
        /// error range.
        /// </summary>
        HCW_DataWasNotSigned = 210,
        HCW_DataWasNotEncrypted = 211,
        HCW_InvalidSignerAlias = 212,
        HCW_CertInvalidNow = 213,
        HCW_CertInvalidLongAgo = 214,
        HCW_AntiquatedAlg = 215,
    }

    /// <summary>
    /// Implicit values: hdfOnlyDate is 0 and hdfDateTime is 1.
    /// </summary>
    public enum EnumHealthDateTimeFormat {
        hdfOnlyDate,
        hdfDateTime,
    }

    /// <summary>
    /// The values are not in ascending order, so comparing them says nothing about algorithm
    /// strength; hhaINV is 0.
    /// </summary>
    public enum EnumHealthHashAlg {
        hhaINV = 0,
        hhaMD2 = 210,
        hhaMD4 = 212,
        hhaMD5 = 213,
        hhaRIPEMD160 = 209,
        hhaSHA1 = 81,
        hhaSHA256 = 82,
        hhaSHA224 = 83,
        hhaSHA512 = 84,
        hhaSHA384 = 85,
    }

    /// <summary>
    /// Implicit values run from 0 (hksNoKey) to 3 (hksExpired).
    /// </summary>
    public enum EnumHealthPrivateKeyStatus {
        hksNoKey,
        hksNotCertified,
        hksReady,
        hksExpired,
    }

    public enum EnumHealthProtocol {
        hpUnknown,
        hpPEM,
        hpPKCS7,
    }
}
