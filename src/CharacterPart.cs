/*
 * A collider piece of a character. It scales incoming damage by its multiplier, applies knockback,
 * and credits headshots to the attacker when damage actually lands. It finds its
 * CharacterInformation on the root of its hierarchy.
 */
using UnityEngine;

public class CharacterPart : MonoBehaviour
{
    public bool isHead;
    public float multiplier = 1f;
    [HideInInspector]
    public CharacterInformation info;
    CharacterHealth health;

    void Awake()
    {
        info = transform.root.GetComponent<CharacterInformation>();
        health = info.GetComponent<CharacterHealth>();
    }

    public void TakeDamage(float damage, CharacterInformation attacker, Vector3 force)
    {
        if (!info.isAlive)
        {
            return;
        }
        // Frozen characters are kinematic, so no knockback is applied to them.
        if (force != Vector3.zero && !info.isFrozen)
        {
            info.mainRig.AddForce(force, ForceMode.Impulse);
        }
        float dealt = health.TakeDamage(damage * multiplier, attacker);
        if (dealt <= 0)
        {
            return;
        }
        // Headshots only count when health actually dropped and the attacker is someone else.
        if (isHead && attacker != null && attacker != info)
        {
            attacker.headShots++;
            attacker.AddMission(MissionType.Headshot, 1);
        }
        Game game = Game.instance;
        if (game != null && game.inGameplay && game.damageDisplay != null)
        {
            game.damageDisplay.OnTakeDamage(dealt, isHead, transform.position);
        }
    }
}
