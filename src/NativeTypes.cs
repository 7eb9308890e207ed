using System.Runtime.CompilerServices;

// The native classes of asHealthLogic that the wrappers point to. They are opaque: only the native
// library reads or writes their contents, so they declare no fields.

[NativeCppClass]
internal struct I2String {
}

[NativeCppClass]
internal struct I2HealthTrustCenter {
}

[NativeCppClass]
internal struct I2HealthTrustCenters {
}

[NativeCppClass]
internal struct I2HealthCertificate {
}

[NativeCppClass]
internal struct I2HealthCertificates {
}

[NativeCppClass]
internal struct I2HealthCertificatesStore {
}

[NativeCppClass]
internal struct I2HealthPrivateUserKey {
}

[NativeCppClass]
internal struct I2HealthPrivateUserKeys {
}

[NativeCppClass]
internal struct I2HealthAdministrator {
}

[NativeCppClass]
internal struct I2HealthProcessingInfo {
}

[NativeCppClass]
internal struct I2HealthDataProcessor {
}

[NativeCppClass]
internal struct I2HealthAnalyzerInfo {
}

[NativeCppClass]
internal struct I2HealthConnector {
}

[NativeCppClass]
internal struct I2HealthAnalyzer {
}

[NativeCppClass]
internal struct I2HealthLogConfigurator {
}
