/*
 * Declares three int-backed enums, for status bar behavior, level-type categories and click-error
 * kinds, with their numeric values set in the code.
 */
namespace ChartboostSDK {
	public enum CBStatusBarBehavior : int
	{
		Ignore=0,
		RespectButtons=1,
		Respect=2,
	}
	
	public enum CBLevelType : int {
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA          = 2,
		CHARACTER_LEVEL       = 3,
		OTHER_SEQUENTIAL      = 4,
		OTHER_NONSEQUENTIAL   = 5
	}
	
	public enum CBClickError : int
	{
		UriInvalid=0,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
