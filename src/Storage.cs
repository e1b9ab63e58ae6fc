/*
 * Holds the weapon, power-up and adventure lists the shop reads. The first instance survives scene
 * loads, and later duplicates destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Storage : MonoBehaviour {

	private static Storage _mInstance;
	public static Storage instance {
		get
		{
			// Until Awake stores an instance, each access searches the scene.
			if (_mInstance == null)
			{
				return FindObjectOfType<Storage>();
			}
			else
			{
				return _mInstance;
			}
		}
	}

	public List<Weapon> weapons;
	public List<PowerUp> powerUps;
	public List<AdventureData> adventures;

	private void Awake()
	{
		if (_mInstance == null)
		{
			_mInstance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

}
