using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// What the Unity editor does when it lays out a scene or a prefab: objects, children, placeholder art and button wiring.
public static class BuildHelper
{
    #region Objects

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    // A UI child (RectTransform), as the editor's UI menu makes it
    public static GameObject UIChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    #endregion



    #region Art and UI

    // Missing art is a blank placeholder of the tile's size, named after the picture it stands for
    public static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(180, 180), new Rect(0, 0, 180, 180), new Vector2(0.5f, 0.5f), 1f);
        sprite.name = name;
        return sprite;
    }

    public static SpriteRenderer SpriteChild(GameObject parent, string name, string spriteName = null)
    {
        SpriteRenderer spriteRenderer = Add<SpriteRenderer>(parent, name);
        spriteRenderer.sprite = Blank(spriteName ?? name);
        return spriteRenderer;
    }

    public static Text TextChild(GameObject parent, string name)
    {
        return UIChild(parent, name).AddComponent<Text>();
    }

    public static Image ImageChild(GameObject parent, string name, string spriteName = null)
    {
        Image image = UIChild(parent, name).AddComponent<Image>();
        image.sprite = Blank(spriteName ?? name);
        return image;
    }

    // A button calling a method of target, as the inspector's OnClick list does (kept by prefab clones)
    public static Button ButtonChild(GameObject parent, string name, Object target, string methodName)
    {
        Button button = ImageChild(parent, name).gameObject.AddComponent<Button>();
        button.onClick.AddPersistentListener(target, methodName);
        return button;
    }

    // The clear full-screen button behind a panel, that closes it
    public static GameObject BackgroundChild(GameObject parent, string name, Object target, string methodName)
    {
        Button button = ButtonChild(parent, name, target, methodName);
        button.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        return button.gameObject;
    }

    #endregion



    #region Inspector

    // A serialized field that is not public (a base class's included), as the inspector sets it
    public static void SetField(Object target, string field, object value)
    {
        System.Type type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
        {
            type = type.BaseType;
        }
        type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    #endregion



    #region Shared prefabs

    private static GameObject _inputManagerPrefab, _objectiveIndicatorPrefab;

    // Rewired's input manager, instantiated by the pages when the scene has none
    public static GameObject InputManagerPrefab()
    {
        if (_inputManagerPrefab == null)
        {
            _inputManagerPrefab = EngineHost.NewPrefab("Rewired Input Manager");
            _inputManagerPrefab.AddComponent<Rewired.InputManager>();
        }
        return _inputManagerPrefab;
    }

    // A goal's indicator, on the level buttons and on the objectives button
    public static GameObject ObjectiveIndicatorPrefab()
    {
        if (_objectiveIndicatorPrefab == null)
        {
            _objectiveIndicatorPrefab = EngineHost.NewPrefab("ObjectiveIndicator");
            _objectiveIndicatorPrefab.AddComponent<RectTransform>();
            _objectiveIndicatorPrefab.AddComponent<Image>();
            _objectiveIndicatorPrefab.AddComponent<LayoutElement>();
            ObjectiveFulfilIndicatorController indicator = _objectiveIndicatorPrefab.AddComponent<ObjectiveFulfilIndicatorController>();
            indicator.CompletedSprite = Blank("GoalCompleted");
            indicator.UnknownSprite = Blank("GoalUnknown");
            indicator.WillFailSprite = Blank("GoalWillFail");
            indicator.WillSucceedSprite = Blank("GoalWillSucceed");
        }
        return _objectiveIndicatorPrefab;
    }

    // A character's prefab: its "Sprites" child, water shades, size, pop, badge and the visual of the moluses it receives
    public static GameObject CharacterPrefab<TEffectVisual>(string name, int width, int height, params int[] frameSequences) where TEffectVisual : AbstractMolusEffectReceiverBaseVisualBehaviour
    {
        GameObject character = EngineHost.NewPrefab(name);
        GameObject sprites = FramesChild(character, name, frameSequences);
        GameObject shades = Child(character, "ShadesContainer");
        if (width > 1 || height > 1)
        {
            TiledItemControllerSetup setup = character.AddComponent<TiledItemControllerSetup>();
            setup.Width = width;
            setup.Height = height;
        }
        character.AddComponent<CharacterBasePopVisualBehaviour>();
        character.AddComponent<CharacterBadgeController>();
        character.AddComponent<TEffectVisual>().ReceiverSprite = sprites;
        character.AddComponent<WaterShadesController>().ShadesContainer = shades;
        return character;
    }

    // A character's "Sprites" child, its frames (one a sequence number given) swapped by a MultipleSpritesController
    public static GameObject FramesChild(GameObject character, string name, params int[] frameSequences)
    {
        SpriteRenderer sprites = SpriteChild(character, "Sprites", name);
        MultipleSpriteData[] frames = new MultipleSpriteData[frameSequences.Length];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = new MultipleSpriteData { Sprite = Blank(name + "_" + i), Sequence = frameSequences[i] };
        }
        sprites.gameObject.AddComponent<MultipleSpritesController>().Data = frames;
        character.AddComponent<VariantLoader>();
        return sprites.gameObject;
    }

    #endregion



    // The main camera of every scene, with the vignette and the (off) blur that the settings and panels switch
    public static GameObject MainCamera()
    {
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<Vignette>();
        mainCamera.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
        return mainCamera;
    }
}
