/*
 * Shows one aim: it loads the aim's sprite by name from the configured asset bundle, and it shows
 * a count badge only when the aim occurs more than once.
 */
using UnityEngine;
using UnityEngine.UI;

public class AimController : MonoBehaviour
{
    public Image AimImage;
    public GameObject OccurenceBadge;
    public Text OccurenceNumber;

    public void Setup(BaseAim aim)
    {
        Sprite sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(aim.SpriteName);

        AimImage.sprite = sprite;

        // Counts of 0 and 1 both hide the badge, so a single occurrence shows only the image.
        if (aim.OccurenceNumber > 1)
        {
            OccurenceBadge.SetActive(true);
            OccurenceNumber.text = aim.OccurenceNumber.ToString();
        }
        else
        {
            OccurenceBadge.SetActive(false);
        }
    }
}
