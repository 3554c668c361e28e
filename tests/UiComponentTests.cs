/*
 * Builds each UI component on fresh GameObjects, advances time with Harness.Frames, whose optional
 * second argument sets the time step, and asserts transforms, colours, alphas and active states.
 * The private helpers at the end assemble a sprite sheet, a two-clip animation chain and a sized
 * widget. Static state a test changes, such as UICamera fields, the listener volume and L2U's
 * camera size, is put back before it returns.
 */
using UnityEngine;

/// <summary>
/// The UI components, each on a GameObject that holds it while frames run.
/// </summary>
public class UiComponentTests
{
    [Fact]
    public void PressedButtonShrinksAndADisabledOneLosesItsColliderAndTurnsGray()
    {
        Harness.ResetWorld();
        var go = new GameObject();
        go.transform.localScale = new Vector3(2, 1, 1);
        var sprite = go.AddComponent<UISprite>();
        sprite.color = new Color(1, 0.8f, 0.6f, 1);
        var collider = go.AddComponent<BoxCollider>();
        var button = go.AddComponent<UIButtonEx>();
        Harness.Frames(1);
        UICamera.fallThrough = go;
        UICamera.Press(new Vector2(1, 1));
        // While pressed both x and y read 1.8, though y was 1; deactivating and reactivating
        // restores (2, 1, 1).
        Assert.Equal(new Vector3(1.8f, 1.8f, 1), go.transform.localScale);
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(new Vector3(2, 1, 1), go.transform.localScale);
        UICamera.Release();
        UICamera.fallThrough = null;

        button.isEnabled = false;
        Harness.Frames(1);
        // Disabled, the collider is off and each RGB channel halved, (1, 0.8, 0.6) to (0.5, 0.4,
        // 0.3), alpha kept.
        Assert.False(collider.enabled);
        Assert.Equal(new Color(0.5f, 0.4f, 0.3f, 1), sprite.color);
        button.isEnabled = true;
        Harness.Frames(1);
        Assert.Equal(new Color(1, 0.8f, 0.6f, 1), sprite.color);
    }

    [Fact]
    public void AlphaControllerScalesTheAlphasItsWidgetsHadWhenAddedOrRefreshed()
    {
        Harness.ResetWorld();
        var go = new GameObject();
        var sprite = go.AddComponent<UISprite>();
        sprite.alpha = 0.8f;
        var child = new GameObject();
        child.transform.parent = go.transform;
        var label = child.AddComponent<UILabel>();
        var prefab = new GameObject();
        var texture = prefab.AddComponent<UITexture>();
        texture.alpha = 0.6f;
        var controller = go.AddComponent<UIWidgetsAlphaController>();
        controller.AddPrefab(prefab);
        Harness.Frames(1);
        // The label reads 0 here yet 0.5 at Alpha 0.5, so its base is 1; the sprite's 0.8 and
        // texture's 0.6 scale to 0.4 and 0.3.
        Assert.Equal(0f, label.alpha);
        controller.Alpha = 0.5f;
        Harness.Frames(1);
        Assert.Equal(0.4f, sprite.alpha, 5);
        Assert.Equal(0.5f, label.alpha);
        Assert.Equal(0.3f, texture.alpha, 5);
        // Refresh gives the widgets their own alphas back: the prefab's is no longer tracked.
        controller.Refresh();
        // At Alpha 1 the sprite and label show 0.8 and 1, not the scaled 0.4 and 0.5, and the
        // texture keeps its restored 0.6.
        controller.Alpha = 1;
        Harness.Frames(1);
        Assert.Equal(0.8f, sprite.alpha, 5);
        Assert.Equal(1f, label.alpha);
        Assert.Equal(0.6f, texture.alpha, 5);
    }

    [Fact]
    public void FloatingLabelFadesInWhileRisingThenTurnsOffBackInPlace()
    {
        Harness.ResetWorld();
        var go = new GameObject();
        go.transform.localPosition = new Vector3(0, 10, 0);
        var label = go.AddComponent<UILabel>();
        go.AddComponent<UILabelFadeAnimation1>();
        Assert.Equal(0f, label.alpha);
        Harness.Frames(3);
        // After three frames the label has risen 19 units; ten more leave it inactive and back at
        // y 10.
        Assert.Equal(0.8f, label.alpha, 4);
        Assert.Equal(29f, go.transform.localPosition.y, 3);
        Harness.Frames(10);
        Assert.False(go.activeSelf);
        Assert.Equal(10f, go.transform.localPosition.y);
    }

