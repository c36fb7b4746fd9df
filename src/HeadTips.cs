/*
 * Shows a player marker above a character. SetTips picks the 1P sprite for Player_1, the 2P sprite
 * for Player_2 and Player_3, and keeps the character. Each frame, Update copies turn_vec or
 * normal_vec into the marker's scale, depending on whether the character's z scale is negative.
 */
using UnityEngine;

public class HeadTips : MonoBehaviour{

    public Sprite sprite_1p;
    public Sprite sprite_2p;
    public enum PlayerNum
    {
        Player_1,
        Player_2,
        Player_3
    }

    Transform character;
    /// <summary>
    /// Not serialized, so both start as Vector3.zero. A zero scale makes the marker invisible until
    /// code assigns them.
    /// </summary>
    [System.NonSerialized]
    public Vector3 normal_vec;
    [System.NonSerialized]
    public Vector3 turn_vec;

    void Start()
    {
        transform.localPosition = new Vector3(0, 0.23f, 0);
    }

    public void SetTips(PlayerNum player_num, Transform character)
    {
        this.character = character;
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        switch (player_num)
        {
            case PlayerNum.Player_1:
                {
                    renderer.sprite = sprite_1p;
                }
                break;
            case PlayerNum.Player_2:
                {
                    renderer.sprite = sprite_2p;
                }
                break;
            case PlayerNum.Player_3:
                {
                    renderer.sprite = sprite_2p;
                }
                break;
            default:
                break;
        }
    }
    //need to update scale because of double scale character in player3.
    void Update()
    {
        // The scale is left alone until SetTips has supplied a character.
        if (character != null)
        {
            if (character.localScale.z < 0)
            {
                transform.localScale = turn_vec;
            }
            else
            {
                transform.localScale = normal_vec;
            }
        }
    }
}
