/*
 * Turns joystick input and button callbacks into actions for one character, which SetControl binds
 * along with its movement, aiming and fighting components. Each physics step, FixedUpdate aims at
 * the nearest living opponent, runs or stops on the horizontal axis, sits or jumps on the vertical
 * axis, and attacks again while the attack button is held. The canControl flag gates every action,
 * ShowController turns it on and HideController turns it off, and nothing happens before
 * SetControl has run. The power-up methods spend stored counts to heal, grant immortality or
 * freeze every other player for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Controller : MonoBehaviour
{

    CharacterMovement movement;

    [HideInInspector]
    public CharacterInformation info;

    CharacterStep step;
    CharacterRotation rotation;
    AimHelper aimHelper;
    CharacterFighting fighting;

    /// <summary>
    /// Set and cleared by the attack button callbacks, so Attack fires on every physics step while
    /// the button is held.
    /// </summary>
    bool holdAttack;

    public GameJoystick moveJoystick;

    Coroutine worldFreezeCoro;

    [SerializeField]
    Game game;

    /// <summary>
    /// Starts false, so input is ignored until ShowController is called.
    /// </summary>
    bool canControl = false;

    public GameObject punchIcon;
    public GameObject shootIcon;

    public void ShowAttackIcon(bool hasWeapon)
    {
        punchIcon.SetActive(!hasWeapon);
        shootIcon.SetActive(hasWeapon);
    }

    /// <summary>
    /// Clearing holdAttack keeps a held attack from resuming when the controller is shown again.
    /// </summary>
    public void HideController(bool selfHide = false)
    {
        if (selfHide)
        {
            gameObject.SetActive(false);
        }

        holdAttack = false;
        canControl = false;
    }

    public void ShowController()
    {
        canControl = true;
        gameObject.SetActive(true);

    }

    void FixedUpdate()
    {
        // Stays null until SetControl binds a character.
        if (info == null) return;

        if(!info.isAlive)
        {
            return;
        }

        if (!canControl) return;

AimAtNearestTarget();





        // Dead zone of 0.1 on each side, and Move gets the negated axis, so x = 0.5 passes -0.5.
        if ((moveJoystick.Value.x > 0.1f || moveJoystick.Value.x < -0.1f))
        {
            step.PlayRunAnimation();
            movement.Move(-moveJoystick.Value.x);
        }
        else
        {
            step.StopRunAnimation();
        }

        // The thresholds differ: below -0.9 sits, above 0.5 jumps, and values in between do
        // neither. While the stick is held up, Jump is called on every step, so its own counters
        // limit how many jumps happen.
        if (moveJoystick.Value.y < -0.9f)
        {
            movement.Sit();
        }
        else if (moveJoystick.Value.y > 0.5f)
        {
            Jump();
        }

        if(holdAttack)
        {
            Attack();
        }
    }

    /// <summary>
    /// minDistance starts at 1000, so players 1000 or more units away are never picked, and the
    /// fallback aim is used instead.
    /// </summary>
    void AimAtNearestTarget()
{

float minDistance = 1000f;

CharacterInformation closestPlayer = null;

foreach (var p in game.players)
{
if(p == info) continue;

if(!p.isAlive)
{
continue;
}

float dist = Vector3.Distance(info.mainRig.position, p.mainRig.position);

if(dist < minDistance)
{
closestPlayer = p;
minDistance = dist;
}
}



if (closestPlayer != null)
{

aimHelper.aimTarget.transform.position = closestPlayer.mainRig.position;
}
else
{

// With no target, the aim goes 10 units along z from aimPosition, on the side opposite
// lookingRight: when looking right, the offset is -10.
float dir = rotation.lookingRight ? -1 : 1;
aimHelper.TargetAim(aimHelper.aimPosition.position + new Vector3(0, 0, dir * 10f));
}
}
    public void SimpleCallAttack()
    {
        Attack();
    }
    public void Jump()
    {
        if (!info.isAlive)
        {
            return;
        }

        if (!canControl) return;

        // A wall contact older than the last ground contact is dropped, so a stale wall normal
        // cannot allow a wall jump.
        if (info.sinceWall > info.sinceGrounded)
        {
            info.wallNormal = Vector3.zero;
        }


            // Grounded, within 0.2 seconds of leaving the ground, or touching a wall: jump and
            // refill jumpTick to 1, which allows one extra air jump.
            if (info.isGrounded || info.sinceGrounded < 0.2f || info.wallNormal != Vector3.zero)
            {
                // Pushing both timers to 1 puts them past the 0.2 second window, so the next call
                // cannot count as a late ground jump.
                info.sinceGrounded = 1f;
                info.sinceWall = 1f;
                info.sinceJumped = 0;
                info.jumpTick = 1;
        movement.Jump(false, false);
            }
            else if (info.jumpTick > 0)
            {
                info.sinceGrounded = 1f;
                info.sinceWall = 1f;
                info.sinceJumped = 0;
                info.jumpTick--;
        movement.Jump(false, false);
            }
    

    }

    public void OnHoldButtonAttack()
    {
        holdAttack = true;
    }

    public void OnReleaseButtonAttack()
    {
        holdAttack = false;
    }

    void Attack()
    {
        if (!info.isAlive)
        {
            return;
        }

        if (!canControl) return;

        // Each attack with a weapon adds 1 to Shoot mission progress before the attack runs.
        if(fighting.hasWeapon)
        {
             game.dailyMission.AddMissionProgress(MissionType.Shoot, 1);
        }

        fighting.Attack();
    }

    /// <summary>
    /// Must run before any input has effect. It subscribes the icon switch to weapon changes and
    /// starts on the punch icon.
    /// </summary>
    public void SetControl(CharacterInformation info, Game game)
    {
        this.game = game;
        aimHelper = info.GetComponentInChildren<AimHelper>();
        fighting = info.GetComponent<CharacterFighting>();
        fighting.OnWeaponChange += ShowAttackIcon;

        this.info = info;
        this.step = info.GetComponent<CharacterStep>();
        this.movement = info.GetComponent<CharacterMovement>();
        this.rotation = info.GetComponent<CharacterRotation>();

        if (info.crown != null)
        {
            info.crown.SetActive(true);
        }
        ShowAttackIcon(false);
    }

    public void Revive()
    {
        // Respawns the character, grants Immortal(5) and turns control back on.
        info.GetComponent<CharacterHealth>().Respawn(-1);
        info.Immortal(5);

        ShowController();

    }

    public void UseHealthPowerUp()
    {
        if (!info.isAlive)
        {
            return;
        }

        if (!canControl) return;

        // The Use methods check life, control and stock, because UsePowerUp itself spends without
        // checking counts.
        if (PersistenData.HealPowerUps > 0)
        {
            UsePowerUp(0);
        }
    }

    public void UseImmoPowerUp()
    {
        if (!info.isAlive)
        {
            return;
        }

        if (!canControl) return;

        if (PersistenData.ImmoPowerUps > 0)
        {
            UsePowerUp(1);
        }
    }

    public void UseFreezePowerUp()
    {
        if (!info.isAlive)
        {
            return;
        }

        if (!canControl) return;

        if (PersistenData.FreezePowerUps > 0)
        {
            UsePowerUp(2);
        }
    }

    /// <summary>
    /// Id 0 heals, 1 grants Immortal(5f), 2 freezes others for 3 seconds. Any other id changes
    /// nothing but still refreshes the UI count.
    /// </summary>
    public void UsePowerUp(int id)
    {
        switch (id)
        {
            case 0:
                PersistenData.HealPowerUps--;
                info.Heal();
                break;
            case 1:
                PersistenData.ImmoPowerUps--;
                info.Immortal(5f);
                break;
            case 2:
                PersistenData.FreezePowerUps--;
                // Stopping the running freeze skips its DeFreeze. The new coroutine freezes again
                // and unfreezes after its own 3 seconds.
                if (worldFreezeCoro != null)
                {
                    StopCoroutine(worldFreezeCoro);
                }

                worldFreezeCoro = StartCoroutine(coroWorldFreeze(3f, info));

                break;
        }

        game.ingameUI.ShowPowerUpCount();
    }

    /// <summary>
    /// Freezes every player except the caster, waits, then unfreezes the players found in
    /// game.players at that time, again skipping the caster.
    /// </summary>
    IEnumerator coroWorldFreeze(float duration, CharacterInformation caster)
    {
        foreach (var c in game.players)
        {
            if (c != caster)
            {
                c.GetComponent<CharacterParticles>().PlayFreezeEffect(c.mainRig.position);
                c.Freeze(true);
            }
        }

        yield return new WaitForSeconds(duration);

        foreach (var c in game.players)
        {
            if (c != caster)
            {
                c.DeFreeze();
            }
        }
    }
}
