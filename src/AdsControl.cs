/*
 * Drives interval ads around gameplay. Awake copies adsTimer and pauses interval ads on GBNHZshow.
 * Start and every OnReloadGame hook the current player controller's damage event, then set the
 * game-scene flag and start interval ads. Each hit the player takes holds interval ads for 10
 * seconds.
 */
using Invector;
using UnityEngine;

public class AdsControl : MonoBehaviour
{
    private float lastDamage = 0f;

    public static float lastFreeModeAds = 0f;
    public MenuManager menuManager;

    /// <summary>
    /// Seconds
    /// </summary>
    [Range(60, 240)]
    public float adsTimer = 150f;
    private float timer = 150f;

    [Header("Использовать рекламу с условием по последнему урону"), SerializeField]
    private bool useLastDamageAds = true;

    void Awake()
    {
        SetTimer();
    }

    void SetTimer()
    {
        timer = adsTimer;
        StopAds();
    }

    void Start()
    {
        if (MenuManager.Instance)
        {
        }
        
        // Re-running the hookup on each reload means a controller that is current after the reload
        // also gets the damage listener.
        if (vGameController.instance)
            vGameController.instance.OnReloadGame.AddListener(CheckDamageForPlayer);

        CheckDamageForPlayer();
    }

    void StopAds()
    {
        if (GBNHZshow.Instance)
        {
            GBNHZshow.Instance.SetGameSceneFlag(false);
            GBNHZshow.Instance.PauseIntervalAd();
        }
    }

    void CheckDamageForPlayer()
    {
        if (vGameController.instance)
        {
            if (vGameController.instance.currentController)
            {
                // Removing before adding keeps exactly one ReceiveDamage listener when the same
                // controller is still current on a later reload.
                vGameController.instance.currentController.onReceiveDamage.RemoveListener(ReceiveDamage);
                vGameController.instance.currentController.onReceiveDamage.AddListener(ReceiveDamage);
            }

            // Pausing first gives every run the same pause-then-start order, whether or not ads
            // were already running.
            StopAds();
            if (GBNHZshow.Instance)
            {
                GBNHZshow.Instance.SetGameSceneFlag(true);
                GBNHZshow.Instance.StartIntervalAd();
            }
        }


    }

    void ReceiveDamage(vDamage damage)
    {
        if (GBNHZshow.Instance)
        {
            GBNHZshow.Instance.HoldIntervalAdsForSeconds(10f);
        }
    }
}
