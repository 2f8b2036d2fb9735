/*
 * Decides the cloud sync direction by comparing one progress counter stored under
 * CLOUD_COUNTER_ID. The counter is read through ZalteVio and through MassPackGameIcloud, with 0 as
 * the default passed to each read, and AddCloudCounter raises the ZalteVio copy by one.
 */
namespace SolvaVo.FreeBlades
{
	using BrataDor.Utils;

	public class FreeBladesPlayerPrefsCloudComparer : PlayerPrefsCloudComparer
	{
		public const string CLOUD_COUNTER_ID = "CloudCounter";

		public static long GetCloudCounter()
		{
			return ZalteVio.GetCloudLong( CLOUD_COUNTER_ID, 0L );
		}

		public static void AddCloudCounter()
		{
			ZalteVio.SetCloudLong( CLOUD_COUNTER_ID, FreeBladesPlayerPrefsCloudComparer.GetCloudCounter() + 1L );
		}

		public static long GetICloudCloudCounter()
		{
			return MassPackGameIcloud.GetCloudLong( CLOUD_COUNTER_ID, 0L );
		}

		public override MassPackGameIcloud.SynchronizationResult Compare()
		{
			var cloudCounter = GetCloudCounter();
			var iCloudCounter = GetICloudCloudCounter();
			// A higher ZalteVio count means iCloud has less progress: for example, 5 against 3
			// gives ICLOUD_IS_LESS_PROGRESS_THAN_PLAYER_PREFS, while equal counts report the same
			// progress.
			if( cloudCounter > iCloudCounter )
			{
				return MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_LESS_PROGRESS_THAN_PLAYER_PREFS;
			}
			if( cloudCounter < iCloudCounter )
			{
				return MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_MORE_PROGRESS_THAN_PLAYER_PREFS;
			}
			return MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_SAME_PROGRESS_AS_PLAYER_PREFS;
		}
	}
}
