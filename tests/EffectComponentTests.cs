using UnityEngine;

/// <summary>
/// The effect and 3D components, each on a GameObject that holds it while frames run.
/// </summary>
public class EffectComponentTests
{
    [Fact]
    public void EffectsFollowTheirModelsAnchorOrTheModelWhenItHasNoRootAnchor()
    {
        Harness.ResetWorld();
        // The head anchor sits at (5,0,0) + (0,2,0) = (5,2,0) in the world.
        var model = Model(new Vector3(5, 0, 0), DummyNodeTypes.ds_head);
        var fx = new GameObject().AddComponent<FxBindToDummyNode>();
        fx.SetDummyNodeName(DummyNodeTypes.ds_head);
        fx.BindToGameObject(model);
        var root = new GameObject().AddComponent<FxBindToDummyNode>();
        var child = new GameObject();
        // root gets no node name, so it is expected to follow the model itself; the test checks
        // that its active child moves while root stays at the origin.
        child.transform.parent = root.transform;
        root.ActvieChildren = new[] { child };
        root.BindToGameObject(model);
        var head = new GameObject().AddComponent<BindToDummyNode>();
        head.BindToGameObject(model);
        // A target without a DummyNodes component is expected to log an error, not throw.
        new GameObject().AddComponent<FxBindToDummyNode>().BindToGameObject(new GameObject());
        Harness.Frames(1);
        // The first frame binds everything; this frame must move each bound object after the
        // model.
        model.transform.position = new Vector3(7, 0, 0);
        Harness.Frames(1);
        // The new anchor position is (7,0,0) + (0,2,0) = (7,2,0).
        Assert.Equal(new Vector3(7, 2, 0), fx.transform.position);
        // head has no parent, so its local position is its world position; with no node set it is
        // expected on the head anchor.
        Assert.Equal(new Vector3(7, 2, 0), head.transform.localPosition);
        Assert.Equal(new Vector3(7, 0, 0), child.transform.position);
        Assert.Equal(Vector3.zero, root.transform.position);
        Assert.Contains("doesn't have DummyNodes component", Harness.Log);
    }

    [Fact]
    public void EffectLineRunsFromItsAnchorToTheTargetsUntilDisabled()
    {
        Harness.ResetWorld();
        var model = Model(new Vector3(5, 0, 0), DummyNodeTypes.ds_head);
        // The target's chest anchor is at (0,0,3) + (0,2,0) = (0,2,3).
        var target = Model(new Vector3(0, 0, 3), DummyNodeTypes.ds_chest);
        var go = new GameObject();
        var bind = go.AddComponent<FxBindToDummyNode>();
        // Fields are set directly rather than through BindToGameObject; the line control reads its
        // start from this binding.
        bind.DummyNodeName = DummyNodeTypes.ds_head;
        bind.BindedGameObject = model;
        var control = go.AddComponent<FxLineLengthControl>();
        var line = new GameObject().AddComponent<LineRenderer>();
        control.LineRenders = new[] { line };
        control.ConnectToTargetGameObjectDummyNode(target, DummyNodeTypes.ds_chest);
        Harness.Frames(1);
        // The line runs from its own anchor at (5,2,0) to the target's chest anchor at (0,2,3).
        Assert.Equal(new Vector3(5, 2, 0), line.GetPosition(0));
        Assert.Equal(new Vector3(0, 2, 3), line.GetPosition(1));
        // Turning the control off drops its target, so turning it back on does not reconnect it
        // and the end stays at (0,2,3) after the target moves.
        control.enabled = false;
        control.enabled = true;
        target.transform.position = new Vector3(0, 0, 9);
        Harness.Frames(1);
        Assert.Equal(new Vector3(0, 2, 3), line.GetPosition(1));
    }

    [Fact]
    public void ScreenShakeOffsetsTheMainCameraFromItsResetPoseAfterTheFirstFrame()
    {
        Harness.ResetWorld();
        var camera = new GameObject().AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        // The shake only works through a camera that carries this component.
        camera.gameObject.AddComponent<FxScreenShakeCameraInEditor>();
        var shake = new GameObject();
        shake.transform.localPosition = new Vector3(0, 1, 0);
        // Added by its type name as a string.
        shake.AddComponent("FxScreenShake");
        Harness.Frames(1);
        // No offset on the first frame: the camera's rest pose is taken first.
        Assert.Equal(new Vector3(0, 0, -10), camera.transform.position);
        Harness.Frames(2);
        // Two frames later the camera sits at its rest pose (0,0,-10) moved by the shake object's
        // local position (0,1,0).
        Assert.Equal(new Vector3(0, 1, -10), camera.transform.position);
    }

