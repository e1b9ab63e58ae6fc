/*
 * Tracks a character's health, applies incoming damage, handles death and respawn, and keeps the
 * optional fill-bar sprite in sync. Damage and kills are reported back to the attacker's
 * CharacterInformation. OnStickmanDie passes the victim first and the killer second.
 */
using System;
using UnityEngine;

public class CharacterHealth : MonoBehaviour
{
    public float maxHealth = 100f;
    public float health = 100f;
    public float damageReduceMultiplier = 1f;
    public UISprite sprHealthBar;
    public bool EndingGame;

    public event Action<CharacterInformation, CharacterInformation> OnStickmanDie;

    CharacterInformation info;

    void Awake()
    {
        info = GetComponent<CharacterInformation>();
    }

    public float TakeDamage(float damage, CharacterInformation attacker)
    {
        // Ignored damage returns 0, which CharacterPart uses to skip headshot credit.
        if (!info.isAlive || info.IsImmortal || EndingGame || damage <= 0)
        {
            return 0;
        }
        // The loss is capped at remaining health. With 10 health, a 15 hit deals 10, the mission
        // gets 10, and health reaches 0, which triggers Die.
        damage = Mathf.Min(damage * damageReduceMultiplier, health);
        health -= damage;
        UpdateBar();
        if (attacker != null && attacker != info)
        {
            attacker.AddMission(MissionType.DealDamage, damage);
        }
        if (health <= 0)
        {
            Die(attacker);
        }
        return damage;
    }

    void Die(CharacterInformation attacker)
    {
        health = 0;
        // isAlive is cleared before the weapon drop and before the event handlers run.
        info.isAlive = false;
        GetComponent<CharacterFighting>().DropWeapon();
        GetComponent<CharacterStep>().StopRunAnimation();
        if (attacker != null && attacker != info)
        {
            attacker.kills++;
        }
        if (OnStickmanDie != null)
        {
            OnStickmanDie(info, attacker);
        }
    }

    public void SetMaxHealth(float value)
    {
        maxHealth = value;
        health = value;
        UpdateBar();
    }

    public void Heal()
    {
        if (info.isAlive)
        {
            health = maxHealth;
            UpdateBar();
        }
    }

    /// <summary>
    /// A positive argument replaces maxHealth. A player who was dead is also moved to
    /// Game.instance.fuhuoPos with zero velocity.
    /// </summary>
    public void Respawn(float health = -1)
    {
        if (health > 0)
        {
            maxHealth = health;
        }
        this.health = maxHealth;
        if (!info.isAlive && info.IsPlayer)
        {
            info.mainRig.velocity = Vector3.zero;
            info.mainRig.position = Game.instance.fuhuoPos;
        }
        info.isAlive = true;
        UpdateBar();
    }

    void UpdateBar()
    {
        if (sprHealthBar != null)
        {
            sprHealthBar.fillAmount = health / maxHealth;
        }
    }
}
