/*
 * Drives the settings screen, the movement buttons, the camera, world placement and the mission
 * row through text commands, then reads back the managers' fields and the widgets' values, sprites
 * and colours. Calling Start builds the scene again on the same saved files, so the checks that
 * follow it show what was kept.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class SettingsTests : SceneTest
{
    SoundManager Sound { get { return SoundManager.Instance; } }

    float Axis { get { return CrossPlatformInputManager.GetAxis("Forward"); } }

    /// <summary>
    /// Reads the joystick held by the MeleeCombatInput on the Settings object, so these tests check
    /// the value the slider and toggle actually set.
    /// </summary>
    float Sensitivity { get { return Get<MeleeCombatInput>("Settings").joystick.sensitivity; } }

    Vector3 Position(string target) { return commands.Find(target).transform.position; }

    [Fact]
    public void SoundSlidersAndButtonsSetTheVolumesKeptForTheNextStart()
    {
        // Sound is set to 0.4 and one tap on the music button turns music off, to 0.
        Run("tap FirstScreen/Settings", "slide SoundVolume 0.4", "tap Settings/Music");
        Assert.Equal(0.4f, Sound.soundVolume);
        Assert.Equal(0f, Sound.musicVolume);

        // After the rebuild both volumes come back from the save, and the sliders and button
        // sprites are set from them: 0.4 counts as on and 0 as off.
        Start();
        Run("tap FirstScreen/Settings");
        Assert.Equal(0.4f, Sound.soundVolume);
        Assert.Equal(0f, Sound.musicVolume);
        Assert.Equal(0.4f, Get<Slider>("SoundVolume").value);
        Assert.Equal(0f, Get<Slider>("MusicVolume").value);
        Assert.Equal("sound on", Get<Image>("Settings/Sound").sprite.name);
        Assert.Equal("music off", Get<Image>("Settings/Music").sprite.name);
    }

    [Fact]
    public void SoundButtonTogglesBetweenZeroAndOneAndFollowsTheSlider()
    {
        Run("tap FirstScreen/Settings", "slide SoundVolume 0.4", "tap Settings/Sound");
        Assert.Equal(0f, Sound.soundVolume);
        Assert.Equal(0f, Get<Slider>("SoundVolume").value);
        Assert.Equal("sound off", Get<Image>("Settings/Sound").sprite.name);

        // Back on at 1, not at the former 0.4.
        Run("tap Settings/Sound");
        Assert.Equal(1f, Sound.soundVolume);
        Assert.Equal("sound on", Get<Image>("Settings/Sound").sprite.name);

        // A slider dragged to 0 turns the button off, so the next tap turns it on.
        Run("slide SoundVolume 0");
        Assert.Equal("sound off", Get<Image>("Settings/Sound").sprite.name);
        Run("tap Settings/Sound");
        Assert.Equal(1f, Sound.soundVolume);
    }

    [Fact]
    public void LanguageButtonsSwitchAndHighlightKept()
    {
        Run("tap FirstScreen/Settings");
        // On a fresh save English is selected, so its button is white and the other is grey.
        Assert.True(Get<Image>("English").color == Color.white);
        Assert.True(Get<Image>("Chinese").color == Color.grey);

        Run("tap Chinese");
        Assert.Equal(Languages.ZH, GBNLocalization.Instance.language);
        Assert.True(Get<Image>("English").color == Color.grey);
        Assert.True(Get<Image>("Chinese").color == Color.white);

        Start();
        Run("tap FirstScreen/Settings");
        Assert.Equal(Languages.ZH, GBNLocalization.Instance.language);
        Assert.True(Get<Image>("Chinese").color == Color.white);
        Run("tap English");
        Assert.Equal(Languages.EN, GBNLocalization.Instance.language);
        Assert.True(Get<Image>("English").color == Color.white);
        Assert.True(Get<Image>("Chinese").color == Color.grey);
    }

    [Fact]
    public void SensitivitySliderAndButtonSetTheJoystickKept()
    {
        // The slider value reaches the joystick unchanged, and the toggle then forces it to 0. The
        // rebuilt scene shows that 0 on the slider.
        Run("tap FirstScreen/Settings", "slide Sensitivity 0.3");
        Assert.Equal(0.3f, Sensitivity);
        Run("tap SensitivityToggle");
        Assert.Equal(0f, Sensitivity);

        Start();
        Run("tap FirstScreen/Settings");
        Assert.Equal(0f, Get<Slider>("Sensitivity").value);
        Assert.Equal(0f, Sensitivity);
    }

    [Fact]
    public void SensitivityButtonTogglesZeroAndOne()
    {
        // Like the sound button, the toggle goes from 0.3 to 0 and then to 1, not back to 0.3. The
        // slider follows each tap.
        Run("tap FirstScreen/Settings", "slide Sensitivity 0.3", "tap SensitivityToggle");
        Assert.Equal(0f, Get<Slider>("Sensitivity").value);
        Run("tap SensitivityToggle");
        Assert.Equal(1f, Get<Slider>("Sensitivity").value);
        Assert.Equal(1f, Sensitivity);
        Run("tap SensitivityToggle");
        Assert.Equal(0f, Sensitivity);
    }

    [Fact]
    public void ForwardAndBackwardButtonsDriveTheForwardAxis()
    {
        Run("tap FirstScreen/Play", "press Forward");
        Assert.Equal(1f, Axis);
        Run("release Forward");
        Assert.Equal(0f, Axis);
        Run("press Backward");
        Assert.Equal(-1f, Axis);
        Run("release Backward");
        Assert.Equal(0f, Axis);
    }

    [Fact]
    public void ReleasingOneButtonWhileTheOtherIsHeldGoesTheOtherWay()
    {
        // With both buttons held, releasing one leaves the axis at the other's value (-1 or 1)
        // rather than at 0.
        Run("tap FirstScreen/Play", "press Forward", "press Backward", "release Forward");
        Assert.Equal(-1f, Axis);
        Run("press Forward", "release Backward");
        Assert.Equal(1f, Axis);
    }

    [Fact]
    public void IntervalAdsRunInTheGameAndAreHeldTenSecondsAfterEachHit()
    {
        Run("tap FirstScreen/Play");
        GBNHZshow ads = GBNHZshow.Instance;
        Assert.True(ads.gameScene && ads.running && !ads.paused);

        // Each hit sets holdUntil to the current time plus ten. A hit after 5 seconds gives about
        // 15, and after 10 seconds about 20. The 0.1 margin covers time that passes during the
        // commands.
        Run("wait 5", "hit Player 5");
        Assert.InRange(ads.holdUntil, 15f, 15.1f);
        Run("wait 5", "hit Player 5");
        Assert.InRange(ads.holdUntil, 20f, 20.1f);
    }

    [Fact]
    public void CameraFollowsThePlayerWithDampingAndClipsAtTheWall()
    {
        // One fixed step moves a tenth of the gap to the target behind the player.
        Run("go Waypoint1");
        // Given the one-tenth step, 3 = 0 + 0.1 × (30 − 0), so the camera starts at x 0. After 3
        // seconds of steps it is within 0.01 of the target.
        Assert.True(Position("MainCamera") == new Vector3(3, 3, -6));
        Run("wait 3");
        Assert.True(Vector3.Distance(Position("MainCamera"), new Vector3(30, 3, -6)) < 0.01f);

        // The wall stands between the player and the target: the camera stays in front of it.
        Run("go WallSpot", "wait 3");
        // At WallSpot x still reaches 50, but z ends between -3 and 0 instead of the -6 held at
        // Waypoint1.
        Vector3 camera = Position("MainCamera");
        Assert.Equal(50f, camera.x, 2);
        Assert.InRange(camera.z, -3f, 0f);
    }

    [Fact]
    public void MapMarkAndLocationObjectsArePlaced()
    {
        // Checked on the first build, before any command: the mark sits 5 below MapHeight, and the
        // Tree and Rock clones under ObjectsLoader are at opposite corners.
        Assert.True(Position("World/MapMark") == new Vector3(0, MinimapController.Instance.MapHeight - 5f, 0));
        Assert.True(Position("ObjectsLoader/Tree(Clone)") == new Vector3(15, 0, 15));
        Assert.True(Position("ObjectsLoader/Rock(Clone)") == new Vector3(-15, 0, -15));
    }

    [Fact]
    public void MissionRowShowsPriceOrStartAndReportsTaps()
    {
        MissionShopItem row = Get<MissionShopItem>("FirstScreen/Mission");
        MissionShopItem tapped = null;
        // Replacing tapToButton lets a tap on the row's Price button store the reported item in
        // tapped.
        row.tapToButton = item => tapped = item;
        // For an unbought row with a sprite, the price text shows 150 and both the gold icon and
        // the item image are active.
        row.SetShopItem(150, "Crypt", 3, false, new Sprite { name = "crypt" });
        Assert.Equal("150", Text("Price/PriceText"));
        Assert.Equal("Crypt", Text("Mission/Name"));
        Assert.True(row.GoldImage.activeSelf && row.itemImage.gameObject.activeSelf);

        Run("tap Mission/Price");
        Assert.Equal(3, tapped.itemID);

        row.SetBoughted();
        Assert.Equal("START", Text("Price/PriceText"));
        Assert.False(row.GoldImage.activeSelf);

        // Set as bought and without a sprite: START, no gold icon, no image.
        row.SetShopItem(80, "Tower", 4, true);
        Assert.Equal("START", Text("Price/PriceText"));
        Assert.False(row.GoldImage.activeSelf || row.itemImage.gameObject.activeSelf);
    }
}
