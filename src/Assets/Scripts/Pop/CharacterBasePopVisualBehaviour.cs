/*
 * Pop behaviour for characters; SetCharacterController must be called before Init. Init hides the
 * badge and disables the water shades before the base setup. Entering the pool runs the base
 * method first, then fades the badge in and turns the shades back on. Exiting fades the badge out
 * and disables the shades before the base method runs. The badge and the shades are each skipped
 * when null.
 */
using UnityEngine;

public class CharacterBasePopVisualBehaviour : AbstractBasePopVisualBehaviour
{
    [HideInInspector]
    [SerializeField]
    protected CharacterBaseController _characterController;

    // custom functions
    public virtual void SetCharacterController(CharacterBaseController characterController)
    {
        _characterController = characterController;
    }

    public override void Init()
    {
        if (_characterController.BadgeController != null)
        {
            // Init hides the badge outright instead of fading it.
            _characterController.BadgeController.ForceDeactivateToHideFromPopBehaviour();
        }

        if (_characterController.WaterShadesController != null)
        {
            _characterController.WaterShadesController.enabled = false;
        }

        base.Init();
    }

    public override void AnimateOnEnterPool()
    {
        base.AnimateOnEnterPool();

        if (_characterController.BadgeController != null)
        {
            _characterController.BadgeController.AnimateOnEnterPool();
        }

        if (_characterController.WaterShadesController != null)
        {
            _characterController.WaterShadesController.enabled = true;
        }
    }

    public override void AnimateOnExitPool()
    {
        if (_characterController.BadgeController != null)
        {
            _characterController.BadgeController.AnimateOnExitPool();
        }

        if (_characterController.WaterShadesController != null)
        {
            _characterController.WaterShadesController.enabled = false;
        }

        base.AnimateOnExitPool();
    }
}
