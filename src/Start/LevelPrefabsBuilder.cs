using UnityEngine;

// The library's prefabs for the board as their Unity prefabs hold them: ground, water, signs, decos, the hero and its
// equipment, the particle systems, the shades, the trails and the tutorial arrows. Sprites come from the bundle when placed.
public static class LevelPrefabsBuilder
{
    public static void Fill(PrefabLibrarySO library)
    {
        // Ground & water
        library.GroundPrefab = SpritePrefab("GroundPrefab");
        library.UndergroundPrefab = SpritePrefab("UndergroundPrefab");
        library.WaterPool1Prefab = Water("WaterPool1Prefab");
        library.WaterPool2Prefab = Water("WaterPool2Prefab");
        library.WaterRiverPrefab = Water("WaterRiverPrefab");
        library.WaterSeaPrefab = Water("WaterSeaPrefab");

        // Signs
        library.LadderPrefab = Portal("LadderPrefab");
        library.PortalPrefab = Portal("PortalPrefab");
        library.LinePrefab = SpritePrefab("LinePrefab");
        library.CornerPrefab = SpritePrefab("CornerPrefab");

        // Decos (those of a pool pop in and out with it)
        library.TiledDecoPrefab = Deco("TiledDecoPrefab");
        library.TiledDecoShadowPrefab = Deco("TiledDecoShadowPrefab");
        library.TiledDecoWindPrefab = Deco("TiledDecoWindPrefab");
        library.TiledDecoSoftWindPrefab = Deco("TiledDecoSoftWindPrefab");
        library.TiledShadowOnWaterPrefab = Deco("TiledShadowOnWaterPrefab");
        library.FreeDecoPrefab = Deco("FreeDecoPrefab");
        library.FreeDecoShadowPrefab = Deco("FreeDecoShadowPrefab");
        library.FreeDecoWindPrefab = Deco("FreeDecoWindPrefab");
        library.FreeDecoSoftWindPrefab = Deco("FreeDecoSoftWindPrefab");
        library.CampfirePrefab = Deco("CampfirePrefab");
        library.BBQPrefab = Deco("BBQPrefab");

        // Hero and its equipment
        library.Hero1x2OnPoolBoardPrefab = Hero("Hero1x2OnPoolBoardPrefab", 1, 2);
        library.Hero1x2OnKayakPrefab = Hero("Hero1x2OnKayakPrefab", 1, 2);
        library.Hero2x1OnPoolNoodlePrefab = Hero("Hero2x1OnPoolNoodlePrefab", 2, 1);
        library.HeroPrefab = Hero("HeroPrefab", 1, 1);
        // an equipped hero may meet a size molus too
        foreach (GameObject hero in new[] { library.HeroPrefab, library.Hero1x2OnPoolBoardPrefab, library.Hero1x2OnKayakPrefab, library.Hero2x1OnPoolNoodlePrefab })
        {
            MolusEffectHeroVisualBehaviour heroVisual = hero.GetComponent<MolusEffectHeroVisualBehaviour>();
            heroVisual.OnPoolBoardPrefab = library.Hero1x2OnPoolBoardPrefab;
            heroVisual.OnKayakPrefab = library.Hero1x2OnKayakPrefab;
            heroVisual.PoolNoodlePrefab = library.Hero2x1OnPoolNoodlePrefab;
        }

        // Particles, shades, trails, tutorials
        library.DrownParticleSystem = Particles("DrownParticleSystem");
        library.FightParticleSystem = Particles("FightParticleSystem");
        library.SpeedParticleSystem = Particles("SpeedParticleSystem");
        library.RicochetParticleSystem = Particles("RicochetParticleSystem");
        library.ImpactParticleSystem = Particles("ImpactParticleSystem");
        library.SplashParticleSystem = Particles("SplashParticleSystem");
        library.WaterCircleShade = SpritePrefab("WaterCircleShade", true);
        library.ThrowableDefaultTrail = SpritePrefab("ThrowableDefaultTrail");
        library.ThrowableSmallTrail = SpritePrefab("ThrowableSmallTrail");
        library.TutorialArrow = SpritePrefab("TutorialArrow", true);
        library.MolusTutorialArrow = EngineHost.NewPrefab("MolusTutorialArrow");
        library.MolusTutorialArrow.AddComponent<RectTransform>();
        BuildHelper.ImageChild(library.MolusTutorialArrow, "Arrow", "MolusTutorialArrow");
    }



    #region Helpers

    // A root SpriteRenderer (its sprite is set when placed, unless it has its own picture)
    private static GameObject SpritePrefab(string name, bool withPicture = false)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        SpriteRenderer spriteRenderer = prefab.AddComponent<SpriteRenderer>();
        if (withPicture)
        {
            spriteRenderer.sprite = BuildHelper.Blank(name);
        }
        return prefab;
    }

    private static GameObject Deco(string name)
    {
        GameObject prefab = SpritePrefab(name);
        prefab.AddComponent<DecoPopVisualBehaviour>();
        return prefab;
    }

    // The water's shader switches its effects on and off (one material shared by the prefab's tiles)
    private static GameObject Water(string name)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Water")) { name = name };
        return prefab;
    }

    // Children in the order PortalController reads them: the arrow, the sign, the sign under water
    private static GameObject Portal(string name)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        SpriteRenderer arrow = BuildHelper.SpriteChild(prefab, "Arrow", name + "_Arrow");
        arrow.gameObject.AddComponent<Animator>();
        BuildHelper.Add<SpriteRenderer>(prefab, "Sprite");
        BuildHelper.Add<SpriteRenderer>(prefab, "Sprite_Under");
        prefab.AddComponent<PortalControllerSetup>().Arrow = arrow.gameObject;
        return prefab;
    }

    // Moves straight, pops, shows its turns to wait, receives moluses on its "Sprites" child (two swim frames), leaves shades
    private static GameObject Hero(string name, int width, int height)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        GameObject sprites = BuildHelper.SpriteChild(prefab, "Sprites", name).gameObject;
        sprites.AddComponent<MultipleSpritesController>().Data = new[]
        {
            new MultipleSpriteData { Sprite = BuildHelper.Blank(name + "_0") },
            new MultipleSpriteData { Sprite = BuildHelper.Blank(name + "_1") }
        };
        GameObject shades = BuildHelper.Child(prefab, "ShadesContainer");
        if (width > 1 || height > 1)
        {
            TiledItemControllerSetup setup = prefab.AddComponent<TiledItemControllerSetup>();
            setup.Width = width;
            setup.Height = height;
        }
        prefab.AddComponent<MoveableHeroBehaviour>();
        prefab.AddComponent<PathFindingStraightBehaviour>();
        prefab.AddComponent<CharacterBasePopVisualBehaviour>();
        prefab.AddComponent<CharacterBadgeController>();
        prefab.AddComponent<MolusEffectHeroVisualBehaviour>().ReceiverSprite = sprites;
        prefab.AddComponent<WaterShadesController>().ShadesContainer = shades;
        return prefab;
    }

    private static GameObject Particles(string name)
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        prefab.AddComponent<ParticleSystem>();
        return prefab;
    }

    #endregion
}
