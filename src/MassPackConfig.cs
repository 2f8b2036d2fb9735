using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using SolvaVo;

public class MassPackConfig : ScriptableObject {
	public enum BuildPlatform {
		IPHONE = 0,
		ANDROID = 1,
		AMAZON = 2,
		APPLE_TV = 3,
		PC_STEAM = 4,
		MAC_STEAM = 5,
		LINUX_STEAM = 6,
		PS4 = 7,
		PS_VITA = 8,
		HTML5 = 9,
		NINTENDO_SWITCH = 10,
		XBOX_ONE = 11,
		UWA = 12,
		PC_GALAXY = 13,
		MAC_GALAXY = 14,
		LINUX_GALAXY = 15,
		PS5 = 16,
		GAMECORE_XBOX_ONE = 17,
		GAMECORE_XBOX_SERIES = 18
	}

	public BuildPlatform buildPlatform_ = BuildPlatform.IPHONE;

	public bool isGameCenterEnabled_ = false;
	public bool isIcloudEnabled_ = false;
	public bool isIcloudManual_ = false;
	public bool isMultiplayerEnabled_ = false;

	public bool isIAPEnabled_ = false;

	public bool isMopubEnabled_ = false;
	public bool isFreeCoinsEnabled_ = false;

	public bool isAnalyticsEnabled_ = false;
	public bool isCrashReportingEnabled_ = false;

	public bool isFacebookEnabled_ = false;
	public const string FACEBOOK_PUBLISH_ACTIONS_PERMISSION = "publish_actions";

	public bool isChartboostEnabled_ = false;
	public bool isTapjoyEnabled_ = false;
	public string TapjoySdkKey_;
	public bool isUnityAdsEnabled_ = false;
	public bool isAdColonyEnabled_ = false;
	public bool isAppLovinEnabled_ = false;
	public bool isGoogleMobileAdsEnabled_ = false;

	public bool isNotificationEnabled_ = false;
	public bool isOnlyLocalNotificationEnabled_;
	public bool isCrashlyticsEnabled_ = false;

	public enum AssetBundleCompressionType {
		NONE,
		LZMA,
		LZ4
	}

	public string serverVerifyIapPurchaseUrl_;
	public string serverGameName_;
	public string serverGameVersion_;

	public bool isInMobiEnabled_ = false;
	public bool isFacebookAdsEnabled_ = false;
	public bool isHeyzapEnabled_ = false;
	public string downloadAssetBundlesConfigUrl_;
	public string offlineDownloadAssetBundlesConfig_;
	public AssetBundleCompressionType assetBundleCompressionType_;

	public bool isBuildPlatformIphone() {
		return buildPlatform_ == BuildPlatform.IPHONE;
	}

	public bool isBuildPlatformAppleTv() {
		return buildPlatform_ == BuildPlatform.APPLE_TV;
	}

	public bool isBuildPlatformAndroid() {
		return buildPlatform_ == BuildPlatform.ANDROID;
	}

	public bool isBuildPlatformAndroidAmazon() {
		return buildPlatform_ == BuildPlatform.AMAZON;
	}

	public bool isBuildPlatformPcSteam() {
		return buildPlatform_ == BuildPlatform.PC_STEAM;
	}

	public bool isBuildPlatformMacSteam() {
		return buildPlatform_ == BuildPlatform.MAC_STEAM;
	}

	public bool isBuildPlatformLinuxSteam() {
		return buildPlatform_ == BuildPlatform.LINUX_STEAM;
	}

	public bool isBuildPlatformPs4() {
		return buildPlatform_ == BuildPlatform.PS4;
	}

	public bool isBuildPlatformPsVita() {
		return buildPlatform_ == BuildPlatform.PS_VITA;
	}

	public bool isBuildPlatformXboxOne() {
		return buildPlatform_ == BuildPlatform.XBOX_ONE;
	}

	public bool isBuildPlatformUwa() {
		return buildPlatform_ == BuildPlatform.UWA;
	}

	public bool isBuildPlatformPcGalaxy() {
		return buildPlatform_ == BuildPlatform.PC_GALAXY;
	}

	public bool isBuildPlatformMacGalaxy() {
		return buildPlatform_ == BuildPlatform.MAC_GALAXY;
	}

	public bool isBuildPlatformLinuxGalaxy() {
		return buildPlatform_ == BuildPlatform.LINUX_GALAXY;
	}

	public bool isBuildPlatformPs5() {
		return buildPlatform_ == BuildPlatform.PS5;
	}

