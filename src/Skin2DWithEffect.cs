/*
 * Shop data for one skin: how it is bought, its price, its sprite set, and stat fills from 0 to 5
 * that ShopButton2D divides by 5.
 */
using UnityEngine;

public class Skin2DWithEffect : ScriptableObject
{
    public enum BuyMode
    {
        SoftCurrency,
        VisitFacebook
    }
    public BuyMode buyMode;
    public int price;
    public Skin2D skin;
    public Sprite preview;

    [Range(0, 5)]
    public int speedFill;
    [Range(0, 5)]
    public int damageFill;
    [Range(0, 5)]
    public int hitsFill;
    public float speed = 2.3f;
    public int damage = 10;
    public int hits = 15;
}
