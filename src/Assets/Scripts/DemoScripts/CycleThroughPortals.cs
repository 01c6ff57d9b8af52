/*
 * Looks up the GameView component on the scene object named "Scene Controllers" the first time it
 * is asked for and keeps it. Start and Update do nothing.
 */
using UnityEngine;

public class CycleThroughPortals : MonoBehaviour
{

    // ------------------------------------------------------------------------
    // ATTRIBUTES
    // ------------------------------------------------------------------------
    #region ATTRIBUTES
    private GameView _gameView;
    #endregion

    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public GameView GameView
    {
        get
        {
            // The scene search runs only until a GameView has been cached, because GameObject.Find
            // walks the active scene objects on every call.
            if (_gameView == null)
            {
                GameObject sceneController = GameObject.Find("Scene Controllers");
                _gameView = sceneController.GetComponent<GameView>();
            }

            return _gameView;
        }
    }
    #endregion



    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}



}
