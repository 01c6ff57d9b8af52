/*
 * Swaps a hero's prefab for a variant chosen by SizeChangedType, placed at the molus tile and
 * facing the molus direction. On withdraw, the stored original prefab is restored. Setup records
 * the molus position and direction, and Apply keeps the current prefab as a backup before
 * swapping. A receiver whose visual component is not the hero type makes Apply throw.
 */
using System;
using UnityEngine;

public class MolusEffectSizeChangedBehaviour : AbstractMolusEffectBaseBehaviour
{

    public SizeChangeMolusEffectTypeEnum SizeChangedType;

    [HideInInspector, SerializeField]
    private GameObject _backupReceiverPrefab;

    [HideInInspector, SerializeField]
    private DirectionEnum _molusDirection;
    [HideInInspector, SerializeField]
    private TileCoordinates _molusCoordinates;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _backupReceiverPrefab = null;
    }

    public override void Setup(CharacterBaseController receiver, MolusBaseBehaviour molus)
    {
        base.Setup(receiver, molus);

        // The molus position and direction are copied at setup, so Apply places the receiver where
        // the molus was at that time.
        _molusDirection = molus.MolusDirection;
        _molusCoordinates = molus.MolusCoordinates;
    }

    protected override void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        base.SetupPropertiesFromMolus(molus);
        SizeChangedType = ((MolusEffectSizeChangedBehaviour)molus.MolusEffectBehaviour).SizeChangedType;
    }

    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        MolusEffectHeroVisualBehaviour heroVisu = Receiver.MolusEffectReceiverVisualBehaviour as MolusEffectHeroVisualBehaviour;
        if (heroVisu != null)
        {
            // The backup is taken before the swap, so Withdraw restores the prefab the hero had
            // when the effect was applied.
            _backupReceiverPrefab = Receiver.Prefab;

            GameObject newReceiverPrefab = null;
            switch(SizeChangedType)
            {
                case SizeChangeMolusEffectTypeEnum.Size1x2PoolBoard:
                    newReceiverPrefab = heroVisu.OnPoolBoardPrefab;
                    break;
                case SizeChangeMolusEffectTypeEnum.Size1x2Kayak:
                    newReceiverPrefab = heroVisu.OnKayakPrefab;
                    break;
                case SizeChangeMolusEffectTypeEnum.Size2x1PoolNoodle:
                    newReceiverPrefab = heroVisu.PoolNoodlePrefab;
                    break;
            }
            // The receiver is moved onto the molus tile and turned to the molus direction in the
            // same call that changes its prefab.
            Receiver.UpdatePrefabAtNewCoordinatesAndDirection(newReceiverPrefab, _molusCoordinates, _molusDirection);

            Receiver.MolusEffectReceiverVisualBehaviour.ApplyVisualEffectSizeChangedOnReceiver(gameView);
        }
        else
        {
            throw new Exception("A MolusEffect BOARD cannot apply to a NPC, only on Hero");
        }
    }

    public override void Withdraw()
    {
        Receiver.UpdatePrefab(_backupReceiverPrefab);

        base.Withdraw();
    }
}