    [Fact]
    public void SpriteSheetStepsRowByRowFromTheTopAndStopsOrWaitsOnTheLastFrame()
    {
        Harness.ResetWorld();
        var once = Sheet(UITextureSequentialFrames.PlayModes.Sequential, false, 1);
        var looped = Sheet(UITextureSequentialFrames.PlayModes.Sequential, true, 1);
        var fixedFrame = Sheet(UITextureSequentialFrames.PlayModes.Fixed, false, 9);
        // The rects cut the texture into 2×2 cells with y 0.5 as the top row, so this bottom-right
        // cell is the last frame.
        var last = new Rect(0.5f, 0, 0.5f, 0.5f);
        // After 0.25 s at 0.1 s per frame, the one-shot sheet from start frame 1 shows the
        // bottom-left cell; Fixed mode with start frame 9, past the four cells, shows the last.
        Harness.Frames(1, 0.25f);
        Assert.Equal(new Rect(0, 0, 0.5f, 0.5f), once.uvRect);
        Assert.Equal(last, fixedFrame.uvRect);
        Harness.Frames(2);
        Assert.Equal(last, once.uvRect);
        Assert.Equal(last, looped.uvRect);
        // A 1 s step, equal to the loop interval, sends only the looping sheet back to the
        // top-left cell.
        Harness.Frames(1, 1.0f);
        Assert.Equal(last, once.uvRect);
        Assert.Equal(new Rect(0, 0.5f, 0.5f, 0.5f), looped.uvRect);
    }

    [Fact]
    public void AnimationsPlayOneByOneAfterTheirDelaysUnlessDisabledMeanwhile()
    {
        Harness.ResetWorld();
        var chained = AnimationEffect();
        var stopped = AnimationEffect();
        Assert.True(chained.IsPlaying("a"));
        // By 1.25 s clip a has ended and b waits out its 0.5 s delay; disabling the second effect
        // then keeps its b from starting at 1.5 s.
        Harness.Frames(5, 0.25f);
        Assert.False(chained.IsPlaying("a"));
        stopped.GetComponent<UIAnimationEffect>().enabled = false;
        Harness.Frames(1, 0.25f);
        Assert.True(chained.IsPlaying("b"));
        Assert.False(stopped.IsPlaying("b"));
    }

    [Fact]
    public void AnimationCutShortByDisablingReplaysOnEnableButAFinishedOneDoesNot()
    {
        Harness.ResetWorld();
        var go = new GameObject();
        var animation = go.AddComponent<Animation>();
        animation.AddClip(new AnimationClip { name = "show", length = 1 }, "show");
        var once = go.AddComponent<UIAnimationOnceControl>();
        Harness.Frames(1, 0.25f);
        once.PlayAnimationOnce("show");
        // Clip show (1 s) is cut 0.25 s in; still playing 0.75 s after reactivation, it was
        // started again, and once it has run its full 1 s reactivation no longer replays it.
        Harness.Frames(1, 0.25f);
        go.SetActive(false);
        go.SetActive(true);
        Harness.Frames(3, 0.25f);
        Assert.True(animation.IsPlaying("show"));
        Harness.Frames(1, 0.25f);
        go.SetActive(false);
        go.SetActive(true);
        Assert.False(animation.IsPlaying("show"));
    }

    [Fact]
    public void ZoomPulsesToTheTargetScaleAndBackThenTurnsItselfOff()
    {
        Harness.ResetWorld();
        var zoom = new GameObject().AddComponent<ZoomAnimation>();
        // With zoom-out time 0.4 the scale reads 1.5 after one frame, 1.75 after three, and is
        // back at 1 with the component off after seven.
        zoom.ZoomOutTime = 0.4f;
        zoom.Play();
        Harness.Frames(1);
        Assert.Equal(1.5f, zoom.transform.localScale.x, 4);
        Harness.Frames(2);
        Assert.Equal(1.75f, zoom.transform.localScale.x, 4);
        Harness.Frames(4);
        Assert.Equal(new Vector3(1, 1, 1), zoom.transform.localScale);
        Assert.False(zoom.enabled);
    }

