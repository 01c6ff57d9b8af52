using UnityEngine;

// The library's prefabs for the board as their Unity prefabs hold them: ground, water, signs, decos, the hero and its
// equipment, the particle systems, the shades, the trails and the tutorial arrows. Sprites come from the bundle when placed.
public static class LevelPrefabsBuilder
{
    /// <summary>
    /// Every slot is filled in order: the noodle hero is built before the loop that hands it to the
    /// other heroes, and LinePrefab exists before ForbiddenTileEffect is added to it.
    /// </summary>
    public static void Fill(PrefabLibrarySO library)
    {
        // Ground & water
        library.GroundPrefab = SpritePrefab("GroundPrefab");
        // Water makes a new material for each call, so each water kind has its own and switching
        // one kind's effects leaves the others alone.
        library.WaterPool1Prefab = Water("WaterPool1Prefab");
        library.WaterPool2Prefab = Water("WaterPool2Prefab");
        library.WaterRiverPrefab = Water("WaterRiverPrefab");
        library.WaterSeaPrefab = Water("WaterSeaPrefab");

        // Signs
        library.LadderPrefab = Portal("LadderPrefab");
        library.PortalPrefab = Portal("PortalPrefab");
        library.LinePrefab = SpritePrefab("LinePrefab");
        // a thin line sweeps across the tiles the line forbids
        ForbiddenTileEffect forbidden = library.LinePrefab.AddComponent<ForbiddenTileEffect>();
        forbidden.Sprite = BuildHelper.Blank("ForbiddenLine");
        // X stays at 0; Y goes from -1 to 1 at time 1 and back to -1 at time 2, then Loop repeats
        // this two-unit cycle, so at time 3 it is at 1 again.
        forbidden.PositionXCurve = new AnimationCurve(new Keyframe(0f, 0f));
        forbidden.PositionYCurve = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 1f), new Keyframe(2f, -1f)) { postWrapMode = WrapMode.Loop };
        library.CornerPrefab = SpritePrefab("CornerPrefab");

        // Decos (those of a pool pop in and out with it): with a drop shadow, swaying in the wind (softly: slower), fires
        Material wind = new Material(Shader.Find("Sprites/Wind")) { name = "Wind" };
        Material sprites = new Material(Shader.Find("Sprites/Default")) { name = "Sprites" };
        library.TiledDecoPrefab = Deco("TiledDecoPrefab");
        library.TiledDecoShadowPrefab = Deco("TiledDecoShadowPrefab");
        library.TiledDecoShadowPrefab.AddComponent<SpriteShadow>();
        library.TiledDecoSoftWindPrefab = Wind(Deco("TiledDecoSoftWindPrefab"), wind, sprites, 2f);
        library.FreeDecoPrefab = Deco("FreeDecoPrefab");
        library.FreeDecoWindPrefab = Wind(Deco("FreeDecoWindPrefab"), wind, sprites, 5f);
        library.CampfirePrefab = Fire("CampfirePrefab");
        library.BBQPrefab = Fire("BBQPrefab");

        // Hero and its equipment
        library.Hero1x2OnPoolBoardPrefab = Hero("Hero1x2OnPoolBoardPrefab", 1, 2);
        library.Hero1x2OnKayakPrefab = Hero("Hero1x2OnKayakPrefab", 1, 2);
        library.Hero2x1OnPoolNoodlePrefab = Hero("Hero2x1OnPoolNoodlePrefab", 2, 1);
        library.HeroPrefab = Hero("HeroPrefab", 1, 1);
        // the noodle (the one size molus) may be met by an equipped hero too
        foreach (GameObject hero in new[] { library.HeroPrefab, library.Hero1x2OnPoolBoardPrefab, library.Hero1x2OnKayakPrefab })
        {
            // The noodle hero is not in this list, so its own PoolNoodlePrefab stays unset.
            hero.GetComponent<MolusEffectHeroVisualBehaviour>().PoolNoodlePrefab = library.Hero2x1OnPoolNoodlePrefab;
        }

        // Particles, shades, trails, tutorials
        // (the one-shot ones go when they are over; the speed one goes with its effect)
        library.DrownParticleSystem = Particles("DrownParticleSystem", true);
        library.FightParticleSystem = Particles("FightParticleSystem", true);
        // the star spins 2 degrees a frame at 60 frames a second
        BuildHelper.SpriteChild(library.FightParticleSystem, "Star").gameObject.AddComponent<SpiralInverseMovement>().LocalRotationSpeed = 120f;
        library.SpeedParticleSystem = Particles("SpeedParticleSystem", false);
        library.RicochetParticleSystem = Particles("RicochetParticleSystem", true);
        library.ImpactParticleSystem = Particles("ImpactParticleSystem", true);
        library.SplashParticleSystem = Particles("SplashParticleSystem", true);
        library.WaterCircleShade = SpritePrefab("WaterCircleShade", true);
        library.ThrowableDefaultTrail = SpritePrefab("ThrowableDefaultTrail");
        library.ThrowableSmallTrail = SpritePrefab("ThrowableSmallTrail");
        library.TutorialArrow = SpritePrefab("TutorialArrow", true);
        library.TutorialArrow.AddComponent<ObjectBumpEffect>();
        // Shown on 1-1 only, where it stays: on the tile of its first move, in front of the hero
        library.TutorialArrow.transform.position = new Vector3(3f, 2f, 0f);
        library.MolusTutorialArrow = EngineHost.NewPrefab("MolusTutorialArrow");
        // The RectTransform makes it a UI object, laid out in its canvas rather than placed in the
        // world like TutorialArrow.
        library.MolusTutorialArrow.AddComponent<RectTransform>();
        BuildHelper.ImageChild(library.MolusTutorialArrow, "Arrow", "MolusTutorialArrow");
    }



    #region Helpers

    // A root SpriteRenderer (its sprite is set when placed, unless it has its own picture)
    private static GameObject SpritePrefab(string name, bool withPicture = false)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        SpriteRenderer spriteRenderer = prefab.AddComponent<SpriteRenderer>();
        // Without a picture the renderer starts with no sprite and gets no VariantLoader.
        if (withPicture)
        {
            spriteRenderer.sprite = BuildHelper.Blank(name);
            prefab.AddComponent<VariantLoader>();
        }
        return prefab;
    }

    private static GameObject Deco(string name)
    {
        GameObject prefab = SpritePrefab(name);
        prefab.AddComponent<DecoPopVisualBehaviour>();
        return prefab;
    }

    // Sways while the environment effects are on (the shader's wave times run), plain otherwise
    private static GameObject Wind(GameObject deco, Material material, Material defaultMaterial, float speed)
    {
        WindEffect wind = deco.AddComponent<WindEffect>();
        wind.Material = material;
        wind.DefaultMaterial = defaultMaterial;
        wind.AutoPlayWaveX = wind.AutoPlayWaveY = true;
        // Both axes run at the same speed, so X and Y sway in step.
        wind.AutoPlaySpeedX = wind.AutoPlaySpeedY = speed;
        return deco;
    }

    // A fire (its sound when it appears) and its flames swaying on top of it
    private static GameObject Fire(string name)
    {
        GameObject prefab = Deco(name);
        // The flames take their picture name from the fire, e.g. "CampfirePrefab_Flames".
        GameObject flames = BuildHelper.SpriteChild(prefab, "Flames", name + "_Flames").gameObject;
        flames.AddComponent<SetSpriteOnTopOfParent>();
        flames.AddComponent<AutoRotateController>().IsOscillating = true;
        prefab.AddComponent<CampfireController>();
        return prefab;
    }

    // The water's shader switches its effects on and off (one material shared by the prefab's tiles)
    private static GameObject Water(string name)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        // Every instance of this prefab renders with this one material, so a change to it shows on
        // all of its tiles at once.
        prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Water")) { name = name };
        return prefab;
    }

    // Children in the order PortalController reads them: the arrow, the sign, the sign under water
    private static GameObject Portal(string name)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        SpriteRenderer arrow = BuildHelper.SpriteChild(prefab, "Arrow", name + "_Arrow");
        arrow.gameObject.AddComponent<Animator>();
        // Sprite must come before Sprite_Under: the under sprite takes its alpha from it, and the
        // children must stay in the order the controller reads them.
        SpriteRenderer sprite = BuildHelper.Add<SpriteRenderer>(prefab, "Sprite");
        // seen through the water: tinted by it, wobbling
        SpriteRenderer under = BuildHelper.Add<SpriteRenderer>(prefab, "Sprite_Under");
        under.sharedMaterial = AssetsBuilder.Effects.UnderwaterMaterial;
        under.gameObject.AddComponent<UnderWaterSpriteEffect>().AlphaBasedOnSprite = sprite;
        prefab.AddComponent<PortalControllerSetup>().Arrow = arrow.gameObject;
        prefab.AddComponent<VariantLoader>();
        return prefab;
    }

    // Moves straight, pops, shows its turns to wait, receives moluses on its "Sprites" child (two swim frames), leaves shades
    private static GameObject Hero(string name, int width, int height)
    {
        GameObject prefab = BuildHelper.CharacterPrefab<MolusEffectHeroVisualBehaviour>(name, width, height, 0, 0);
        prefab.AddComponent<MoveableHeroBehaviour>();
        prefab.AddComponent<PathFindingStraightBehaviour>();
        return prefab;
    }

    private static GameObject Particles(string name, bool selfDestroy)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        prefab.AddComponent<ParticleSystem>();
        if (selfDestroy)
        {
            prefab.AddComponent<SelfDestroyParticleSystem>();
        }
        return prefab;
    }

    #endregion
}
