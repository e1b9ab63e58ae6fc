/*
 * Moves the freeze particle effect to a position and plays it, doing nothing when no effect is
 * assigned.
 */
using UnityEngine;

public class CharacterParticles : MonoBehaviour
{
    public ParticleSystem freezeEffect;

    public void PlayFreezeEffect(Vector3 position)
    {
        if (freezeEffect != null)
        {
            freezeEffect.transform.position = position;
            freezeEffect.Play();
        }
    }
}
