/*
 * Keeps the first instance alive across scene loads and destroys any later copies.
 */
using UnityEngine;

public class DontDestroyOnLoadThis : MonoBehaviour {

	private static DontDestroyOnLoadThis instance;

	void Awake()
	{
		if(instance == null)
		{
		instance = this;
		DontDestroyOnLoad(gameObject);
		}else
		{
		Destroy(gameObject);
		}
	}

}
