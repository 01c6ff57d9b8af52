using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Swaps the sprite of the SpriteRenderer or UI Image beside it among its frames (swimmers' strokes, moving objects, UI pictures)
[DisallowMultipleComponent]
public class MultipleSpritesController : MonoBehaviour
{
    #region Public members

    public MultipleSpriteData[] Data;

    #endregion



    #region Private members

    // Serialized so that clones (check-points) go on from the same frame
    [HideInInspector]
    [SerializeField]
    private int _currentIndex;

    private Coroutine _sequenceCoroutine;

    #endregion



    #region Public methods

    // Next frame of the current frame's sequence, looping; shown at once, at the start of the move that lasts duration
    public void GoToNextSprite(float duration)
    {
        StopSequence();
        int sequence = Data[_currentIndex].Sequence;
        for (int i = 1; i <= Data.Length; i++)
        {
            int index = (_currentIndex + i) % Data.Length;
            if (Data[index].Sequence == sequence)
            {
                ShowFrame(index);
                return;
            }
        }
    }

    // Plays the frames of a sequence evenly over duration, and stays on its last one
    public void PlaySequence(int sequenceIndex, float duration)
    {
        StopSequence();
        _sequenceCoroutine = StartCoroutine(DoPlaySequence(sequenceIndex, duration));
    }

    // Shows one frame and stays on it (duration: that of the move it goes with)
    public void ForceCurrentsprite(int spriteIndex, float duration = 0)
    {
        StopSequence();
        ShowFrame(spriteIndex);
    }

    #endregion



    #region Private methods

    private void StopSequence()
    {
        if (_sequenceCoroutine != null)
        {
            StopCoroutine(_sequenceCoroutine);
            _sequenceCoroutine = null;
        }
    }

    private IEnumerator DoPlaySequence(int sequenceIndex, float duration)
    {
        int nbFrames = 0;
        for (int i = 0; i < Data.Length; i++)
        {
            if (Data[i].Sequence == sequenceIndex)
            {
                nbFrames++;
            }
        }

        for (int i = 0; i < Data.Length; i++)
        {
            if (Data[i].Sequence == sequenceIndex)
            {
                ShowFrame(i);
                yield return new WaitForSeconds(duration / nbFrames);
            }
        }

        _sequenceCoroutine = null;
    }

    private void ShowFrame(int index)
    {
        _currentIndex = index;
        Sprite sprite = Data[index].Sprite;

        SpriteRenderer spriteRenderer = gameObject.SafeGetComponent<SpriteRenderer>(false);
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }

        Image image = gameObject.SafeGetComponent<Image>(false);
        if (image != null)
        {
            image.sprite = sprite;
        }
    }

    #endregion
}
