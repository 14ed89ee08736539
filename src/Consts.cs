using UnityEngine;

public class Consts
{
    public const bool debugMode = false;

    public const int width = 20;
    public const int firstCountEmptyHash = 5;
    
    public static readonly int[] angles = new int[] { 0, 45, 90, 135, 180, 225, 270, 315 };

    public const float scaleHeroDownValue = 0.012f;
    public const float scaleHeroUpValue = 0.5f;

    public const float gameVolume = 0.8f;
    public const float menuVolume = 0.5f;

    public const float heroesMinSpeed = 45.0f;
    public const float heroesMaxSpeed = 85.0f;

    public const float heroesObstaclesDownSpeed = -5.0f;
    
    public const float heroesBoosterUpSpeed = 3.0f;
    public const float heroesBoosterDownSpeed = -3.0f;

    public const float heroesMinRotationSpeed = 4.0f;
    public const float heroesMaxRotationSpeed = 15.0f;

    public const float cameraMinFieldOfView = 70.0f;
    public const float cameraMaxFieldOfView = 85.0f;

    public const float speedBoosterHideEffectDuration = 0.25f;

    public const float textEffectDuration = 2.5f;

    public const int baseEnergyCount = 10;
    public const int additionalEnergyCount = 5;
    public const int additionalStartEnergyCount = 15;
    public const int refillAdsEnergyCount = 5;

    public const int waitFillOneEnergySeconds = 5 * 60 + 30;

    public const int costRefillOneEnergy = 20;

    public const int costSinglePlayerGameInEnergy = 1;
    public const int costMultiPlayerGameInEnergy = 1;

    public static Color speedUpMaterialColor = new Color(65.0f / 255.0f, 193.0f / 255.0f, 87.0f / 255.0f, 140.0f / 255.0f);
    public static Color speedDownMaterialColor = new Color(1.0f, 45.0f / 255.0f, 45.0f / 255.0f, 140.0f / 255.0f);

    public const string iOSAppID = "YOUR_IOS_APP_ID";

    public const int adsWaitForGamesCount = 5;
    public const int adsWaitForNextInSeconds = 90;

    public const int rateAppWaitForGamesCount = 5;
    public const int rateAppWaitForNextInSeconds = 180;
    public const int rateAppRemindNextInSeconds = 24 * 3600;

    public const string ApplicationURL = "http://www.examplestudio.example/get/STRFLY";
    public const string PreviewImageUrl = "http://i.imgur.com/zkYlB.jpg";

    public const string UPID = "YOUR_UNITY_PROJECT_ID";

    public const string PlayFabTitleID = "YOUR_PLAYFAB_TITLE_ID";
    public const int PlayFabScriptRevision = 11;
    public const int PlayFabMinRating = 1;
    public const int PlayFabMaxRating = 5000;
    public const int PlayFabShearRating = 300;

    public const string PhotonID = "YOUR_PHOTON_APP_ID";
	public const string PhotonLobbyName = "Main";

    public const int PhotonMaxPlayersInRoom = 2;

    public const int PhotonTryJoinRoomCount = 5;

    public const int PhotonFinishMinScore = 150;
    public const int PhotonFinishScoreStep = 50;

    public const float PhotonOpponentObstaclesCollideRatio = 0.75f;
    public const float PhotonPeriodOfSynchronization = 2.0f;

    public const int hashLength = 500;

    public const int waitOpponentInSeconds = 15;

    public const float avatarPixelsPerUnit = 100;

    public const float showShopStatusInSeconds = 1.5f;

    public const string FacebookAppURL = "http://facebook.com/examplestudio";
    public const string WesbsiteAppURL = "http://www.examplestudio.example/moregames/?c=STRFLY&os="+
#if UNITY_ANDROID
                                        "and";
#else
                                        "ios";
#endif
    public const string TwitterAppURL = "http://twitter.com/examplestudio";
}