    [Fact]
    public void PackedScenesLookTheirShadersUpAgainAndRenderersColorOwnMaterials()
    {
        Harness.ResetWorld();
        var packed = SceneMaterials("Packed");
        var local = SceneMaterials("Local");
        var fxGo = new GameObject();
        fxGo.SetActive(false);
        var fxMaterial = new Material(new Shader { name = "Scene" });
        fxGo.AddComponent<FxMaterialCollection>().Materials.Add(fxMaterial);
        // Only "Packed" counts as loaded from a pack, and only while the objects are activated; it
        // is removed afterwards so later tests are not affected.
        AssetLoader.LoadedFromUabSceneNames.Add("Packed");
        packed.gameObject.SetActive(true);
        local.gameObject.SetActive(true);
        fxGo.SetActive(true);
        AssetLoader.LoadedFromUabSceneNames.Remove("Packed");
        // Only the packed scene's material is given the shader that Shader.Find returns; the local
        // scene and the effect collection keep their own.
        Assert.Same(Shader.Find("Scene"), packed.Materials[0].shader);
        Assert.NotSame(Shader.Find("Scene"), local.Materials[0].shader);
        Assert.NotSame(Shader.Find("Scene"), fxMaterial.shader);
        var red = new Color(1, 0, 0, 1);
        packed.SetHighlightColor(red);
        Assert.Equal(red, packed.Materials[0].GetColor("_HighlightColor"));

        var shared = new Material(Shader.Find("Scene"));
        var renderer = new GameObject().AddComponent<Renderer>();
        renderer.sharedMaterial = shared;
        // The first frame is expected to give the renderer its own copy in place of the shared
        // material, so the color change reaches only that copy.
        var independent = renderer.gameObject.AddComponent<RendererIndependentMaterial>();
        independent.Renderers[0] = renderer;
        Harness.Frames(1);
        Assert.NotSame(shared, renderer.sharedMaterial);
        independent.SetMaterialColor(red);
        Assert.Equal(red, renderer.sharedMaterial.color);
    }

    [Fact]
    public void MeshesShowExtrasOnceTexturedAndAddThenDropAnOutlineMaterial()
    {
        Harness.ResetWorld();
        var go = new GameObject();
        // Inactive so the renderer lists are filled before the component wakes.
        go.SetActive(false);
        var meshes = go.AddComponent<Meshes>();
        var body = go.AddComponent<Renderer>();
        body.sharedMaterial = new Material(Shader.Find("Body"));
        var extra = new GameObject().AddComponent<Renderer>();
        extra.sharedMaterial = new Material(Shader.Find("Extra"));
        // A renderer with no materials takes its place in the outline's backup too.
        meshes.Renderers.Add(new GameObject().AddComponent<Renderer>());
        meshes.Renderers.Add(body);
        meshes.ExtraRenderers.Add(extra);
        go.SetActive(true);
        // Extra renderers are hidden when the object is activated and shown only once an extra
        // texture is applied, which also switches their shader.
        Assert.False(extra.gameObject.activeSelf);
        meshes.ApplyExtraTexture("none");
        Assert.True(extra.gameObject.activeSelf);
        Assert.Equal("_LME/Diffuse Character", extra.sharedMaterial.shader.name);

        var red = new Color(1, 0, 0, 1);
        var original = body.material;
        // Turning the outline off when it is not on leaves the materials unchanged.
        meshes.SetOutlineEnabled(false, red);
        Assert.Equal(new[] { original }, body.materials);
        meshes.SetOutlineEnabled(true, red);
        var outline = body.materials[0];
        // The outline material is put in front of the original.
        Assert.Equal(new[] { outline, original }, body.materials);
        Assert.Equal("_LME/Outline", outline.shader.name);
        Assert.Equal(red, outline.GetColor("_OutlineColor"));
        // The extra renderer gets the same outline material instance.
        Assert.Same(outline, extra.materials[0]);
        // Enabling twice and then disabling once leaves only the original, so a second enable must
        // not add a second outline.
        meshes.SetOutlineEnabled(true, red);
        meshes.SetOutlineEnabled(false, red);
        Assert.Equal(new[] { original }, body.materials);
        meshes.SetHighlightColor(new Color(1, 0.5f, 1, 1), new Color(0.5f, 1, 1, 1));
        // The expected color equals the two inputs multiplied channel by channel: 1×0.5, 0.5×1,
        // 1×1 and 1×1.
        Assert.Equal(new Color(0.5f, 0.5f, 1, 1), original.GetColor("_HighlightColor"));
    }

