// Stand-in for the Lean Localization asset, written for this project: the game only imports the
// namespace (its own LocalizationManager does the work), so the namespace is all there is.
namespace Lean.Localization
{
	internal static class LeanLocalizationMarker { }
}
