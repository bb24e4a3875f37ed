/*
 * Declares two integer-backed enums in the ChartboostSDK namespace, one numbered 0 to 3 and one
 * numbered 1 to 5.
 */
namespace ChartboostSDK {

    public enum CBClickError {
        UriInvalid = 0,
        UriUnrecognized = 1,
        AgeGateFailure = 2,
        Internal = 3
    }

    public enum CBLevelType {
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5
    }
}
