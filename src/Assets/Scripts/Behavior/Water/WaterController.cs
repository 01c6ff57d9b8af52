/*
 * Puts a tiled water item on the game view's water layer and turns its material's "_Enabled"
 * shader property on or off. Disabling the component always turns the property back on.
 */
using UnityEngine;

public class WaterController : GenericTiledItemController<TiledItem>
{
    // ------------------------------------------------------------------------
    // UNITY METHODS
    // ------------------------------------------------------------------------
    #region UNITY METHODS

    private void OnDisable()
    {
        // The material is shared, so a value of 0 left here would stay on every renderer that uses
        // it. Restoring 1 on disable avoids that.
        SetWaterEffectsEnablement(true);
    }
    #endregion

    // ------------------------------------------------------------------------
    // OVERRIDEN METHODS
    // ------------------------------------------------------------------------
    #region OVERRIDEN METHODS

    protected override void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Water));
    }

    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        // nothing to do       
    }
    #endregion

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region METHODS
    public void SetWaterEffectsEnablement(bool isEnabled)
    {
        MeshRenderer meshRenderer = _itemGameObject.SafeGetComponent<MeshRenderer>(true);
        if (meshRenderer != null)
        {
            // The shader reads the flag as an integer, 1 for on and 0 for off. Writing to
            // sharedMaterial changes the one shared asset and does not create a per-renderer copy.
            meshRenderer.sharedMaterial.SetInt("_Enabled", (isEnabled ? 1 : 0));
        }
    }
    #endregion

}