    [Fact]
    public void TransitionCoverFadesOutToOpaqueMutingThenFadesInAndTurnsItselfOff()
    {
        Harness.ResetWorld();
        var go = new GameObject();
        var fx = go.AddComponent<SceneTransitionEffect>();
        fx.TextureBg = go.AddComponent<UITexture>();
        fx.TextureBg.alpha = 0;
        fx.TextureLogo = new GameObject();
        fx.LableLoading = new GameObject();
        fx.LabelTips = new GameObject();
        Harness.Frames(1);
        Assert.False(fx.TextureLogo.activeSelf);
        // Fading out over 0.5 s with muting, after two frames the backdrop alpha is 0.4 and the
        // volume 0.6, one minus the alpha.
        fx.FadeOut(0.5f, false, true);
        Harness.Frames(2);
        Assert.Equal(0.4f, fx.TextureBg.alpha, 4);
        Assert.Equal(0.6f, AudioListener.volume, 4);
        Harness.Frames(4);
        Assert.True(fx.TextureLogo.activeSelf && fx.LabelTips.activeSelf);
        Assert.False(fx.LableLoading.activeSelf);
        Assert.Equal(0f, AudioListener.volume);
        // The 0.3 set before FadeIn is the volume left after it; the fade-in ends with the object
        // and logo inactive.
        AudioListener.volume = 0.3f;
        fx.FadeIn(0.5f, true);
        Harness.Frames(6);
        Assert.False(go.activeSelf);
        Assert.False(fx.TextureLogo.activeSelf);
        Assert.Equal(0.3f, AudioListener.volume);
        AudioListener.volume = 1;
    }

    [Fact]
    public void BackgroundsAndTheUiCameraStretchToTheScreensAspectRatio()
    {
        Harness.ResetWorld();
        EngineHost.SetScreen(1920, 1080);
        var wide = Widget<UITexture, AutoResizeToFillScreen>(100);
        var bg = Widget<UITexture, AutoScaleToFillBg>(100);
        var camera = new GameObject().AddComponent<Camera>();
        camera.gameObject.AddComponent<AdjustUiCamera>();
        Harness.Frames(1);
        EngineHost.SetScreen(1024, 768);
        var tall = Widget<UISprite, AutoResizeToFillScreen>(100);
        var narrowBg = Widget<UITexture, AutoScaleToFillBg>(200);
        Harness.Frames(1);
        // No frame runs after this last screen change, so the assertions read values set under the
        // 16:9 and 4:3 screens.
        EngineHost.SetScreen(960, 640);
        Assert.Equal(960, wide.width);
        Assert.Equal(640, tall.height);
        // The stretch is the aspect's ratio to 1.5: 1920/1080/1.5 ≈ 1.185 on x for 16:9, and
        // 1.5/(1024/768) = 1.125 on y for 4:3.
        Assert.Equal(new Vector3(1920f / 1080 / 1.5f, 1, 1), wide.transform.localScale);
        Assert.Equal(new Vector3(1, 1.125f, 1), tall.transform.localScale);
        Assert.Equal(new Vector3(1920f / 1080, 1920f / 1080, 1), bg.transform.localScale);
        Assert.Equal(new Vector3(1.125f, 1.125f, 1), narrowBg.transform.localScale);
        // 640/1080 ≈ 0.593 matches the first frame's 1080-pixel height, not the later 768; L2U
        // receives the same value, and its static field is reset to 1.
        Assert.Equal(640f / 1080, camera.orthographicSize, 5);
        Assert.Equal(camera.orthographicSize, L2U.UI_CAMERA_ORTHO_SIZE);
        L2U.UI_CAMERA_ORTHO_SIZE = 1;
    }

    [Fact]
    public void ViewportCameraFramesTheRectBetweenItsAnchorsOnTheMainCamera()
    {
        Harness.ResetWorld();
        EngineHost.SetScreen(960, 640);
        new GameObject().AddComponent<Camera>();
        var viewport = new GameObject().AddComponent<UIViewport>();
        viewport.topLeft = new GameObject().transform;
        viewport.topLeft.position = new Vector3(-6, 4, 0);
        viewport.bottomRight = new GameObject().transform;
        viewport.bottomRight.position = new Vector3(6, -4, 0);
        viewport.fullSize = 2;
        Harness.Frames(1);
        var camera = viewport.GetComponent<Camera>();
        // The 12 by 8 unit span between the anchors fits a main view of 15 by 10 as 0.8 of it with
        // a 0.1 margin, and the size is fullSize 2 × 0.8 = 1.6.
        Assert.Equal(new Rect(0.1f, 0.1f, 0.8f, 0.8f), camera.rect);
        Assert.Equal(1.6f, camera.orthographicSize, 5);
    }