    [Fact]
    public void ShadowingLightsLightOnlyTheShadowedLayersAndTheExOneFollowsQuality()
    {
        Harness.ResetWorld();
        // A mask with just the two real-time shadowed layer bits set.
        int shadowedLayers = (1 << (int)Layers.RealTimeShadowed) | (1 << (int)Layers.RealTimeShadowedStatic);
        var soft = ShadowingLight(LightShadows.Soft, 0.5f);
        var hard = ShadowingLight(LightShadows.Hard, -1);
        var none = ShadowingLight(LightShadows.None, 0.5f);
        // A shadow-casting light lights only the shadowed layers; a negative strength gives 1, and
        // a light with no shadows keeps the mask -1, all bits set.
        Assert.Equal(shadowedLayers, soft.cullingMask);
        Assert.Equal(0.5f, soft.shadowStrength);
        Assert.Equal(1f, hard.shadowStrength);
        Assert.Equal(-1, none.cullingMask);

        var source = new GameObject().AddComponent<Light>();
        source.intensity = 2;
        source.shadows = LightShadows.Soft;
        var exGo = new GameObject();
        exGo.SetActive(false);
        var ex = exGo.AddComponent<Light>();
        // The Ex component is expected to take over the source light: copying its intensity of 2
        // and the shadowed mask, and deactivating the source's object.
        exGo.AddComponent<RealtimeShadowingLightEx>().RealtimeLight = source;
        exGo.SetActive(true);
        Assert.False(source.gameObject.activeSelf);
        Assert.Equal(2f, ex.intensity);
        Assert.Equal(shadowedLayers, ex.cullingMask);
        Singleton<QualitySystem>.Instance().SetQualityLevel(QualityLevel.Low);
        // Low quality turns the Ex light off on the next frame and High turns it back on.
        Harness.Frames(1);
        Assert.False(ex.enabled);
        Singleton<QualitySystem>.Instance().SetQualityLevel(QualityLevel.High);
        Harness.Frames(1);
        Assert.True(ex.enabled);
    }