	public bool isBuildPlatformGameCoreXboxOne() {
		return buildPlatform_ == BuildPlatform.GAMECORE_XBOX_ONE;
	}

	public bool isBuildPlatformGameCoreXboxSeries() {
		return buildPlatform_ == BuildPlatform.GAMECORE_XBOX_SERIES;
	}

	public bool isGameCenterEnabled() {
		return isGameCenterEnabled_;
	}

	[Serializable]
	public class Id {
		public string id_;
		public string platformId_;
	}

	public List<Id> gameCenterLeaderboardId_ = new List<Id>();
	public List<Id> gameCenterAchievementId_ = new List<Id>();

	public enum StatFormat {
		INT,
		FLOAT
	}

	[Serializable]
	public class StatIds {
		public string id_;
		public StatFormat format_;
		public string platformId_;
	}

	public List<StatIds> gameCenterStatId_ = new List<StatIds>();

	[Serializable]
	public class EosApiKey {
		public string productName = "";
		public string productVersion = "1.0";
		public string productId = "";
		public string sandboxId = "";
		public string deploymentId = "";
		public string clientId = "";
		public string clientSecret = "";

		public void CopyFrom( EosApiKey copyFrom ) {
			productName = copyFrom.productName;
			productVersion = copyFrom.productVersion;
			productId = copyFrom.productId;
			sandboxId = copyFrom.sandboxId;
			deploymentId = copyFrom.deploymentId;
			clientId = copyFrom.clientId;
			clientSecret = copyFrom.clientSecret;
		}
	}