    [Fact]
    public void StartTimeComponentsHideSizeRebindAndToggleTheirObjects()
    {
        Harness.ResetWorld();
        var hidden = new GameObject();
        // Set to hide after 1 s, the object is still active at 0.5 s, hidden by 1.5 s, and once
        // reactivated stays active for 2 s more.
        hidden.AddComponent<AutoHide>().AutoHideAfterSeconds = 1;
        var box = new GameObject().AddComponent<BoxCollider>();
        var size = box.gameObject.AddComponent<BoxColliderSize>();
        size.sprite = box.gameObject.AddComponent<UISprite>();
        size.texture = box.gameObject.AddComponent<UITexture>();
        size.texture.width = 50;
        // Setting both sprite and texture logs that only one is needed; the size's x of 60 is
        // texture width 50 plus border x 10, and z is 0 despite border z 5.
        size.border = new Vector3(10, 20, 5);
        var font = new Font();
        Singleton<InitializationSystem>.Instance().UiFont = font;
        var labelGo = new GameObject();
        labelGo.SetActive(false);
        // Added while inactive, the rebinding gives the label InitializationSystem's UiFont once
        // the object is activated.
        labelGo.AddComponent<UiLabelRebinding>().UiLabel = labelGo.AddComponent<UILabel>();
        labelGo.SetActive(true);
        GameObject shown = new GameObject(), unshown = new GameObject();
        var sets = new GameObject().AddComponent<SetGameObjectsVisible>();
        // The null among the visible objects is tolerated; set 0 starts out hidden, and
        // SetGameObjectSetVisible(0, true) swaps both lists.
        sets.GameObjects = new[] { new SetGameObjectsVisible.GameObjectSet { VisibleGameObjects = new[] { shown, null }, InvisibleGameObjects = new[] { unshown } } };
        Harness.Frames(1, 0.5f);
        Assert.False(shown.activeSelf);
        Assert.True(unshown.activeSelf);
        sets.SetGameObjectSetVisible(0, true);
        Assert.True(shown.activeSelf);
        Assert.False(unshown.activeSelf);
        Assert.Equal(new Vector3(60, 120, 0), box.size);
        Assert.Contains("just only one is needed", Harness.Log);
        Assert.Same(font, labelGo.GetComponent<UILabel>().trueTypeFont);
        Harness.Frames(2, 0.5f);
        Assert.False(hidden.activeSelf);
        hidden.SetActive(true);
        Harness.Frames(4, 0.5f);
        Assert.True(hidden.activeSelf);
    }

    private static UITexture Sheet(UITextureSequentialFrames.PlayModes mode, bool loop, int startFrame)
    {
        var go = new GameObject();
        var texture = go.AddComponent<UITexture>();
        var frames = go.AddComponent<UITextureSequentialFrames>();
        frames.PlayMode = mode;
        frames.SequentialLoop = loop;
        frames.SequentialLoopInterval = 1;
        frames.StartFrame = startFrame;
        frames.FrameTime = 0.1f;
        return texture;
    }

    /// <summary>
    /// Clip "a" (1 s) then "b" (0.5 s after a 0.5 s delay), set before Awake as the scene does.
    /// </summary>
    private static Animation AnimationEffect()
    {
        var go = new GameObject();
        go.SetActive(false);
        var effect = go.AddComponent<UIAnimationEffect>();
        effect.PlayAutomatically = UIAnimationEffect.AutomaticalPlayMode.OneByOne;
        effect.Animations = new[]
        {
            new UIAnimationEffect.UIAnimation { AnimationClip = new AnimationClip { name = "a", length = 1 } },
            new UIAnimationEffect.UIAnimation { AnimationClip = new AnimationClip { name = "b", length = 0.5f }, DelayTime = 0.5f },
        };
        // Activation starts the OneByOne chain, so clip a is already playing when the helper
        // returns.
        go.SetActive(true);
        return go.animation;
    }

    private static W Widget<W, C>(int width) where W : UIWidget where C : Component
    {
        var go = new GameObject();
        var widget = go.AddComponent<W>();
        // Width is set before C is added; bg and narrowBg differ in it, 100 against 200, and in
        // the screen they were made under.
        widget.width = width;
        go.AddComponent<C>();
        return widget;
    }
}
