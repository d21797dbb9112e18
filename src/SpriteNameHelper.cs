/*
 * Maps item ids to sprite names. Ids 101 to 103 get fixed names, ids 401 to 407 become
 * skin_piece_1 to skin_piece_7 (403 gives skin_piece_3), and any other id becomes WeaponSlot_
 * followed by the id.
 */
using UnityEngine;

public class SpriteNameHelper
{
    public static string GetSpriteName(int itemId)
    {
        if (itemId == 101)
        {
            return "gold_1";
        }
        else if (itemId == 102)
        {
            return "diamond1";
        }
        else if (itemId == 103)
        {
            return "tili1";
        }
        else if (itemId >= 401 && itemId <= 407)
        {
            return "skin_piece_" + (itemId - 400).ToString();
        }
        else
        {
            return "WeaponSlot_" + itemId.ToString();
        }
    }

}
