/*
 * Runs the game-over screen and its one-time continue offer. On enable it reports the screen,
 * plays its music, fills the score and time labels, pauses the game, hides the continue button and
 * shows the doors. A coroutine then requests a web page, and the button appears only if that
 * request succeeds and the player can still use adrenaline. Pressing the button plays the sparkle
 * effect, and when that effect finishes a rewarded video is shown. Only a fully watched ad plays
 * the adrenaline animation, which Update polls until its end state, then unpauses and resumes the
 * level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class GameOverManager : InGameUIScreen
{
    /// <summary>
    /// Update checks the base layer's current state against this name to detect when the adrenaline
    /// animation has ended.
    /// </summary>
    private const string _endAdrenalineStateName = "JeringaEnd";
    public GameObject GameOverPanel;
    public Button AdrenalineMenu;
    public Animator AdrenalineAnim;
    public Vector3 AdrenalinePosInBodyMap;
    public Vector3 AdrenalinePosInBodyPart;
    /// <summary>
    /// Set only after a fully watched ad; while true, Update checks the animator every frame.
    /// </summary>
    private bool _usedAdrenaline;

    protected override void HandleOnDisable()
    {
        base.HandleOnDisable();

        // Drops the ad handler so a sparkle effect that finishes after this screen closes does not
        // show an ad.
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= ShowRewardedAd;
    }

    private void OnEnable()
    {
        Singleton<GoogleAnalyticsManager>.Instance.ReportEnterScreenEvent("game_GameOver");

        Singleton<ProfileManager>.Instance.SetData(ProfileData.ComingFromNextLevel, (int)ProfileManager.Configuration.TURNED_OFF);

        //inherited audiopath
        Singleton<MusicManager>.Instance.Play(ScreenMusic);

        UpdateLevelData();

        //pause game
        Singleton<GameLogic>.Instance.SwitchPause();

        // Stays hidden until checkInternetConnection has a successful response.
        AdrenalineMenu.gameObject.SetActive(false);

        StartCoroutine(checkInternetConnection());
        DoorsAnimator.gameObject.SetActive(true);
    }

    public override void OnDoorInAnimationDone()
    {
        GameOverPanel.SetActive(true);
        
        base.OnDoorInAnimationDone();
    }

    public override void OnDoorOutAnimationDone()
    {
        base.OnDoorOutAnimationDone();
    }
    
    private void Update()
    {
        if (_usedAdrenaline)
        {
            if (AdrenalineAnim.GetCurrentAnimatorStateInfo(0).IsName(_endAdrenalineStateName))
            {
                OnAnimationAdrenalineEnd();
            }
        }
    }

    public void OnPressedUseAdrenaline( Button buttonPressed)
    {
        if (_waitingForEffectEnd)
        {
            return;
        }
        
        // Blocks further presses until HandleShowResult clears the flag and unsubscribes, so only
        // one ad can be requested at a time.
        _waitingForEffectEnd = true;

        //wait until sparkle effect is done
        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed);
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent += ShowRewardedAd;
    }

    private void OnDoPressedUseAdrenaline()
    {
        _waitingForEffectEnd = false;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedUseAdrenaline;

        // A non-null current body part means a part is open, so the animation uses that placement
        // rather than the body map one.
        if (Singleton<BodyMapManager>.Instance.CurrentBodyPart != null)
        {
            AdrenalineAnim.transform.localPosition = AdrenalinePosInBodyPart;
        }
        else
        {
            AdrenalineAnim.transform.localPosition = AdrenalinePosInBodyMap;
        }
        _usedAdrenaline = true;
        AdrenalineAnim.gameObject.SetActive(true);
        GameOverPanel.SetActive(false);

    }

    private void OnAnimationAdrenalineEnd()
    {
        _usedAdrenaline = false;
        AdrenalineAnim.gameObject.SetActive(false);
        // This second toggle undoes the pause set in OnEnable before the level continues.
        Singleton<GameLogic>.Instance.SwitchPause();
        Singleton<GameLogic>.Instance.OnLevelContinue();

        gameObject.SetActive(false);
    }

    public void OnPressedMoreGames( Button buttonPressed )
    {
        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed);
        

        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.GameOver);
    }

    public void ShowRewardedAd()
    {
        // When no ad is ready nothing is shown, and the buttons are freed as after a skipped ad.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            SpilEvent.callEvent("didDisplayRewardedVideo", "screenType", "GameOver");
        }
        else
        {
            HandleShowResult(ShowResult.Failed);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        _waitingForEffectEnd = false;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= ShowRewardedAd;
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                SpilEvent.callEvent("didCloseRewardedVideo", "screenType", "GameOver");
                // Only a finished ad grants the continue; a skipped or failed ad leaves the
                // game-over panel up and the button free.
                OnDoPressedUseAdrenaline();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                SpilEvent.callEvent("didDismissRewardedVideo", "screenType", "GameOver");                
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }


    private IEnumerator checkInternetConnection()
    {
        WWW www = new WWW("http://google.com");
        
        yield return www;
        
        

        // Any request error, or a continue already used, keeps the continue button hidden.
        if (www.error != null)
        {
            //continue button stays hidden since we are not connected
        }
        else if (Singleton<GameLogic>.Instance.Player.CanUseAdrenaline())
        {
            this.AdrenalineMenu.gameObject.SetActive(true);
             AdrenalineMenu.interactable = true;
        }
        // The request is released once its error state has been read.
        www.Dispose();
    }

    


}
