/*
 * Runs a menu backdrop of AI-driven demo characters: Show activates the visual root, then
 * respawns, recolors and unfreezes each demo player with the others registered as its enemies;
 * Hide freezes them before deactivating the root.
 */
using UnityEngine;

public class MenuVisualEffectController : MonoBehaviour
{
    public GameObject visualObject;
    [SerializeField]
    private CharacterInformation[] demoPlayers;
    [SerializeField]
    private Map demoMap;
    public Color[] playerColors;
    public Game game;
    public GameObject[] topPanel;

    // check if ok to play sound
    public bool CanPlaySound()
    {
        // Returns false while any top panel is active; an empty array yields true.
        foreach(GameObject go in topPanel)
        {
            if(go.activeSelf)
                return false;
        }
        return true;
    }

    public void Show(bool start)
    {
        visualObject.SetActive(true);

        // Player i takes playerColors[i] and layer 9 + i (first player 9, second 10), so
        // playerColors needs at least demoPlayers.Length entries.
        for (int i = 0; i < demoPlayers.Length; i++)
        {
            demoPlayers[i].name = "DemoPlayer" + i;
            demoPlayers[i].SetColor(playerColors[i]);
            game.SetCharacterLayer(demoPlayers[i].gameObject, 9 + i);
            demoPlayers[i].GetComponent<AIController>().enabled = true;
            demoPlayers[i].GetComponent<AIController>().RegisterEnemies(demoPlayers);
            demoPlayers[i].GetComponent<CharacterHealth>().Respawn(500);

            if(start)
            demoPlayers[i].GetComponent<AIController>().ResetDelay();

            demoPlayers[i].DeFreeze();
        }
    }

    public void Hide()
    {
        for (int i = 0; i < demoPlayers.Length; i++)
        {
            demoPlayers[i].Freeze(false);
        }
        
        visualObject.SetActive(false);
    }
}