    [Fact]
    public void TimedEffectsTurnOffRotateAndPlayTheirSoundOnSchedule()
    {
        Harness.ResetWorld();
        var fx = new GameObject();
        fx.AddComponent<FxLifeCycle>().LifeTime = 1;
        var spin = new GameObject();
        spin.transform.localEulerAngles = new Vector3(0, 30, 0);
        spin.AddComponent<SelfRotation>().AngleSpeed = 90;
        var soundGo = new GameObject();
        soundGo.SetActive(false);
        var sound = soundGo.AddComponent<AudioSourceEx>();
        sound.AudioClip = new AudioClip();
        sound.Delay = 1;
        soundGo.SetActive(true);
        // With half-second frames the 1 second delay has not run out after the first frame, but it
        // has after the second, when the fx's 1 second lifetime also ends.
        Harness.Frames(1, 0.5f);
        var source = soundGo.GetComponent<AudioSource>();
        Assert.False(source.isPlaying);
        Harness.Frames(1, 0.5f);
        Assert.False(fx.activeSelf);
        Assert.True(source.isPlaying);
        Assert.Same(sound.AudioClip, source.clip);
        // Reactivated, the fx is still on half a second later, so its lifetime starts over on
        // enable.
        fx.SetActive(true);
        Harness.Frames(1, 0.5f);
        Assert.True(fx.activeSelf);
        Harness.Frames(3, 0.5f);
        // 255 = 30 + 90 × 2.5: of the six half-second frames run since the spinner was made, five
        // turn it.
        Assert.Equal(255f, spin.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void AudioFadesLinearlyAndAFadeInNeverLowersTheTargetVolume()
    {
        Harness.ResetWorld();
        var go = new GameObject();
        var effect = go.AddComponent<AudioEffect>();
        // One frame passes before the AudioSource is looked up.
        Harness.Frames(1, 0.5f);
        var source = go.GetComponent<AudioSource>();
        var clip = new AudioClip();
        // Read from the numbers: fade to volume 1 over 2 seconds, looping, starting at 0.2; after
        // 1 second the volume is 0.2 + 0.8 × 0.5 = 0.6.
        effect.FadeInAudio(clip, 1, 2, true, 0.2f);
        Assert.True(source.isPlaying && source.loop);
        Assert.Same(clip, source.clip);
        Harness.Frames(2, 0.5f);
        Assert.Equal(0.6f, source.volume, 4);
        Harness.Frames(2, 0.5f);
        Assert.Equal(1f, source.volume);
        // Fades from 1 down to 0.4 over 1 second, so after two half-second frames the volume is
        // 0.4.
        effect.FadeOutAudio(0.4f, 1);
        Harness.Frames(2, 0.5f);
        Assert.Equal(0.4f, source.volume, 4);
        // A fade-in whose target 0.1 is below the current 0.4 leaves the volume at 0.4.
        effect.FadeInAudio(clip, 0.1f, 0, false);
        Harness.Frames(1, 0.5f);
        Assert.Equal(0.4f, source.volume, 4);
    }

    [Fact]
    public void PathFinderPicksOnThePlayersGroundPlaneAndIgnoresNearbyDestinations()
    {
        Harness.ResetWorld();
        // The screen center is (480,320).
        EngineHost.SetScreen(960, 640);
        var player = new GameObject();
        var finder = new PathFinder(player);
        // With no camera in the scene nothing can be picked.
        Assert.False(finder.Pick(new Vector2(480, 320)));
        var camera = new GameObject().AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, 0);
        // The camera is 10 above the origin, looking straight down.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        // 64 pixels right of and above the center is expected to hit (1,0,1) on the player's
        // ground plane at height 0.
        Assert.True(finder.Pick(new Vector2(544, 384)));
        Assert.Equal(new Vector3(1, 0, 1), finder.GetLastPickPosition());

        var agent = player.GetComponent<NavMeshAgent>();
        Assert.True(finder.GotoDestination(new Vector3(3, 5, 4), 2, 6));
        Assert.Equal(2f, agent.speed);
        // A destination 0.1 from the current one is refused, so the agent's destination stays at
        // (3,5,4).
        Assert.False(finder.GotoDestination(new Vector3(3.1f, 0, 4), 0, 0));
        Assert.Equal(new Vector3(3, 5, 4), agent.destination);
        Assert.Equal(PathFinder.SPEED, agent.speed);
        Assert.Equal(PathFinder.ACCELERATION, agent.acceleration);
        Assert.False(finder.IsArrived(0));
        player.transform.position = new Vector3(3, 0, 4.1f);
        // Arrival is expected although the height differs by 5, with only 0.1 between the points
        // on the ground.
        Assert.True(finder.IsArrived(0));
    }

    /// <summary>
    /// Set before Awake, as the scene does.
    /// </summary>
    private static Light ShadowingLight(LightShadows shadows, float strength)
    {
        var go = new GameObject();
        go.SetActive(false);
        var light = go.AddComponent<Light>();
        light.shadows = shadows;
        // The strength has to be in place before the light's object is activated.
        go.AddComponent<RealtimeShadowingLight>().ShadowStrength = strength;
        go.SetActive(true);
        return light;
    }

    /// <summary>
    /// A model at `at` with its `node` anchor 2 above it.
    /// </summary>
    private static GameObject Model(Vector3 at, DummyNodeTypes node)
    {
        var model = new GameObject();
        model.transform.position = at;
        var anchor = new GameObject();
        anchor.transform.parent = model.transform;
        anchor.transform.localPosition = new Vector3(0, 2, 0);
        // The anchor goes into the StaticDummyNodes slot indexed by the node type.
        model.AddComponent<DummyNodes>().StaticDummyNodes[(int)node] = anchor;
        return model;
    }

    /// <summary>
    /// An inactive object whose collection holds one material of a shader named "Scene" that is
    /// not the one Shader.Find gives.
    /// </summary>
    private static SceneMaterialCollection SceneMaterials(string sceneName)
    {
        var go = new GameObject();
        go.SetActive(false);
        var collection = go.AddComponent<SceneMaterialCollection>();
        collection.SceneName = sceneName;
        collection.Materials.Add(new Material(new Shader { name = "Scene" }));
        return collection;
    }
}
