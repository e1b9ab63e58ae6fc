/*
 * A serializable shop entry for a power-up whose owned Amount is kept in PersistenData and chosen
 * by id: 0 maps to HealPowerUps, 1 to ImmoPowerUps, and any other id to FreezePowerUps.
 */
using System;

[Serializable]
public class PowerUp
{
    public int id;
    public string itemName;
    public string sprName;
    public string desc;
    public int price;

    public int Amount
    {
        get
        {
            switch (id)
            {
                case 0: return PersistenData.HealPowerUps;
                case 1: return PersistenData.ImmoPowerUps;
                // Any id other than 0 or 1 ends up here, so an unknown id reads and writes the
                // freeze count.
                default: return PersistenData.FreezePowerUps;
            }
        }
        set
        {
            switch (id)
            {
                case 0: PersistenData.HealPowerUps = value; break;
                case 1: PersistenData.ImmoPowerUps = value; break;
                default: PersistenData.FreezePowerUps = value; break;
            }
        }
    }
}