	public string GetGameCenterLeaderdoardId( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < gameCenterLeaderboardId_.Count; i++ ) {
			if ( gameCenterLeaderboardId_[i].id_.Equals( _id ) ) {
				return gameCenterLeaderboardId_[i].platformId_;
			}
		}
		return null;
	}

	public string GetGameCenterAchievementId( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < gameCenterAchievementId_.Count; i++ ) {
			if ( gameCenterAchievementId_[i].id_.Equals( _id ) ) {
				return gameCenterAchievementId_[i].platformId_;
			}
		}
		return null;
	}

	public string GetGameCenterStatId( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < gameCenterStatId_.Count; i++ ) {
			if ( gameCenterStatId_[i].id_.Equals( _id ) ) {
				return gameCenterStatId_[i].platformId_;
			}
		}
		return null;
	}

	public StatFormat GetGameCenterStatFormat( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return StatFormat.INT;
		}
		for ( int i = 0; i < gameCenterStatId_.Count; i++ ) {
			if ( gameCenterStatId_[i].id_.Equals( _id ) ) {
				return gameCenterStatId_[i].format_;
			}
		}
		return StatFormat.INT;
	}

	public bool isIcloudEnabled() {
		return isIcloudEnabled_;
	}

	public bool isIcloudManual() {
		return isIcloudManual_;
	}

	public bool isMultiplayerEnabled() {
		return isMultiplayerEnabled_;
	}

	public bool isIAPEnabled() {
		return isIAPEnabled_;
	}

	public enum IAPType {
		CONSUMABLE,
		NON_CONSUMABLE
	}

	[Serializable]
	public class IAPIds {
		public string id_;
		public IAPType type_;
		public string platformId_;
	}

	public List<IAPIds> IAPId_ = new List<IAPIds>();

	public string GetIAPPlatformId( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < IAPId_.Count; i++ ) {
			if ( IAPId_[i].id_.Equals( _id ) ) {
				return IAPId_[i].platformId_;
			}
		}
		return null;
	}

	public IAPType GetIAPType( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return IAPType.CONSUMABLE;
		}
		for ( int i = 0; i < IAPId_.Count; i++ ) {
			if ( IAPId_[i].id_.Equals( _id ) ) {
				return IAPId_[i].type_;
			}
		}
		return IAPType.CONSUMABLE;
	}

	public bool isMopubEnabled() {
		return isMopubEnabled_;
	}

	[Serializable]
	public class MopubIds {
		public string id_;
		public string platformPhoneId_;
		public string platformTabletId_;
	}

	public enum MopubBannerSize {
		Size320x50,
		Size300x250,
		Size728x90,
		Size160x600
	}

	public enum MopubBannerPosition {
		TopLeft,
		TopCenter,
		TopRight,
		Centered,
		BottomLeft,
		BottomCenter,
		BottomRight
	}

	[Serializable]
	public class MopubBannerIds {
		public string id_;
		public MopubBannerSize phoneSize_;
		public MopubBannerPosition phonePosition_;
		public MopubBannerSize tabletSize_;
		public MopubBannerPosition tabletPosition_;
		public string platformPhoneId_;
		public string platformTabletId_;
	}

	public List<MopubIds> MopubId_ = new List<MopubIds>();
	public List<MopubIds> MopubRewardedId_ = new List<MopubIds>();
	public List<MopubBannerIds> MopubBannerId_ = new List<MopubBannerIds>();

	public string GetMopubId( string _id, string _type ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < MopubId_.Count; i++ ) {
			if ( MopubId_[i].id_.Equals( _id ) ) {
				if ( _type == "DeviceTypePhone" ) {
					return MopubId_[i].platformPhoneId_;
				} else if ( _type == "DeviceTypeTablet" ) {
					return MopubId_[i].platformTabletId_;
				} else {
					return null;
				}
			}
		}
		return null;
	}

	public string GetMopubRewardedId( string _id, string _type ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < MopubRewardedId_.Count; i++ ) {
			if ( MopubRewardedId_[i].id_.Equals( _id ) ) {
				if ( _type == "DeviceTypePhone" ) {
					return MopubRewardedId_[i].platformPhoneId_;
				} else if ( _type == "DeviceTypeTablet" ) {
					return MopubRewardedId_[i].platformTabletId_;
				} else {
					return null;
				}
			}
		}
		return null;
	}

	public string GetMopubBannerId( string _id, string _platform, string _type ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < MopubBannerId_.Count; i++ ) {
			if ( MopubBannerId_[i].id_.Equals( _id ) ) {
				if ( _type == "DeviceTypePhone" ) {
					return MopubBannerId_[i].platformPhoneId_;
				} else if ( _type == "DeviceTypeTablet" ) {
					return MopubBannerId_[i].platformTabletId_;
				} else {
					return null;
				}
			}
		}
		return null;
	}

	public MopubBannerSize GetMopubBannerSize( string _id, string _type ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return MopubBannerSize.Size320x50;
		}
		for ( int i = 0; i < MopubBannerId_.Count; i++ ) {
			if ( MopubBannerId_[i].id_.Equals( _id ) ) {
				if ( _type == "DeviceTypePhone" ) {
					return MopubBannerId_[i].phoneSize_;
				} else if ( _type == "DeviceTypeTablet" ) {
					return MopubBannerId_[i].tabletSize_;
				} else {
					return MopubBannerSize.Size320x50;
				}
			}
		}
		return MopubBannerSize.Size320x50;
	}

	public MopubBannerPosition GetMopubBannerPosition( string _id, string _type ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return MopubBannerPosition.Centered;
		}
		for ( int i = 0; i < MopubBannerId_.Count; i++ ) {
			if ( MopubBannerId_[i].id_.Equals( _id ) ) {
				if ( _type == "DeviceTypePhone" ) {
					return MopubBannerId_[i].phonePosition_;
				} else if ( _type == "DeviceTypeTablet" ) {
					return MopubBannerId_[i].tabletPosition_;
				} else {
					return MopubBannerPosition.Centered;
				}
			}
		}
		return MopubBannerPosition.Centered;
	}

	public bool isFreeCoinsEnabled() {
		return isFreeCoinsEnabled_;
	}

	public bool isAnalyticsEnabled() {
		return isAnalyticsEnabled_;
	}

	public bool isCrashReportingEnabled() {
		return isCrashReportingEnabled_;
	}

	public bool isFacebookEnabled() {
		return isFacebookEnabled_;
	}

	//readPermissions
	public List<string> FacebookReadPermissions_ = new List<string>();

	public void ClearFacebookReadPermissions() {
		FacebookReadPermissions_.Clear();
	}

	public void AddFacebookReadPermission( string _permission ) {
		for ( int i = 0; i < FacebookReadPermissions_.Count; ++i ) {
			if ( FacebookReadPermissions_[i].Equals( _permission ) ) {
				return;
			}
		}
		FacebookReadPermissions_.Add( _permission );
	}

	public List<string> GetFacebookReadPermissions() {
		return FacebookReadPermissions_;
	}

	//publishPermissions
	public List<string> FacebookPublishPermissions_ = new List<string>();

	public void ClearFacebookPublishPermissions() {
		FacebookPublishPermissions_.Clear();
	}

	public void AddFacebookPublishPermission( string _permission ) {
		for ( int i = 0; i < FacebookPublishPermissions_.Count; ++i ) {
			if ( FacebookPublishPermissions_[i].Equals( _permission ) ) {
				return;
			}
		}
		FacebookPublishPermissions_.Add( _permission );
	}

	public List<string> GetFacebookPublishPermissions() {
		return FacebookPublishPermissions_;
	}

	//id code
	public string FacebookAppId_ = "";
	public string FacebookAppName_ = "";

	public string GetFacebookAppId( string _platform ) {
		return FacebookAppId_;
	}

	public string GetFacebookAppName( string _platform ) {
		return FacebookAppName_;
	}
	//leaderboards
	public string FacebookScoreLeaderboardId_ = "";

	//invites
	public string facebookInviteTitle_ = "";
	public string facebookInviteMessage_ = "";

	public string GetFacebookInviteTitle() {
		return facebookInviteTitle_;
	}

	public string GetFacebookInviteMessage() {
		return facebookInviteMessage_;
	}

	public bool isChartboostEnabled() { //Chartboost is mopub.enabled
		return isChartboostEnabled_ && isMopubEnabled();
	}

	public bool isTapjoyEnabled() {
		return isTapjoyEnabled_;
	}

	public string GetTapjoySdkKey() {
		return TapjoySdkKey_;
	}

	public List<Id> tapjoyActionId_ = new List<Id>();

	public string GetTapjoyActionId( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < tapjoyActionId_.Count; i++ ) {
			if ( tapjoyActionId_[i].id_.Equals( _id ) ) {
				return tapjoyActionId_[i].platformId_;
			}
		}
		return null;
	}

	public bool isUnityAdsEnabled() { //UnityAds is mopub.enabled
		return isUnityAdsEnabled_ && isMopubEnabled();
	}

	public bool isAdColonyEnabled() { //AdColony is mopub.enabled
		return isAdColonyEnabled_ && isMopubEnabled();
	}

	public bool isAppLovinEnabled() { //AppLovin is mopub.enabled
		return isAppLovinEnabled_ && isMopubEnabled();
	}

	public bool isGoogleMobileAdsEnabled() { //GoogleMobileAds is mopub.enabled
		return isGoogleMobileAdsEnabled_ && isMopubEnabled();
	}

	public bool isNotificationEnabled() {
		return isNotificationEnabled_;
	}

	public bool isOnlyLocalNotificationEnabled() {
		return isOnlyLocalNotificationEnabled_;
	}

	// iOs Settings
	public List<Id> notificationSoundName_ = new List<Id>();

	public string GetNotificationSoundName( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		if ( _id.Equals( "default" ) ) {
			return "default";
		}
		for ( int i = 0; i < notificationSoundName_.Count; i++ ) {
			if ( notificationSoundName_[i].id_.Equals( _id ) ) {
				return notificationSoundName_[i].platformId_;
			}
		}
		return null;
	}

	public bool isCrashlyticsEnabled() {
		return isCrashlyticsEnabled_;
	}

	/////////Pro Features/////////
	public bool isInMobiEnabled() { //InMobi is mopub.enabled
		return isInMobiEnabled_ && isMopubEnabled();
	}

	public bool isFacebookAdsEnabled() { //Facebook Ads is mopub.enabled + facebook
		return isFacebookAdsEnabled_ && isMopubEnabled() && isFacebookEnabled();
	}

	public bool isHeyzapEnabled() { //Heyzap is mopub.enabled
		return isHeyzapEnabled_ && isMopubEnabled();
	}

	public string GetDownloadAssetBundleConfigUrl() {
		return downloadAssetBundlesConfigUrl_;
	}

	//Assets lists
	[Serializable]
	public class AssetConfig {
		public string filePath_;
		public string assetPath_;
		public string assetName_;
	}

	public List<AssetConfig> assetConfig_ = new List<AssetConfig>();
	public List<string> assetTags_ = new List<string>();

	public string BundleVersion;
	public string BundleVersionCode;
	public string compilationCode;

	[Serializable]
	public class PsnAgeRestriction {
		public int age = 0;
		public string countryCode = null;
	}

	[Serializable]
	public class CustomValue<T> where T : IConvertible {
		public string id;
		public T value;
	}
	
	[Serializable]
	public class CustomString : CustomValue<string> {

	}

	public List<CustomString> customStrings = new List<CustomString>();

	//RateUs
	public string rateUsId_; //UWP Store ID

	public string GetRateUsId() {
		return rateUsId_;
	}

	public string GetCustomString( string _id ) {
		if ( string.IsNullOrEmpty( _id ) ) {
			return null;
		}
		for ( int i = 0; i < customStrings.Count; i++ ) {
			if ( customStrings[i].id.Equals( _id ) ) {
				return customStrings[i].value;
			}
		}
		return null;
	}

	public int SteamId_;
}
