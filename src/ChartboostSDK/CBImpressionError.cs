/*
 * Names the reasons an ad impression can fail. Values count up from 0 through NoAdFound at 6.
 */
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError{
		Internal,
		InternetUnavailable,
		TooManyConnections,
		WrongOrientation,
		FirstSessionInterstitialsDisabled,
		NetworkFailure,
		NoAdFound,
		/// <summary>
		/// The explicit 8 means no member takes 7; later members count on from 9 to 18.
		/// </summary>
		ImpressionAlreadyVisible = 8,
		NoHostActivity,
		UserCancellation,
		InvalidLocation,
		VideoUnAvailable,
		VideoIdMissing,
		ErrorPlayingVideo,
		InvalidResponse,
		AssetsDownloadFailure,
		ErrorCreatingView,
		ErrorDisplayingView

	}
}
