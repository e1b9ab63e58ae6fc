using UnityEngine;

/// <summary>
/// One row of the weapon choice before a match; a null weapon is the default, no weapon.
/// </summary>
public class SelectWeaponPrefab : MonoBehaviour
{
    public UISprite sprIcon;
    public UILabel lbName;
    public GameObject usingObject;

    private Weapon weapon;
    private IngameUI ingameUI;

    private int WeaponID { get { return weapon == null ? -1 : weapon.id; } }

    public void SetItem(Weapon weapon, IngameUI ingameUI)
    {
        this.weapon = weapon;
        this.ingameUI = ingameUI;
        gameObject.name = "Weapon" + WeaponID;
        lbName.text = weapon == null ? Game.instance.language.UsingPack["noweapon"].Value : weapon.itemName;
        sprIcon.spriteName = weapon == null ? "punch" : weapon.sprName;
        transform.localScale = Vector3.one;
        ShowUsing();
    }

    public void ShowUsing()
    {
        usingObject.SetActive(PersistenData.UsingWeapon == WeaponID);
    }

    public void ClickItem()
    {
        ingameUI.UseWeapon(WeaponID);
    }
}
