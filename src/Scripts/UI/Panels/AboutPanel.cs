/*
 * Fills in the version line as "Version " followed by Application.version, hides the publisher
 * logo and shows the thanks text. It also selects BackgroundButton whenever the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AboutPanel : OverBasePanel
{
    public Text TitleText;
    public Text VersionText;
    public GameObject PublisherLogo;
    public GameObject ThanksText;

    void Awake()
    {
        string textToShow = string.Empty;

        textToShow = "Version " + Application.version;

        VersionText.text = textToShow;

        PublisherLogo.SetActive(false);
        ThanksText.SetActive(true);
    }

    void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(BackgroundButton);
    }
}
