/*
 * Camera image effect that passes each rendered frame through a material built from the configured
 * vignette shader. Every frame it rechecks platform support, then blits the image through the
 * material's first pass into a temporary buffer and on to the destination. When support fails, the
 * component disables itself and the frame is copied unchanged. The support flags are shared
 * fields, reset on each check and cleared by NotSupported.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Vignette : MonoBehaviour {
    /// <summary>
    /// Sent to the shader as 1/(1-Intensity)-1: the default 0.001 gives about 0.001001, and the
    /// maximum 0.01 gives about 0.0101.
    /// </summary>
    [Range(0, .01f)]
    public float Intensity = 0.001f;

    #region Variables

    private Material _vignetteMaterial;
    private bool _supportDX11 = false;
    private bool _isSupported = true;
    private bool _supportHDRTextures = true;

    #endregion

    #region Non public members
    /// <summary>
    /// Reuses m2Create when it already wraps this shader and the shader is supported; otherwise it
    /// makes a new material marked DontSave. A missing shader disables the component, and an
    /// unsupported one also clears _isSupported through NotSupported.
    /// </summary>
    private Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }

        if (s.isSupported && m2Create && m2Create.shader == s)
        {
            return m2Create;
        }

        if (!s.isSupported)
        {
            NotSupported();
            Debug.Log("The shader " + s + " on effect " + ToString() + " is not supported on this platform!");
            return null;
        }

        m2Create = new Material(s);
        m2Create.hideFlags = HideFlags.DontSave;

        return m2Create;
    }
    /// <summary>
    /// Same reuse-or-create rule as CheckShaderAndCreateMaterial, but it returns null without
    /// logging or disabling when the shader is unsupported.
    /// </summary>
    private Material CreateMaterial(Shader s, Material m2Create)
    {
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            return null;
        }

        if (m2Create && (m2Create.shader == s) && (s.isSupported)) return m2Create;

        if (!s.isSupported)
        {
            return null;
        }

        m2Create = new Material(s);
        m2Create.hideFlags = HideFlags.DontSave;

        return m2Create;
    }

    void OnEnable()
    {
        _isSupported = true;
    }
    void OnDestroy()
    {
        RemoveCreatedMaterials();
    }

    /// <summary>
    /// The material was created by this component, so it is destroyed along with it.
    /// </summary>
    private void RemoveCreatedMaterials()
    {
        Destroy(_vignetteMaterial);
    }

    private bool CheckSupport()
    {
        return CheckSupport(false);
    }

    private void Start()
    {
        CheckResources();
    }

    /// <summary>
    /// Starts from supported and records HDR and compute-capable (shader level 50 or more) support
    /// before the checks; when needDepth passes, it also turns on the camera's depth texture.
    /// </summary>
    private bool CheckSupport(bool needDepth)
    {
        _isSupported = true;
        _supportHDRTextures = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
        _supportDX11 = SystemInfo.graphicsShaderLevel >= 50 && SystemInfo.supportsComputeShaders;

        if (!SystemInfo.supportsImageEffects)
        {
            NotSupported();
            return false;
        }

        if (needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
        {
            NotSupported();
            return false;
        }

        if (needDepth)
            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;

        return true;
    }

    /// <summary>
    /// Adds to the depth check that the ARGBHalf format must be available when needHdr is set.
    /// </summary>
    private bool CheckSupport(bool needDepth, bool needHdr)
    {
        if (!CheckSupport(needDepth))
            return false;

        if (needHdr && !_supportHDRTextures)
        {
            NotSupported();
            return false;
        }

        return true;
    }

    private bool CheckResources()
    {
        // The returned value is not read here; a failure shows through _isSupported, which
        // NotSupported clears.
        CheckSupport(false);

        _vignetteMaterial = CheckShaderAndCreateMaterial(ScriptableObjectsManager.Effects.VignetteShader, _vignetteMaterial);

        if (!_isSupported)
            ReportAutoDisable();
        return _isSupported;
    }

    public bool Dx11Support()
    {
        return _supportDX11;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }

    private bool CheckShader(Shader s)
    {
        // Returns false in both branches; the branch only adds disabling the component when the
        // shader is unsupported.
        Debug.Log("The shader " + s + " on effect " + ToString() + " is not part of the Unity 3.2+ effects suite anymore. For best performance and quality, please ensure you are using the latest Standard Assets Image Effects (Pro only) package.");
        if (!s.isSupported)
        {
            NotSupported();
            return false;
        }
        return false;
    }

    protected void NotSupported()
    {
        enabled = false;
        _isSupported = false;
        return;
    }
    #endregion

    #region MonoBehaviour methods
    //called when the rendering completes
    //source/destination may be null if writing directly to the screen
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Runs every frame, but the material is built once and then reused while its shader stays
        // the same.
        if (!CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }

        //stores render texture size
        int rtW = source.width;
        int rtH = source.height;

        //allocates one buffer
        RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);

        //sets intensity based on passed in parameters
        _vignetteMaterial.SetFloat("_Intensity", (1.0f / (1.0f - Intensity) - 1.0f));

        //draws the custom blit on top of the previous render texture
        Graphics.Blit(source, buffer, _vignetteMaterial, 0);

        //draws the result to the render texture to display
        Graphics.Blit(buffer, destination);

        //releases allocated buffer
        RenderTexture.ReleaseTemporary(buffer);
    }

    #endregion
}
