/*
 * Pauses game time while the game is hidden and restores normal time when shown again.
 */
using UnityEngine;

public class GOFB : MonoBehaviour {
    void Start () {
	}

    private void InitCallback()
    {
      
    }

    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
